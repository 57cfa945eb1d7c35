/*
 * Drives the in-game HUD from the GameMenuController on the same object. Awake fetches the
 * controller, whose properties are created in its own Awake. Start subscribes to both reactive
 * properties; UniRx sends the current value at once, so the HUD matches the state from the first
 * frame. Control changes switch the buttons, game interface and pause panel; subtitle changes show
 * or hide the subtitle panel and skip button.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GameCanvas : MonoBehaviour
{
	public Button inventoryButton;

	public Button pauseButton;

	public GameObject gameInterfaceGO;

	public GameObject subtitleGO;

	public GameObject skipButtonGO;

	public GameObject pauseGO;

	public Text subtitleLabel;

	private GameMenuController controller;

	private void Awake()
	{
		controller = GetComponent<GameMenuController>();
	}

	private void Start()
	{
		controller.controlProperty.Subscribe(delegate (ControlTypes value)
		{
			switch (value)
			{
				// Mute shows the HUD buttons but makes them unclickable.
				case ControlTypes.Mute:
				inventoryButton.interactable = false;
				pauseButton.interactable = false;
				inventoryButton.gameObject.SetActive(true);
				pauseButton.gameObject.SetActive(true);
				gameInterfaceGO.SetActive(true);
				pauseGO.SetActive(false);
				break;
				case ControlTypes.Pause:
				gameInterfaceGO.SetActive(false);
				pauseGO.SetActive(true);
				break;
				// Inventory hides the whole HUD and pause panel and makes the buttons clickable
				// again for later.
				case ControlTypes.Inventory:
				inventoryButton.interactable = true;
				pauseButton.interactable = true;
				inventoryButton.gameObject.SetActive(false);
				pauseButton.gameObject.SetActive(false);
				gameInterfaceGO.SetActive(false);
				pauseGO.SetActive(false);
				break;
				// Any other control type shows the full, clickable HUD.
				default:
				inventoryButton.interactable = true;
				pauseButton.interactable = true;
				inventoryButton.gameObject.SetActive(true);
				pauseButton.gameObject.SetActive(true);
				gameInterfaceGO.SetActive(true);
				pauseGO.SetActive(false);
				break;
			}
		});
		controller.subtitleProperty.Subscribe(delegate (string v)
		{
			// The skip button follows only whether text is present, so it appears even when
			// subtitles are turned off in settings.
			skipButtonGO.SetActive(v.Length > 0);
			if (v.Length == 0 || !controller.IsSubtitleEnabled())
			{
				subtitleGO.SetActive(false);
			}
			else
			{
				if (!subtitleGO.activeSelf)
				{
					subtitleGO.SetActive(true);
				}
				subtitleLabel.text = v;
			}
		});
	}
}
