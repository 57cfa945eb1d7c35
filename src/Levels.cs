/// <summary>
/// Level index values, kept as static fields rather than constants.
/// </summary>
public struct Levels
{
	public static int LevelRovd = 0;

	public static int LevelDvor = 1;

	public static int LevelComics = 2;
}
