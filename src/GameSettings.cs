using System;

[Serializable]
public class GameSettings
{
	// The build this settings file was written by; Config clears an older build's save.
	public int BuildVersion = 9;

	public bool SubtitleEnable = true;

	public bool MusicEnable = true;

	public bool VoiceEnable = true;
}
