/*
 * One table of the cross-promotion panel: a copy of itemPrefab per item, in sort order, named
 * after the item's bundle id and showing its title and subtitle; a click opens the item through
 * the AppLauncher.
 */
using System.Collections.Generic;
using System.Linq;
using DraroTro;
using UnityEngine;
using UnityEngine.UI;

public class ShareMenuItemsTable : MonoBehaviour
{
	public GameObject itemPrefab;

	public void Init(List<SharedMenuItem> items, AppLauncher appLauncher)
	{
		foreach (var item in items.OrderBy(i => i.sort))
		{
			var itemGO = Instantiate(itemPrefab, transform);
			itemGO.name = item.bundleId;
			itemGO.transform.Find("title").GetComponent<Text>().text = item.title;
			itemGO.transform.Find("subtitle").GetComponent<Text>().text = item.subTitle;
			itemGO.GetComponent<Button>().onClick.AddListener(() => appLauncher.OpenApp(item));
		}
	}
}
