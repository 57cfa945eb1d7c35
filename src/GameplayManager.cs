/*
 * Runs the level: the action machine that GameplayHandlers' scripts fill, the player's control,
 * taps on active zones, the camera rig, pause and inventory, saving and loading.
 *
 * ExecVM starts the machine; each frame it runs actionsList from its head, starting the next
 * action as soon as one ends. An action made with in_bNextAction lets the next one start at once
 * while it goes on. Control changes keep a stack (TakeControl / ReturnControl) and reach the HUD
 * through GameMenuController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayManager : MonoBehaviour
{
	public ControlTypes currentControl = ControlTypes.Full;
	public int currentLevel;

	[NonSerialized]
	public LinkedList<GameAction> actionsList = new LinkedList<GameAction>();

	public GameObject SelectedGameItem;
	public bool UpdateCamera = true;
	public GameObject Cameras;
	public GameObject Borodach;

	private Stack<ControlTypes> controlStack = new Stack<ControlTypes>();

	[NonSerialized] private GameAction currentAction;
	[NonSerialized] private List<GameAction> runningActions = new List<GameAction>();
	[NonSerialized] private bool vmRunning;

	private GameMenuController menu;
	private GameplayHandlers handlers;
	private Inventory inventory;

	void Awake()
	{
		handlers = GetComponent<GameplayHandlers>();
		menu = FindObjectOfType<GameMenuController>();
		inventory = FindObjectOfType<Inventory>();
	}

	// Leaving the level from the pause menu must not leave the next scene paused.
	void OnDestroy()
	{
		Time.timeScale = 1f;
	}

	void Update()
	{
		// The pause and inventory panels cover the level: a tap there reaches no zone.
		if (Input.GetMouseButtonDown(0) && currentControl != ControlTypes.Pause && currentControl != ControlTypes.Inventory)
		{
			Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D hit = Physics2D.OverlapPoint(point);
			if (hit is PolygonCollider2D && hit.GetComponent<ActiveZone>() != null)
			{
				hit.GetComponent<ActiveZone>().Trigger();
			}
			// The selected item serves one zone tap only.
			if (ActiveZone.ActiveZoneTriggered)
			{
				ActiveZone.ActiveZoneTriggered = false;
				SelectedGameItem = null;
			}
		}

		if (vmRunning)
		{
			StepVM();
		}
	}

	void LateUpdate()
	{
		if (UpdateCamera)
		{
			Vector3 hero = Borodach.transform.position;
			Cameras.transform.position = new Vector3(hero.x, Cameras.transform.position.y, hero.z);
		}
	}

	public void ExecVM()
	{
		vmRunning = true;
		StepVM();
	}

	private void StepVM()
	{
		runningActions.RemoveAll(a => a.Update(this));

		while (actionsList.Count > 0)
		{
			if (currentAction != actionsList.First.Value)
			{
				currentAction = actionsList.First.Value;
				currentAction.Start(this);
			}

			bool done = currentAction.Update(this);
			if (!done && !currentAction.bNextAction)
			{
				return;
			}

			actionsList.RemoveFirst();
			if (!done)
			{
				runningActions.Add(currentAction);
			}
			currentAction = null;
		}

		vmRunning = runningActions.Count > 0;
	}

	public void ResetVM(bool ClearControlStack)
	{
		if (currentAction != null) currentAction.Abort(this);
		foreach (var action in runningActions) action.Abort(this);
		currentAction = null;
		runningActions.Clear();
		actionsList.Clear();
		vmRunning = false;

		if (ClearControlStack)
		{
			controlStack.Clear();
		}
	}

	/// <summary>
	/// Skips the phrase being said, where the script allows it (the HUD's skip button).
	/// </summary>
	public void SkipPhrase()
	{
		if (currentAction != null) currentAction.Skip();
		foreach (var action in runningActions) action.Skip();
	}

	public void SetControl(ControlTypes control)
	{
		currentControl = control;
		if (menu != null) menu.SetControlType(control);
	}

	public void TakeControl()
	{
		controlStack.Push(currentControl);
		SetControl(ControlTypes.Mute);
	}

	public void ReturnControl()
	{
		SetControl(controlStack.Count > 0 ? controlStack.Pop() : ControlTypes.Full);
	}

	public void PauseGame()
	{
		controlStack.Push(currentControl);
		SetControl(ControlTypes.Pause);
		Time.timeScale = 0f;
		handlers.PauseAudio();
	}

	public void ShowInventory()
	{
		controlStack.Push(currentControl);
		SetControl(ControlTypes.Inventory);
		inventory.Show();
	}

	public void ContinueGame()
	{
		ReturnControl();
		Time.timeScale = 1f;
		handlers.PlayAudio();
		inventory.Hide();
	}

	public void Save()
	{
		var scene = gameObject.scene.GetRootGameObjects();
		foreach (var root in scene)
		{
			root.BroadcastMessage("OnSerialize", SendMessageOptions.DontRequireReceiver);
		}

		var saveGame = new SaveGame();
		saveGame.Capture(scene, Borodach.transform);
		SaveLoad.Save(saveGame, GameObject.Find("config").GetComponent<Config>().GetGameSettings());
	}

	public IEnumerator StartGame()
	{
		var scene = gameObject.scene.GetRootGameObjects();
		if (SaveLoad.HasSavedGame())
		{
			SaveGame saveGame = SaveLoad.Load("QuickSave");
			if (saveGame != null)
			{
				saveGame.Restore(scene, Borodach.transform);
			}
		}

		foreach (var root in scene)
		{
			root.BroadcastMessage("OnDeserialize", SendMessageOptions.DontRequireReceiver);
		}
		SetControl(currentControl);
		yield break;
	}
}
