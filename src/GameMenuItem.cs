/*
 * A menu button that reports its item type to a MenuClickListener on click and can flash its own
 * Image. Awake wires the click handler; Start applies enabledItem to the Button's interactable
 * flag, and Highlight does nothing while the item is disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameMenuItem : MonoBehaviour
{
	public GameMenuItemType itemType;

	public bool enabledItem = true;

	private Image highlightImage;

	private Button button;

	private MenuClickListener listener;

	private float duration = 0.05f;

	private float alphaHighlightStep = 0.1f;

	private void Awake()
	{
		button = GetComponent<Button>();
		highlightImage = GetComponent<Image>();
		button.onClick.AddListener(OnClickHandler);
	}

	private void Start()
	{
		SetEnabled(enabledItem);
	}

	public void SetListener(MenuClickListener listener)
	{
		this.listener = listener;
	}

	public void Highlight()
	{
		if (!enabledItem)
		{
			return;
		}
		// Started by name, and each call starts a new run.
		StartCoroutine("HighlightCoroutine");
	}

	private IEnumerator HighlightCoroutine()
	{
		float startValue = highlightImage.color.a;
		// From alpha 0 this rises in about ten 0.1 steps, waiting 0.05 s each, roughly half a
		// second. After one pause it falls from 1 toward zero at twice that speed.
		for (float f = startValue; f < 1f; f += alphaHighlightStep)
		{
			Color color = highlightImage.color;
			color.a = f;
			highlightImage.color = color;
			yield return new WaitForSeconds(duration);
		}
		yield return new WaitForSeconds(duration);
		for (float f = 1f; f >= 0f; f -= alphaHighlightStep)
		{
			Color color = highlightImage.color;
			color.a = f;
			highlightImage.color = color;
			yield return new WaitForSeconds(duration / 2f);
		}
	}

	private void OnClickHandler()
	{
		// With no listener set, clicks are ignored.
		if (listener != null)
		{
			listener.OnMenuItemClick(itemType);
		}
	}

	private void SetEnabled(bool value)
	{
		enabledItem = value;
		if (button != null)
		{
			button.interactable = value;
		}
	}
}
