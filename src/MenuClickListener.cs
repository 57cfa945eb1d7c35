/// <summary>
/// Implemented by code that reacts to a click on a game menu item.
/// </summary>
public interface MenuClickListener
{
	void OnMenuItemClick(GameMenuItemType itemType);
}
