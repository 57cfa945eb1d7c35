/*
 * One inventory slot. Shown or hidden through its Image and Button, so the slot object stays
 * active and receives OnDeserialize; a click on a shown item selects it for the next zone tap and
 * closes the inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
	public bool isShown;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void Start()
	{
		OnDeserialize();
	}

	void OnDeserialize()
	{
		GetComponent<Image>().enabled = isShown;
		GetComponent<Button>().enabled = isShown;
	}

	public void ShowItem()
	{
		isShown = true;
		OnDeserialize();
	}

	public void HideItem()
	{
		isShown = false;
		OnDeserialize();
	}

	void OnClick()
	{
		GameplayManager gameplayManager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
		gameplayManager.SelectedGameItem = gameObject;
		gameplayManager.ContinueGame();
	}
}
