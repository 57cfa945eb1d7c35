/*
 * Adds display and ordering data to the bundleId and appId it inherits, which SetBundleId and
 * SetAppId fill.
 */
using DraroTro;

/// <summary>
/// One of the maker's other apps in the cross-promotion panel; the setters chain.
/// </summary>
public class SharedMenuItem : AppLacuncherItem
{
	/// <summary>
	/// Shown in the row's title text, while the bundle id names the row object.
	/// </summary>
	public string title;
	public string subTitle;
	public string iconImage;
	public int itemType;
	/// <summary>
	/// ShareMenuItemsTable orders rows by this value in ascending order, and equal values keep
	/// their list order.
	/// </summary>
	public int sort;
	public string attr;

	public SharedMenuItem SetTitle(string value) { title = value; return this; }

	public SharedMenuItem SetSubTitle(string value) { subTitle = value; return this; }

	public SharedMenuItem SetIconImage(string value) { iconImage = value; return this; }

	public SharedMenuItem SetItemType(int value) { itemType = value; return this; }

	public SharedMenuItem SetSort(int value) { sort = value; return this; }

	public SharedMenuItem SetBundleId(string value) { bundleId = value; return this; }

	public SharedMenuItem SetAttr(string value) { attr = value; return this; }

	public SharedMenuItem SetAppId(string value) { appId = value; return this; }
}
