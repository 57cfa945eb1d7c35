/*
 * Plays named clips on one audio source from animation events, using a dictionary built at Start
 * from the inspector array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class BaseAnimationEvent : MonoBehaviour
{

	public AnimationAudioStruct[] audioClips;
	public AudioSource mainAudioSource;

	private Dictionary<string, AnimationAudioStruct> audioClipsDict;

	// Use this for initialization
	void Start()
	{
		audioClipsDict = new Dictionary<string, AnimationAudioStruct>();
		foreach (var i in audioClips)
		{
			// Dictionary.Add throws on a repeated key, so each entry needs a distinct name.
			audioClipsDict.Add(i.name, i);
		}
	}

	public void PlayAudioClip(string name)
	{
		if (mainAudioSource == null) return;
		// A missing source or an unknown name is silently ignored.
		if (!audioClipsDict.ContainsKey(name)) return;
		var audio = audioClipsDict[name];
		// PlayOneShot lets clips overlap rather than replacing the source's current clip.
		mainAudioSource.PlayOneShot(audio.clip, audio.volume);
	}

}
