/*
 * Toggles the inventory root and shows or hides item slots two levels below it, grouped under its
 * direct children, each driven through its InventoryItem component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour {

	public GameObject InventoryGameObject;
	public GameObject InventoryBackground;
	public GameObject SelectedItemBackground;
	public GameObject SelectedItemContainer;

	void Start () {

	}
	
	void Update () {
	
	}

	public void Show()
	{
		InventoryGameObject.SetActive(true);
	}

	public void Hide()
	{
		InventoryGameObject.SetActive(false);
	}

	/// <summary>
	/// Every group is searched, so a name present in several groups shows in all of them; a name
	/// matching nothing changes nothing.
	/// </summary>
	public void AddItem(string itemName)
	{
		foreach(Transform child in InventoryGameObject.transform)
		{
			Transform curChild = child.Find(itemName);
			if(curChild != null)
			{
				InventoryItem itc = curChild.GetComponent<InventoryItem>();
				itc.ShowItem();
			}
		}
	}

	public void RemoveItem(string itemName)
	{
		foreach( Transform child in InventoryGameObject.transform )
		{
					Transform curChild = child.Find(itemName);
					if(curChild != null)
					{
						InventoryItem itc = curChild.GetComponent<InventoryItem>();
						itc.HideItem();
					}
		}
	}

	public void RemoveAll()
	{
		// No name is matched here: every grandchild carrying an InventoryItem is hidden, and those
		// without one are skipped.
		foreach( Transform grandParent in InventoryGameObject.transform) {
			foreach( Transform parent in grandParent.transform) {
				InventoryItem itc = parent.GetComponent<InventoryItem>();
				if(itc != null)
				{
					itc.HideItem();
				}
			}
		}

	}

}
