/// <summary>
/// The four menu item kinds: play, continue, new game, cancel.
/// </summary>
public enum GameMenuItemType
{
	Play,
	Continue,
	NewGame,
	Cancel
}
