/*
 * Measures how long the player has been idle under full control and, on a randomly timed loop,
 * queues a special idle animation through the GameplayManager action list. It also shows or hides
 * one of its Items with pickup and hide sounds. Subtitles can be loaded from a CSV asset, one line
 * per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Character : MonoBehaviour {

	/// <summary>
	/// Not serialized, so the list starts empty on every run.
	/// </summary>
	[System.NonSerialized]
	public List<int> saidPhrases = new List<int> ();
	public AudioClip GetItemSound;
	public AudioClip HideItemSound;
	public AudioClip[] Voices;
	public string[] Subtitles;
	public TextAsset csv;
	public AudioSource voiceAudioSource;

	public int CurrentItemNum = -1;
	public LevelMeshItem[] Items;

	public float VoiceVolume = 1.0f;
	public bool PlaySpecialIdles;
	public int SpecialIdlesNum;
	public float AfkTimeTreshhold = 10.0f;
	public float SpetialIdleRandomRangeFrom;
	public float SpetialIdleRandomRangeTo = 5f;

	private float afk_time = 0;
	private float afk_start_time = 0;

	GameplayManager gameplayManager;
	Animator animator;
	NavMeshAgent navAgent;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		navAgent = GetComponent<NavMeshAgent> ();
		voiceAudioSource = GetComponent<AudioSource> ();
		voiceAudioSource.volume = VoiceVolume;
		if (csv != null) {
			// Splits on '\n' only, so Windows line endings leave a trailing '\r' on each subtitle.
			Subtitles = csv.text.Split (new char[] { '\n' });
		}

		afk_time = 0;
		afk_start_time = 0;

		gameplayManager = GameObject.Find ("GameplayManager").GetComponent<GameplayManager> ();
        if (animator != null)
        {
            // The first check comes after 0 to 10 seconds; PlaySpecialIdle then reschedules
            // itself.
            Invoke ("PlaySpecialIdle", Random.Range (0f, 10f));
        }
		CurrentItemNum = -1;
	}

	// Update is called once per frame
	void Update ()
	{
		// Any control mode other than Full, or any agent movement, resets the idle timer.
		if (gameplayManager.currentControl != ControlTypes.Full || (navAgent != null && navAgent.velocity.magnitude != 0)) {
			afk_start_time = 0f;
			afk_time = 0f; 
			return;
		}
		// Zero means the timer has not started. If the first still frame is at 12 s, afk_time at
		// 25 s is 13.
		if(gameplayManager.currentControl == ControlTypes.Full && afk_start_time == 0f){
			afk_start_time = Time.time;
		}
		afk_time = Time.time - afk_start_time;
	}

	void PlaySpecialIdle(){
		// The timer resets once the threshold is passed, even if the animator is not in idle and
		// nothing plays.
		if (gameplayManager.currentControl == ControlTypes.Full && afk_time > AfkTimeTreshhold && PlaySpecialIdles) {
			afk_time = 0.0f;
			afk_start_time = 0;

			int idleName = Animator.StringToHash("idle");
			// Plays only from the base-layer idle state with an empty action queue, so queued
			// actions are not interrupted.
			if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == idleName
				&& gameplayManager.actionsList.Count == 0) {
				Quaternion look_right = Quaternion.Euler(new Vector3(0f, 180f, 0f));

				// Integer Random.Range excludes the maximum, so idle_id runs from 0 to
				// SpecialIdlesNum minus 1.
				animator.SetFloat("idle_id", Random.Range(0, SpecialIdlesNum));
				
				// This prefab first turns to face 180 degrees before the idle plays.
				if(name == "Borodach_prefab")
				{
					gameplayManager.actionsList.AddLast(new ARotateTo(GetComponent<Walking>(), look_right, false));
				}
				gameplayManager.actionsList.AddLast(new APlayStateAnim(this,"sp_idle", true, true));
				gameplayManager.ExecVM();
			}
		}

		// Reschedules on every call, whether or not an idle played.
		Invoke ("PlaySpecialIdle", Random.Range (SpetialIdleRandomRangeFrom, SpetialIdleRandomRangeTo));
	}


	public void HideActiveItem(float time){
		// A time of zero becomes 0.2 s.
		if (time == 0f)
			time = 0.2f;
		if(HideItemSound) AudioSource.PlayClipAtPoint(HideItemSound, Camera.main.transform.position, 0.8f);
		// -1 means no item is held. Hiding clears the index, while ShowActiveItem keeps it.
		if (CurrentItemNum >= 0) {
			ILevelGameItemInterface item = Items[CurrentItemNum];
			item.Hide(time);
			CurrentItemNum = -1;
		}
	}

	public void ShowActiveItem(float time){
		if (time == 0f)
			time = 0.2f;
		if(GetItemSound) AudioSource.PlayClipAtPoint(GetItemSound, Camera.main.transform.position, 0.8f);
		if (CurrentItemNum >= 0) {
			ILevelGameItemInterface item = Items[CurrentItemNum];
			item.Show(time);
		}
	}
	    
	/// <summary>
	/// Only stores the index; the item appears when ShowActiveItem is called.
	/// </summary>
	public void SetActiveItem(int ItemNum){
		CurrentItemNum = ItemNum;
	}

}
