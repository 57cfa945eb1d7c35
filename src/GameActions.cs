/*
 * The actions that GameplayHandlers' scripts queue on GameplayManager.actionsList. Start runs once
 * when the action reaches the head of the list; Update runs each frame until it returns true.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The base Update returns true, so an action that overrides only Start ends in the frame it
/// starts. Skip and Abort do nothing unless overridden.
/// </summary>
public abstract class GameAction
{
	/// <summary>
	/// When true and Update returns false, StepVM takes the action off the list and keeps updating
	/// it among the running actions while the next one starts.
	/// </summary>
	public bool bNextAction;

	protected GameAction(bool in_bNextAction = false)
	{
		bNextAction = in_bNextAction;
	}

	public virtual void Start(GameplayManager manager)
	{
	}

	public virtual bool Update(GameplayManager manager)
	{
		return true;
	}

	public virtual void Skip()
	{
	}

	public virtual void Abort(GameplayManager manager)
	{
	}
}

/// <summary>
/// Writes an integer into a field by reflection. For an enum field the number is converted first: 2
/// written to a ControlTypes field gives Pause.
/// </summary>
public class ASetFlag : GameAction
{
	FieldInfo field;
	int value;
	object target;

	public ASetFlag(FieldInfo in_field, int in_value, object in_target)
	{
		field = in_field;
		value = in_value;
		target = in_target;
	}

	public override void Start(GameplayManager manager)
	{
		field.SetValue(target, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : (object)value);
	}
}

public class ATalk : GameAction
{
	Character character;
	int phraseId;
	bool canSkip, playTalkAnim, showSubtitle, skipped;
	GameMenuController menu;

	public ATalk(Character in_character, int in_phrase_id, bool in_bNextAction, bool in_bCanSkip,
		bool in_bPlayTalkAnim, bool in_bShowSubtitle) : base(in_bNextAction)
	{
		character = in_character;
		phraseId = in_phrase_id;
		canSkip = in_bCanSkip;
		playTalkAnim = in_bPlayTalkAnim;
		showSubtitle = in_bShowSubtitle;
	}

	public override void Start(GameplayManager manager)
	{
		AudioSource voice = character.voiceAudioSource;
		// An id at or past the end of Voices plays a null clip. With 260 voices, ids 0 to 259 have
		// sound.
		voice.clip = phraseId < character.Voices.Length ? character.Voices[phraseId] : null;
		voice.Play();
		// Looked up once here and kept, so Abort can clear the subtitle later.
		menu = UnityEngine.Object.FindObjectOfType<GameMenuController>();
		if (showSubtitle && phraseId < character.Subtitles.Length)
		{
			menu.SetSubtitle(character.Subtitles[phraseId]);
		}
		SetTalkAnim(true);
		character.saidPhrases.Add(phraseId);
	}

	/// <summary>
	/// The action ends when the voice stops or a permitted skip arrives. The shared cleanup then
	/// runs through Abort, the same path ResetVM uses.
	/// </summary>
	public override bool Update(GameplayManager manager)
	{
		if (character.voiceAudioSource.isPlaying && !skipped)
		{
			return false;
		}
		Abort(manager);
		return true;
	}

	public override void Skip()
	{
		// A line made without in_bCanSkip ignores the skip button.
		skipped = canSkip;
	}

	public override void Abort(GameplayManager manager)
	{
		character.voiceAudioSource.Stop();
		// Only while its own line is shown: the next speaker's may already stand there.
		if (showSubtitle && menu != null && phraseId < character.Subtitles.Length
			&& menu.subtitleProperty.Value == character.Subtitles[phraseId]) menu.SetSubtitle(string.Empty);
		SetTalkAnim(false);
	}

	void SetTalkAnim(bool value)
	{
		Animator animator = character.GetComponent<Animator>();
		// Sets the talk bool only when the action asked for it and the character has an Animator.
		if (playTalkAnim && animator != null) animator.SetBool("talk", value);
	}
}

public class AInvokeFunc : GameAction
{
	string functionName;
	float time;
	MonoBehaviour target;

	public AInvokeFunc(string in_function_name, float in_time, MonoBehaviour in_target)
	{
		functionName = in_function_name;
		time = in_time;
		target = in_target;
	}

	// With no delay the call runs at once, before the actions queued behind it (a save, say).
	public override void Start(GameplayManager manager)
	{
		// With a delay, MonoBehaviour.Invoke schedules the call, and the action still ends at
		// once, so the queue does not wait for it. Without one, the method is looked up by name,
		// public or not, and called with no arguments.
		if (time > 0f) target.Invoke(functionName, time);
		else target.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
	}
}

public class ASetActiveItem : GameAction
{
	Character character;
	int itemNum;

	public ASetActiveItem(Character in_character, int in_item_num)
	{
		character = in_character;
		itemNum = in_item_num;
	}

	public override void Start(GameplayManager manager)
	{
		character.SetActiveItem(itemNum);
	}
}

/// <summary>
/// Pushes the current control and mutes. AReturnControl pops it back, or gives Full when the stack
/// is empty.
/// </summary>
public class ATakeControl : GameAction
{
	public override void Start(GameplayManager manager)
	{
		manager.TakeControl();
	}
}

public class AReturnControl : GameAction
{
	public override void Start(GameplayManager manager)
	{
		manager.ReturnControl();
	}
}

public class ASetControl : GameAction
{
	ControlTypes control;

	public ASetControl(ControlTypes in_control)
	{
		control = in_control;
	}

	public override void Start(GameplayManager manager)
	{
		manager.SetControl(control);
	}
}

/// <summary>
/// Counts in scaled Time.time, so the wait stands still while timeScale is 0 during pause. Starting
/// at 10 s with 2 s ends at 12 s.
/// </summary>
public class AWait : GameAction
{
	float waitTime, endTime;

	public AWait(float in_waitTime)
	{
		waitTime = in_waitTime;
	}

	public override void Start(GameplayManager manager)
	{
		endTime = Time.time + waitTime;
	}

	public override bool Update(GameplayManager manager)
	{
		return Time.time >= endTime;
	}
}

/// <summary>
/// Ends once the animator has left the state or played it through, with normalized time reaching 1.
/// </summary>
public class APlayStateAnim : GameAction
{
	Animator animator;
	string stateName;
	bool canBreak;

	/// <summary>
	/// With in_bCanBreak (a special idle) the animation gives way as soon as a script queues
	/// another action: the animator goes back to its default state and the action ends.
	/// </summary>
	public APlayStateAnim(Character in_character, string in_state_name, bool in_bNextAction, bool in_bCanBreak)
		: base(in_bNextAction)
	{
		animator = in_character.GetComponent<Animator>();
		stateName = in_state_name;
		canBreak = in_bCanBreak;
	}

	public override void Start(GameplayManager manager)
	{
		animator.Play(stateName);
	}

	public override bool Update(GameplayManager manager)
	{
		// As head of the list this action is First itself, so the break can only happen after
		// in_bNextAction has moved it to the running actions and a later action stands at the
		// head.
		if (canBreak && manager.actionsList.Count > 0 && manager.actionsList.First.Value != this)
		{
			animator.Play("idle");
			return true;
		}
		AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
		return !state.IsName(stateName) || state.normalizedTime >= 1f;
	}
}

public class ASetAnimState : GameAction
{
	Character character;
	string stateName;
	bool state;

	public ASetAnimState(Character in_character, string in_state_name, bool in_state)
	{
		character = in_character;
		stateName = in_state_name;
		state = in_state;
	}

	public override void Start(GameplayManager manager)
	{
		character.GetComponent<Animator>().SetBool(stateName, state);
	}
}

/// <summary>
/// Adds to the first Inventory found in the scene; ARemoveItem removes the same way.
/// </summary>
public class AAddItem : GameAction
{
	string itemName;

	public AAddItem(string in_itemName)
	{
		itemName = in_itemName;
	}

	public override void Start(GameplayManager manager)
	{
		UnityEngine.Object.FindObjectOfType<Inventory>().AddItem(itemName);
	}
}

public class ARemoveItem : GameAction
{
	string itemName;

	public ARemoveItem(string in_itemName)
	{
		itemName = in_itemName;
	}

	public override void Start(GameplayManager manager)
	{
		UnityEngine.Object.FindObjectOfType<Inventory>().RemoveItem(itemName);
	}
}

public class ASetLevelItemVisibility : GameAction
{
	ILevelGameItemInterface item;
	bool visible;
	float duration;

	public ASetLevelItemVisibility(ILevelGameItemInterface in_item, bool in_visible, float in_duration)
	{
		item = in_item;
		visible = in_visible;
		duration = in_duration;
	}

	public override void Start(GameplayManager manager)
	{
		if (visible) item.Show(duration);
		else item.Hide(duration);
	}
}

public class AMoveCameraTo : GameAction
{
	Vector3 destination;
	bool moveAlongY;
	float initialSpeed, endSpeed, distance;

	public AMoveCameraTo(Vector3 in_destination, bool in_moveAlongY, bool in_bNextAction,
		float in_initialSpeed, float in_endSpeed) : base(in_bNextAction)
	{
		destination = in_destination;
		moveAlongY = in_moveAlongY;
		initialSpeed = in_initialSpeed;
		endSpeed = in_endSpeed;
	}

	/// <summary>
	/// The rig stops following the hero; scripts hand it back with SetCameraUpdate.
	/// </summary>
	public override void Start(GameplayManager manager)
	{
		manager.UpdateCamera = false;
		Transform rig = manager.Cameras.transform;
		// Unless moving along y, the rig keeps its height and only x and z change.
		if (!moveAlongY) destination.y = rig.position.y;
		distance = Vector3.Distance(rig.position, destination);
	}

	/// <summary>
	/// The speed falls from the initial to the end speed as the rig nears the destination.
	/// </summary>
	public override bool Update(GameplayManager manager)
	{
		Transform rig = manager.Cameras.transform;
		float left = Vector3.Distance(rig.position, destination);
		// With distance 10, initial speed 5 and end speed 1, the rig starts at 5, runs at 3
		// halfway and slows to 1 near the end. A zero distance uses the end speed.
		float speed = distance > 0f ? Mathf.Lerp(endSpeed, initialSpeed, left / distance) : endSpeed;
		// MoveTowards never overshoots, so the rig lands exactly on the destination and the
		// equality below ends the action.
		rig.position = Vector3.MoveTowards(rig.position, destination, speed * Time.deltaTime);
		return rig.position == destination;
	}
}

public class AMoveTo : GameAction
{
	Walking walking;
	Transform destination;
	bool rotate, arrived;

	public AMoveTo(Walking in_character, Transform in_destination, bool in_bRotate, bool in_bNextAction)
		: base(in_bNextAction)
	{
		walking = in_character;
		destination = in_destination;
		rotate = in_bRotate;
	}

	public override void Start(GameplayManager manager)
	{
		walking.MoveTo(destination);
	}

	public override bool Update(GameplayManager manager)
	{
		// The arrived flag makes sure the turn starts only once. Without rotation the action ends
		// on arrival.
		if (!arrived)
		{
			if (!walking.IsArrived()) return false;
			arrived = true;
			if (!rotate) return true;
			walking.RotateTo(destination.rotation);
		}
		return walking.IsTurned();
	}
}

public class ARotateTo : GameAction
{
	Walking walking;
	Quaternion rotation;

	public ARotateTo(Walking in_character, Quaternion in_rotation, bool in_bNextAction) : base(in_bNextAction)
	{
		walking = in_character;
		rotation = in_rotation;
	}

	public override void Start(GameplayManager manager)
	{
		walking.RotateTo(rotation);
	}

	public override bool Update(GameplayManager manager)
	{
		return walking.IsTurned();
	}
}

public class ALookAt : GameAction
{
	Walking walking;
	Transform target;

	public ALookAt(Walking in_character, Transform in_target, bool in_bNextAction) : base(in_bNextAction)
	{
		walking = in_character;
		target = in_target;
	}

	public override void Start(GameplayManager manager)
	{
		walking.LookAt(target);
	}

	public override bool Update(GameplayManager manager)
	{
		return walking.IsTurned();
	}
}

/// <summary>
/// Start saves through the manager; the name passed in is not kept.
/// </summary>
public class ASaveGame : GameAction
{
	public ASaveGame(string in_savegameName)
	{
	}

	public override void Start(GameplayManager manager)
	{
		manager.Save();
	}
}

public class ASetActiveZoneEnabled : GameAction
{
	ActiveZone zone;
	bool state;

	public ASetActiveZoneEnabled(ActiveZone in_active_zone, bool in_state)
	{
		zone = in_active_zone;
		state = in_state;
	}

	public override void Start(GameplayManager manager)
	{
		zone.SetCollisionEnabled(state);
	}
}
