/*
 * Wraps the EazyTools SoundManager to play music in stages and to play indexed effects. PlayMusic
 * starts the start clip or resumes a paused one. Update then replays the current-state clip
 * whenever music stops or reaches the last 0.5% of its length, and EndMusic stops it and plays the
 * stop clip. Effects, ambients and UI sounds store the returned Audio handle in their
 * AudioControls slot, so Pause and Stop can find it. A global volume of exactly 1 or 0 serves as
 * the on/off switch.
 */
using EazyTools.SoundManager;
using UnityEngine;


public class BSoundManager : MonoBehaviour
{
	private float musicVolume = 1f;
	public SampleBaseControls musicAudioControl;
	public AudioControls[] AudioControls;

	public enum SoundAssetType
	{
		ButtonClick,
		Tools,
		Dendy,
		Door,
		Console,
		TVSound,
		Background,
		Event_1,
		Event_2,
		Event_3,
		Event_4,
		Event_5,
		Event_6,
		OpenNewPart
	};

	void Update()
	{
		if (musicAudioControl.audio == null)
		{
			return;
		}

		// Once the control reports its end, Update stops restarting music.
		if (musicAudioControl.isEnd())
		{
			return;
		}

		float timeVal = 0;
		if (musicAudioControl.audio.audioSource != null)
		{
			// Fraction played: 59.7 s into a 60 s clip gives 0.995, which queues the next clip
			// just before this one finishes.
			timeVal = musicAudioControl.audio.audioSource.time / musicAudioControl.audio.audioSource.clip.length;
		}

		if (!musicAudioControl.audio.playing || (musicAudioControl.audio.playing && timeVal >= 0.995f))
		{
			AudioClip audioclip = musicAudioControl.GetCurrentStateAudioClip();
			int id = SoundManager.PlayMusic(audioclip, musicVolume, false, true, 0f, 0f, 0f, true);
			musicAudioControl.audio = SoundManager.GetAudio(id);
		}
	}

	public void PlayMusic()
	{
		PlayMusic(1f);
	}

	public void PlayMusic(float volume)
	{
		musicVolume = volume;
		// Resuming keeps the playback position; otherwise a new start clip replaces any existing
		// handle.
		if (musicAudioControl.audio != null && musicAudioControl.audio.paused)
		{
			musicAudioControl.audio.Resume();
		}
		else
		{
			AudioClip audioclip = musicAudioControl.GetStartAudioClip();
			int id = SoundManager.PlayMusic(audioclip, musicVolume, false, true, 0f, 0f, 0f, false);
			musicAudioControl.audio = SoundManager.GetAudio(id);
		}
	}

	public void EndMusic()
	{
		// Expects PlayMusic to have run first, because audio is read without a null check.
		if (musicAudioControl.audio.playing)
		{
			musicAudioControl.audio.Stop();
		}
		AudioClip audioclip = musicAudioControl.GetStopAudioClip();
		int id = SoundManager.PlayMusic(audioclip, musicVolume, false, false, 0f, 0f, -1f, false);
		musicAudioControl.audio = SoundManager.GetAudio(id);
	}

	public void PlaySoundFx(int index)
	{
		// Index must be within AudioControls. Each play overwrites the slot's handle, so Pause and
		// Stop reach only the latest instance.
		var ctrl = AudioControls[index];
		int id = SoundManager.PlaySound(ctrl.audioclip, 1f);
		AudioControls[index].audio = SoundManager.GetAudio(id);
	}
	public void PlayAmbient(int index)
	{
		var ctrl = AudioControls[index];
		int id = SoundManager.PlayMusic(ctrl.audioclip, 1f, true, false);
		AudioControls[index].audio = SoundManager.GetAudio(id);
	}
	public void PlayUISound(int index)
	{
		var ctrl = this.AudioControls[index];
		int id = SoundManager.PlayUISound(ctrl.audioclip);
		this.AudioControls[index].audio = SoundManager.GetAudio(id);
	}

	public void Pause(int index)
	{
		var ctrl = this.AudioControls[index];
		if (ctrl.audio != null && !ctrl.audio.paused)
		{
			ctrl.audio.Pause();
		}
	}

	public void PauseMusic()
	{
		SoundManager.PauseAllMusic();
	}

	public void Stop(int index)
	{
		var ctrl = this.AudioControls[index];
		if (ctrl.audio != null && ctrl.audio.playing)
		{
			ctrl.audio.Stop();
		}
	}

	public void StopAll()
	{
		// Clearing the handle makes Update return early until PlayMusic runs again.
		musicAudioControl.audio = null;
		SoundManager.StopAll();
	}

	public void StopMusic(float fadeOutSec)
	{
		SoundManager.StopAllMusic(fadeOutSec);
	}

	public bool isSFXEnabled()
	{
		// Exact comparison, so any volume other than 1 counts as disabled.
		return SoundManager.globalSoundsVolume == 1f;
	}

	public void EnableSFX()
	{
		// The effects switch also covers UI sounds.
		SoundManager.globalSoundsVolume = 1f;
		SoundManager.globalUISoundsVolume = 1f;
	}

	public void DisableSFX()
	{
		SoundManager.globalSoundsVolume = 0f;
		SoundManager.globalUISoundsVolume = 0f;
	}

	public bool isMusicEnabled()
	{
		return SoundManager.globalMusicVolume == 1f;
	}

	public void EnableMusic()
	{
		SoundManager.globalMusicVolume = 1f;
	}

	public void DisableMusic()
	{
		SoundManager.globalMusicVolume = 0f;
	}
}
