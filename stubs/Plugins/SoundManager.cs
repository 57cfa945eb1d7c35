// Stand-in for the EazyTools SoundManager asset: music, sounds and UI sounds played on the engine
// stand-in's AudioSource, each kept under an id, with the global volumes the game switches.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EazyTools.SoundManager
{
	public class Audio
	{
		internal Audio(AudioSource source) { audioSource = source; }

		bool stopped;

		public AudioSource audioSource { get; private set; }
		public bool paused { get; private set; }
		/// <summary>In play, paused or not, until it ends or is stopped.</summary>
		public bool playing { get { return !stopped && (paused || audioSource.isPlaying); } }

		public void Pause() { audioSource.Pause(); paused = true; }
		public void Resume() { audioSource.UnPause(); paused = false; }
		public void Stop() { audioSource.Stop(); paused = false; stopped = true; }
	}

	public static class SoundManager
	{
		enum Kind { Music, Sound, UISound }

		static readonly Dictionary<int, (Audio audio, Kind kind)> audios = new Dictionary<int, (Audio, Kind)>();
		static GameObject host;
		static int nextId;

		public static float globalMusicVolume = 1f;
		public static float globalSoundsVolume = 1f;
		public static float globalUISoundsVolume = 1f;

		static int Play(Kind kind, AudioClip clip, float volume, bool loop, bool persist)
		{
			if (host == null) host = new GameObject("SoundManager");
			var go = new GameObject(clip == null ? "audio" : clip.name);
			go.transform.SetParent(persist ? null : host.transform);
			if (persist) Object.DontDestroyOnLoad(go);
			var source = go.AddComponent<AudioSource>();
			float global = kind == Kind.Music ? globalMusicVolume : kind == Kind.Sound ? globalSoundsVolume : globalUISoundsVolume;
			source.clip = clip;
			source.loop = loop;
			source.volume = volume * global;
			source.Play();
			audios[++nextId] = (new Audio(source), kind);
			return nextId;
		}

		/// <summary>Starts a music clip in place of the music playing; with ignoreDuplicate, the same clip already playing goes on.</summary>
		public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist, float fadeInSeconds = 0f,
			float fadeOutSeconds = 0f, float currentMusicFadeOutSeconds = -1f, bool ignoreDuplicate = false)
		{
			if (ignoreDuplicate)
				foreach (var pair in audios.Where(p => p.Value.kind == Kind.Music && p.Value.audio.playing && p.Value.audio.audioSource.clip == clip))
					return pair.Key;
			// The old music stops at once, while the asset can fade it out over
			// currentMusicFadeOutSeconds.
			StopAllMusic(currentMusicFadeOutSeconds);
			// fadeInSeconds and fadeOutSeconds go unused, so new music starts at full volume
			// rather than fading in as it can in the asset.
			return Play(Kind.Music, clip, volume, loop, persist);
		}

		public static int PlaySound(AudioClip clip, float volume) { return Play(Kind.Sound, clip, volume, false, false); }

		public static int PlayUISound(AudioClip clip) { return Play(Kind.UISound, clip, 1f, false, false); }

		public static Audio GetAudio(int audioID) { return audios.TryGetValue(audioID, out var a) ? a.audio : null; }

		public static void PauseAllMusic()
		{
			foreach (var a in audios.Values.Where(a => a.kind == Kind.Music && a.audio.playing)) a.audio.Pause();
		}

		public static void StopAllMusic(float fadeOutSeconds = -1f)
		{
			// Stops at once whatever fadeOutSeconds is, while the asset can fade the music out
			// first.
			foreach (var a in audios.Values.Where(a => a.kind == Kind.Music)) a.audio.Stop();
		}

		public static void StopAll()
		{
			foreach (var a in audios.Values) a.audio.Stop();
		}
	}
}
