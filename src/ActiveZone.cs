/*
 * A clickable zone that, when triggered, sends a named message to the handler component on the
 * GameplayManager object unless control is muted, and can then switch off its own polygon
 * colliders. The static ActiveZoneTriggered flag records that some zone has fired.
 */
using UnityEngine;

public class ActiveZone : MonoBehaviour
{
	public string HandlerName;
	public static bool ActiveZoneTriggered = false;
	public GameplayManager gameplayManager;
	public GameplayHandlers gameplayHandlers;

	public bool DisableAfterClick = false;

	public bool IsEnabled = true;

	// Use this for initialization
	void Start()
	{

	}

	public void Trigger()
	{
		// Both lookups run on every trigger and need a scene object named GameplayManager carrying
		// both components, or the calls below fail with a null reference.
		gameplayManager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
		gameplayHandlers = GameObject.Find("GameplayManager").GetComponent<GameplayHandlers>();

		// An empty HandlerName does nothing, as does a zone disabled through SetCollisionEnabled.
		if (IsEnabled && HandlerName.Length > 0)
		{
			if (gameplayManager.currentControl != ControlTypes.Mute)
			{
				ActiveZoneTriggered = true;
				// SendMessage calls the method named HandlerName on the components of the
				// GameplayManager object.
				gameplayHandlers.SendMessage(HandlerName);
				if (DisableAfterClick) SetCollisionEnabled(false);
			}
		}

	}


	/// <summary>
	/// Updates IsEnabled as well as the colliders, so a disabled zone also ignores direct Trigger
	/// calls.
	/// </summary>
	public void SetCollisionEnabled(bool state)
	{
		IsEnabled = state;
		var collisions = GetComponents<PolygonCollider2D>();
		for (int i = 0; i < collisions.Length; i++)
		{
			collisions[i].enabled = IsEnabled;
		}
	}
}
