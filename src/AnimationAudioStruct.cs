/*
 * Serializable bundle of a name, an audio clip and its volume.
 */
using System;
using UnityEngine;

[Serializable]
public struct AnimationAudioStruct
{
	public string name;
	public AudioClip clip;
	public float volume;
}
