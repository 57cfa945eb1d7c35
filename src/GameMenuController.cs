/*
 * Holds in-game menu state as two UniRx reactive properties, control type and subtitle text, which
 * GameCanvas observes. Menu button clicks go to the GameplayManager found by name. Awake must run
 * before any subscriber reads the properties; the control property starts from the manager's
 * current control.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public class GameMenuController : MonoBehaviour
{
	private Config config;

	private GameSettings settings;

	private GameplayManager gameplayManager;

	public ReactiveProperty<ControlTypes> controlProperty { get; private set; }

	public ReactiveProperty<string> subtitleProperty { get; private set; }

	private void Awake()
	{
		config = GameObject.Find("config").GetComponent<Config>();
		settings = config.GetGameSettings();
		subtitleProperty = new ReactiveProperty<string>(string.Empty);
		controlProperty = new ReactiveProperty<ControlTypes>(GetGameManager().currentControl);
	}

	public void SetControlType(ControlTypes value)
	{
		controlProperty.Value = value;
	}

	public bool IsSubtitleEnabled()
	{
		return settings.SubtitleEnable;
	}

	public void SetSubtitle(string value)
	{
		subtitleProperty.Value = value;
	}

	/// <summary>
	/// Looked up by name and cached; the search repeats only while no manager has been found.
	/// </summary>
	public GameplayManager GetGameManager()
	{
		if (gameplayManager == null)
		{
			gameplayManager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
		}
		return gameplayManager;
	}

	public void PauseClickHandler()
	{
		// Saves before pausing, so the pause menu's exit keeps current progress.
		GetGameManager().Save();
		GetGameManager().PauseGame();
	}

	public void InventoryClickHandler()
	{
		GetGameManager().ShowInventory();
	}

	public void ResumeGameHandler()
	{
		GetGameManager().ContinueGame();
	}

	public void ExitHandler()
	{
        // Leaves the level for the shared menu scene.
        SceneManager.LoadScene("SharedMenu");
	}
}
