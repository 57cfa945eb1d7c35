/// <summary>
/// Process-wide static flags and defaults shared across scenes; they hold only for the running app.
/// </summary>
public static class GamePersistence
{
	public static bool IsGameRestarting;

	public static bool VideAdLoadingFailed;

	public static bool FirstStart = true;

	public static bool SubtitleEnable = true;

	public static bool MusicEnable = true;

	public static bool VoiceEnable = true;

	public static int BuildVersion = 8;
}
