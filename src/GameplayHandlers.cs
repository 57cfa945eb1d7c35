/*
 * Runs the story logic of two locations, Rovd and Dvor, by turning each interaction into a queued
 * script. Handler methods read gameplayManager.SelectedGameItem and the public state enums, then
 * append speech, walking, animation, inventory and active-zone changes, delayed calls by method
 * name and flag writes to gameplayManager.actionsList, and start the queue with Exec. Writes made
 * through SetFlag apply only when the queue reaches them, while a few methods assign state fields
 * at once. Awake finds scene objects by name, Start applies voice and music settings, and
 * OnDeserialize re-finds objects, restores level audio and starts EntryDialog when rovdState is
 * None.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

/// <summary>
/// EntryDialog writes None directly and queues InitialState at the end of the opening dialogue;
/// OnDeserialize restarts that dialogue while the value is still None. AZ_Exitrovd moves
/// InitialState to FirstReturn directly, and Findobjects restores FirstReturn by clearing
/// PalychRovd's sleep bool and moving him to palych_wakeup_ph.
/// </summary>
public enum RovdState
{
    None,
    
    InitialState,
    FirstReturn
};

/// <summary>
/// Values run 0 to 4 in listed order. AZ_Taxist assigns SecondSate directly after the first talk,
/// stores the current value in prevTaxistState before queueing KnowAboutDirt and writes it back
/// after payment; the journal_item hand-over queues Spit, which Findobjects restores by setting the
/// car window's closed_state bool.
/// </summary>
public enum TaxistState
{
    InitialTaxiState,
    FirstDialog,
    SecondSate,
    KnowAboutDirt,
    Spit,
}

/// <summary>
/// The explicit numbers give ArbuzHere 0, Absence 1, DergitPalych 2 and GdetGolybeu 3 (it follows
/// the 2), so the integers SetFlag writes follow these values, not the listed order. AZ_Arbyzi
/// moves Absence to ArbuzHere, giving arbuz_item to PalychDvor queues DergitPalych, ArbuzDown
/// queues Absence again, and the semechki scene at PalychDvor queues GdetGolybeu.
/// </summary>
public enum ArbuzState
{
	Absence = 1,
	ArbuzHere = 0,
	DergitPalych = 2,
	GdetGolybeu
}

/// <summary>
/// AZ_Luja queues Dirty from InitialCar, tryapka_item in AZ_Taxicar turns Dirty into Clean, and
/// AZ_Taxist turns Clean back into InitialCar or, after KnowAboutDirt, into CleanPaid; the
/// rope_item branch of AZ_Taxicar queues RopeTied without checking the current value.
/// </summary>
public enum CarState
{
	InitialCar,
	Dirty,
	Clean,
	CleanPaid,
	RopeTied
}

/// <summary>
/// Each value is reached only from the one before it: AZ_Luja queues VotknyliLijy from
/// InitialStopSign, and AZ_Stopsign queues VotknyliFyrajky from VotknyliLijy with furajka_item and
/// ZnakGotov from VotknyliFyrajky with spraypaint_item. ZnakGotov is what lets AZ_Taxist play the
/// closing sequence.
/// </summary>
public enum StopSignState
{
	InitialStopSign,
	VotknyliLijy,
	VotknyliFyrajky,
	ZnakGotov
}

/// <summary>
/// AZ_Musorka queues Empty from MusorkaInitial, handing out spraypaint_item, and FlippedToSide from
/// Empty; AZ_Policeviveska paints only when the value is FlippedToSide.
/// </summary>
public enum MusorkaState
{
	MusorkaInitial,
	Empty,
	FlippedToSide
}

/// <summary>
/// AZ_Policeviveska queues ProdalaSemechki after the painting; a money_item trade in AZ_Semechki or
/// AZ_Babushka from any value but Sad queues Happy and swaps money_item for semechki_item.
/// </summary>
public enum BabushkaState
{
	Sad,
	ProdalaSemechki,
	Happy
}

/// <summary>
/// Explicit numbers give ProdavshicaSvobodna 0, GoniaetGolybei 1, WaitingForStealMobile 2 (it
/// follows the 1) and PishetZaiavy 3. AZ_Arbyzi queues GoniaetGolybei, AZ_Mobile queues
/// WaitingForStealMobile, TeleportProdavshicaToRovd assigns PishetZaiavy directly, and
/// StopGoniatGolubei assigns ProdavshicaSvobodna unless the value is WaitingForStealMobile.
/// </summary>
public enum ProdavshicaState
{
    ProdavshicaSvobodna,
    PishetZaiavy = 3,
    GoniaetGolybei = 1,
    WaitingForStealMobile
}

/// <summary>
/// Numbering starts at 1 (PodniatTriapky) and runs to 7 (ZabraliFuragky), so a field left at 0
/// matches no member until EntryDialog assigns PodniatTriapky. Writers shown here: AZ_PickupTriapka
/// queues Svoboden, AZ_Sledi PrimenitTriapky, AZ_Doorexit EnterToDvor (only from Svoboden),
/// AZ_PalychDvor PalychMobile, AZ_Vaxitov DoprosPalycha and AZ_Fyrajka ZabraliFuragky.
/// </summary>
public enum VaxitovState
{
    PodniatTriapky = 1,
    Svoboden,
    PrimenitTriapky,
    EnterToDvor,
	PalychMobile,
    DoprosPalycha,
    ZabraliFuragky
}

/// <summary>
/// AZ_PalychDvor queues LegatMertvie when semechki_item is used while arbuzState is DergitPalych,
/// AZ_Golubidead moves it to Zabrali, and giving birds_item in AZ_Babushka queues Otdali.
/// EntryDialog resets it to HomeIdle.
/// </summary>
public enum BirdsState
{
	HomeIdle,
	LegatMertvie,
	Zabrali,
	Otdali,
	LandedPalych,
	LandedArbi
}

public enum ComicsState
{
	First,
	Second,
	Third
}

/// <summary>
/// Needs a GameplayManager on the same GameObject, read in Awake; every queuing helper below
/// dereferences it and appends to its actionsList.
/// </summary>
public class GameplayHandlers : MonoBehaviour {

    GameplayManager gameplayManager;

	/// <summary>
	/// RovdSceneAudio and DvorSceneAudio are replaced in Findobjects by the objects with those
	/// names; each needs at least two AudioSources, because index 1 is treated as the music source.
	/// </summary>
	public GameObject RovdSceneAudio;
	public GameObject DvorSceneAudio;
	/// <summary>
	/// Filled in the Inspector; Update picks index 0 or 1 only, so it needs at least two clips and
	/// any further ones are never played.
	/// </summary>
	public AudioClip[] DvorMusics;

	/// <summary>
	/// Findobjects overwrites every character reference below with the Character found on a named
	/// scene object, so values set in the Inspector do not survive Awake.
	/// </summary>
	public Character Borodach;
	public Character Vaxitov, PalychDvor, PalychRovd, Taxist, Babushka, Prodavschica, Irishka, ArbuzChar, CarWindowChar;

	/// <summary>
	/// Landing-spot controller objects found by name; the scenes send them ScareAll and LandAll
	/// messages.
	/// </summary>
	public GameObject BirdsFlockArbyzi;
	public GameObject BirdsFlockPalych;
	public GameObject BirdsFlockHome;

	/// <summary>
	/// Borodach's Walking component, the mover passed to most queued MoveTo, RotateTo and LookAt
	/// calls.
	/// </summary>
	public Walking BorodachWalking;

	/// <summary>
	/// Ambient clips for DogAmbientRepeater and the looped clip for PlayBirdsSound, all assigned in
	/// the Inspector.
	/// </summary>
	public AudioClip dogSound;
	public AudioClip dogSound2;
	public AudioClip birdsFly;

	// Прототипы состояний

		// Ваксатов
		public VaxitovState vaxitovState;
	
		// Тaкссист
		public TaxistState taxistState = TaxistState.FirstDialog;
		/// <summary>
		/// Holds the taxistState value from just before KnowAboutDirt is queued, so the payment
		/// branch of AZ_Taxist can put it back; EntryDialog resets it to InitialTaxiState.
		/// </summary>
		public TaxistState prevTaxistState;
	
		// Ровд
		public RovdState rovdState;
		
		// Арбузяра
		public ArbuzState arbuzState = ArbuzState.Absence;

		// Авто
		public CarState carState;

		// Знак
		public StopSignState stopSignState;

		// Свалка
		public MusorkaState musorkaState;

		// Бабушкус
		public BabushkaState babushkaState;

		// Павильон
		public ProdavshicaState prodavshicaState;
		/// <summary>
		/// Flipped at the start of every ProdavshicaRandomPishet call before being written to the
		/// Animator, so with the initial true the first call sets pishet to false.
		/// </summary>
		private bool isProdavshicaPishet = true;

		// Птицы
		public BirdsState birdsState;

		// Комиксы
		public ComicsState comicsState;
	// --------------------------------

	GameSettings settings;

	/// <summary>
	/// Receives the level-change events logged by the teleport methods and the end event logged by
	/// ShowFinalComics.
	/// </summary>
	SylaVio.GameAnalytics gameAnalytics;

	/// <summary>
	/// The AudioSource at index 1 on DvorSceneAudio, the same one EnableMusic mutes; Findobjects
	/// rebinds it.
	/// </summary>
	AudioSource DvorMusicAudioSource;

    /// <summary>
    /// Each frame, once the Dvor music source is enabled but has stopped, it picks DvorMusics[0] or
    /// [1] at random (the integer Random.Range excludes 2), rewinds and plays. Sources are enabled
    /// only for the current level and disabled by PauseAudio, so nothing restarts in Rovd or while
    /// paused; the null check covers frames where the source is missing.
    /// </summary>
    void Update()
    {
		if (DvorMusicAudioSource == null)
			return;

        if (DvorMusicAudioSource.enabled && !DvorMusicAudioSource.isPlaying)
        {
			DvorMusicAudioSource.clip = DvorMusics[Random.Range(0, 2)];
			DvorMusicAudioSource.time = 0;
			DvorMusicAudioSource.Play();
        }
    }

	/// <summary>
	/// Looks up the first SylaVio.Common in the scene; without one, FindObjectOfType returns null
	/// and the GetGameAnalytics call throws. Findobjects runs last, after gameplayManager is set.
	/// </summary>
	void Awake()
	{
		SylaVio.ICommon common = GameObject.FindObjectOfType<SylaVio.Common>();

        gameAnalytics = common.GetGameAnalytics();

        gameplayManager = GetComponent<GameplayManager>();

        Findobjects();
	}

	/// <summary>
	/// Start follows Awake, so the AudioSources found by Findobjects are in place when the saved
	/// voice and music switches from the object named config are applied. The sleep timeout keeps
	/// the device screen on for the whole scene.
	/// </summary>
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Config config = GameObject.Find("config").GetComponent<Config>();
		
		settings = config.GetGameSettings();

        EnableSpeachSound(settings.VoiceEnable);
        EnableMusic(settings.MusicEnable);
	}

	/// <summary>
	/// true unmutes and false mutes the music source at index 1 on both audio objects.
	/// </summary>
	void EnableMusic(bool value)
	{
		RovdSceneAudio.GetComponents<AudioSource>()[1].mute = !value;
		DvorSceneAudio.GetComponents<AudioSource>()[1].mute = !value;
	}

	/// <summary>
	/// Mutes or unmutes the first AudioSource on eight speaking characters; ArbuzChar and
	/// CarWindowChar are not touched.
	/// </summary>
	void EnableSpeachSound(bool value)
	{
		 Borodach.GetComponent<AudioSource>().mute = !value;
		Vaxitov.GetComponent<AudioSource>().mute = !value;
		PalychDvor.GetComponent<AudioSource>().mute = !value;
		PalychRovd.GetComponent<AudioSource>().mute = !value;
		Taxist.GetComponent<AudioSource>().mute = !value;
		Babushka.GetComponent<AudioSource>().mute = !value;
		Prodavschica.GetComponent<AudioSource>().mute = !value;
		Irishka.GetComponent<AudioSource>().mute = !value;
	}

	/// <summary>
	/// Rebinds every scene reference by object name, then makes the scene match the state fields as
	/// they stand: PalychRovd awake for FirstReturn, the car window closed for Spit, both audio
	/// groups disabled, and Vaxitov and Prodavschica posed for the later scenes. GameObject.Find
	/// returns only active objects and null otherwise, so each named object must be active when
	/// this runs or the following GetComponent call throws.
	/// </summary>
	void Findobjects()
	{
		Borodach = GameObject.Find("Borodach_prefab").GetComponent<Character>();
		BorodachWalking = GameObject.Find("Borodach_prefab").GetComponent<Walking>();

		Vaxitov = GameObject.Find("vaxitov_char").GetComponent<Character>();
		PalychDvor = GameObject.Find("palych_dvor_char").GetComponent<Character>();
		PalychRovd = GameObject.Find("palych_rovd_char").GetComponent<Character>();
		Taxist = GameObject.Find("taxist_char").GetComponent<Character>();
		Babushka = GameObject.Find("babushka_char").GetComponent<Character>();
		Prodavschica = GameObject.Find("prodavschica_char").GetComponent<Character>();
		Irishka = GameObject.Find("irishka_char").GetComponent<Character>();
		ArbuzChar = GameObject.Find("ArbuzikParent_char").GetComponent<Character>();
		CarWindowChar = GameObject.Find("car_window_char").GetComponent<Character>();

		RovdSceneAudio = GameObject.Find("RovdSceneAudio");
		DvorSceneAudio = GameObject.Find("DvorSceneAudio");
		DvorMusicAudioSource = DvorSceneAudio.GetComponents<AudioSource>()[1];

		BirdsFlockArbyzi = GameObject.Find("LandingSpotController_arbyzi");
		BirdsFlockPalych = GameObject.Find("LandingSpotController_palych");
		BirdsFlockHome = GameObject.Find("LandingSpotController_home");

		// The same pose change AZ_Exitrovd makes when it first assigns FirstReturn, so a restored
		// game shows the same PalychRovd pose.
		if( rovdState == RovdState.FirstReturn ) {
			Animator animator = PalychRovd.GetComponent<Animator>();
			animator.SetBool("sleep", false);
			GameObject sleep_ph = GameObject.Find("PlaceHolders/palych_wakeup_ph");
			PalychRovd.transform.position = sleep_ph.transform.position;
			PalychRovd.transform.rotation = sleep_ph.transform.rotation;
			ILevelGameItemInterface lig = GameObject.Find("palych_shadow_li").GetComponent<LevelMeshItem>();
			lig.Show(0f);
		}

		if( taxistState == TaxistState.Spit ) {
			Animator animator = CarWindowChar.GetComponent<Animator>();
			animator.SetBool("closed_state", true);
		}

		// Both groups start disabled; OnDeserialize, PlayAudio, EntryDialog and the teleport
		// methods enable the one for the current level.
		foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}

		foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}

		// From DoprosPalycha on, both characters stand at the dopros placeholders with a fixed
		// scale each. Walking is stopped and the NavMeshAgents switched off first, since an active
		// agent keeps control of the transform position.
		if(vaxitovState == VaxitovState.DoprosPalycha || vaxitovState == VaxitovState.ZabraliFuragky) {
			
			Prodavschica.GetComponent<Walking>().Stop(true);
			Prodavschica.GetComponent<Walking>().agent.enabled = false;
			
			GameObject Prodavschica_placeholder = GameObject.Find("PlaceHolders/prodavschica_dopros_ph");
			Prodavschica.transform.position = Prodavschica_placeholder.transform.position;
			Prodavschica.transform.rotation = Prodavschica_placeholder.transform.rotation;
			Prodavschica.transform.localScale = new Vector3(5.309425f, 5.309425f, 5.309425f);
			
			Vaxitov.GetComponent<Walking>().Stop(true);
			Vaxitov.GetComponent<Walking>().agent.enabled = false;

			GameObject vaxitov_placeholder = GameObject.Find("PlaceHolders/vaxitov_dopros_ph");
			Vaxitov.transform.position = vaxitov_placeholder.transform.position;
			Vaxitov.transform.rotation = vaxitov_placeholder.transform.rotation;
			Vaxitov.transform.localScale = new Vector3(4.741239f, 4.741239f, 4.741239f);
		}

		else if(prodavshicaState == ProdavshicaState.PishetZaiavy) {
			
			// Reached only when the dopros branch did not run. TeleportProdavshicaToRovd already
			// calls ProdavshicaRandomPishet and shows item 0, so this second call flips
			// isProdavshicaPishet back; because each call cancels the pending Invoke first, one
			// timer remains.
			TeleportProdavshicaToRovd();
			Prodavschica.Items[0].Show(0f);
			ProdavshicaRandomPishet();
		}
	}

	/// <summary>
	/// Re-runs Findobjects so references and poses follow the state fields, then enables the audio
	/// group of gameplayManager.currentLevel unless control is Pause. rovdState still None means
	/// the opening dialogue never reached its queued InitialState write, so EntryDialog starts it
	/// again.
	/// </summary>
	void OnDeserialize()
	{
		Findobjects();

		if( gameplayManager.currentControl != ControlTypes.Pause ) {
			if( gameplayManager.currentLevel == Levels.LevelDvor ) {
				foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
					audiosource.enabled = true;
				}
			}
			else if( gameplayManager.currentLevel == Levels.LevelRovd ) {
				foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
					audiosource.enabled = true;
				}
			}
		}

		if( rovdState == RovdState.None ) {
			EntryDialog();
		}
	}

	/// <summary>
	/// Queues a write of in_flag_value to the public field named property_name, found by reflection
	/// on this class; the integer is fixed now, but the field changes only when the queue reaches
	/// the action. GetField returns null for any name that is not a public field, so each string
	/// passed, such as "vaxitovState", must match a field exactly, and enum values go through an
	/// int cast.
	/// </summary>
	public void SetFlag(string property_name, int in_flag_value)
	{
		gameplayManager.actionsList.AddLast(new ASetFlag(GetType().GetField(property_name), in_flag_value, this));
	}

	/// <summary>
	/// Id 240 is swapped for a random id from 242 to 251, since the integer Random.Range excludes
	/// 252; every fallback that passes 240, directly or through AbortActionPhrase, therefore gets
	/// one of ten lines.
	/// </summary>
	public void Say(Character in_character, int in_phrase_id, bool in_bNextAction = false,
		bool in_bCanSkip = true, bool in_bPlayTalkAnim = true, bool in_bShowSubtitle = true)
	{
		if( in_phrase_id == 240 ) {
			in_phrase_id = Random.Range(242, 252);
		}
		gameplayManager.actionsList.AddLast(new ATalk(in_character, in_phrase_id, in_bNextAction,
			in_bCanSkip, in_bPlayTalkAnim, in_bShowSubtitle));
	}

	/// <summary>
	/// Queues a call of the named method on in_target, this component when none is given, with
	/// in_time passed as the delay. The name is an unchecked string, so renaming a method reached
	/// only through Call, such as ArbuzDown, SetCameraUpdate or the teleport methods, still
	/// compiles but breaks the link.
	/// </summary>
	public void Call(string in_function_name, float in_time = 0, MonoBehaviour in_target = null)
	{
		if( in_target == null ) { in_target = this; }
		gameplayManager.actionsList.AddLast(new AInvokeFunc(in_function_name, in_time, in_target));
	}

	public void SetActiveItem(Character in_character, int in_item_num)
	{
		gameplayManager.actionsList.AddLast(new ASetActiveItem(in_character, in_item_num));
	}

	/// <summary>
	/// Scenes bracket their scripted part with TakeControl and ReturnControl; handlers that return
	/// early through AbortActionPhrase or HvatitSmotret leave the bracketing of the reply to those
	/// methods, which queue their own pair.
	/// </summary>
	public void TakeControl()
	{
		gameplayManager.actionsList.AddLast(new ATakeControl());
	}

	public void ReturnControl()
	{
		gameplayManager.actionsList.AddLast(new AReturnControl());
	}

	public void SetControl(ControlTypes in_controlAction)
	{
		gameplayManager.actionsList.AddLast(new ASetControl(in_controlAction));
	}

	public void Wait(float in_waitTime)
	{
		gameplayManager.actionsList.AddLast(new AWait(in_waitTime));
	}

	public void PlayAnim(Character in_character, string in_state_name, bool in_bNextAction = false)
	{
		gameplayManager.actionsList.AddLast(new APlayStateAnim(in_character, in_state_name, 
			in_bNextAction, false));
	}

	public void SetAnimState(Character in_character, string in_state_name, bool in_state = true)
	{
		gameplayManager.actionsList.AddLast(new ASetAnimState(in_character, in_state_name, in_state));
	}

	public void AddItem(string in_itemName)
	{
		gameplayManager.actionsList.AddLast(new AAddItem(in_itemName));
	}

	public void RemoveItem(string in_itemName)
	{
		gameplayManager.actionsList.AddLast(new ARemoveItem(in_itemName));
	}

	/// <summary>
	/// Showing defaults to an instant change and hiding to one second.
	/// </summary>
	public void ShowLevelItem(ILevelGameItemInterface in_levelGameItem, float in_duration = 0f)
	{
		gameplayManager.actionsList.AddLast(new ASetLevelItemVisibility(in_levelGameItem, true, 
			in_duration));
	}
	
	public void HideLevelItem(ILevelGameItemInterface in_levelGameItem, float in_duration = 1f)
	{
		gameplayManager.actionsList.AddLast(new ASetLevelItemVisibility(in_levelGameItem, false, 
			in_duration));
	}

	/// <summary>
	/// Default speeds are 13 and 2; MobileSteal pans with 6 and 1 and the rope scene in AZ_Taxicar
	/// with 32 and 5.
	/// </summary>
	public void MoveCameraTo(Vector3 in_destination, bool moveAlongY = false, 
		bool in_bNextAction = false, float in_initialSpeed = 13, float in_endSpeed = 2)
	{
		gameplayManager.actionsList.AddLast(new AMoveCameraTo(in_destination, moveAlongY, 
			in_bNextAction, in_initialSpeed, in_endSpeed));
	}

	public void MoveTo(Walking in_character, Transform in_destination, 
		bool in_bRotate = true, bool in_bNextAction = false)
	{
		gameplayManager.actionsList.AddLast(new AMoveTo(in_character, in_destination, in_bRotate, 
			in_bNextAction));
	}

	/// <summary>
	/// Resolves the placeholder path with GameObject.Find; an inactive or misspelled path gives
	/// null and the transform access throws.
	/// </summary>
	public void MoveTo(Walking in_character, string in_destination_placeholder, 
		bool in_bRotate = true, bool in_bNextAction = false)
	{
		GameObject destination_ph = GameObject.Find(in_destination_placeholder);

		MoveTo(BorodachWalking, destination_ph.transform, in_bRotate, in_bNextAction);
	}

	/// <summary>
	/// Turns to a fixed yaw of 180 degrees. A call like RotateTo(BorodachWalking, true) binds here,
	/// with true as in_bNextAction.
	/// </summary>
	public void RotateTo(Walking in_character, bool in_bNextAction = false)
	{
		Quaternion rotaion = Quaternion.Euler(new Vector3(0,180,0));
		gameplayManager.actionsList.AddLast(new ARotateTo(in_character, rotaion, in_bNextAction));
	}

	public void RotateTo(Walking in_character, Quaternion in_rotation, bool in_bNextAction = false)
	{
		gameplayManager.actionsList.AddLast(new ARotateTo(in_character, in_rotation, 
			in_bNextAction));
	}

	public void LookAt(Walking in_character, Transform in_target, bool in_bNextAction = false)
	{
		gameplayManager.actionsList.AddLast(new ALookAt(in_character, in_target, in_bNextAction));
	}

	/// <summary>
	/// A queued action like the rest, so the save happens when the queue reaches it; handlers queue
	/// it right after the walk, ahead of their SetFlag writes.
	/// </summary>
	public void SaveGame()
	{
		gameplayManager.actionsList.AddLast(new ASaveGame(string.Empty));
	}

	public void EnableAZ(ActiveZone in_active_zone)
	{
		gameplayManager.actionsList.AddLast(new ASetActiveZoneEnabled(in_active_zone, true));
	}

	public void DisableAZ(ActiveZone in_active_zone)
	{
		gameplayManager.actionsList.AddLast(new ASetActiveZoneEnabled(in_active_zone, false));
	}

	public void SetActiveZoneEnabled(ActiveZone in_active_zone, bool in_state)
	{
		gameplayManager.actionsList.AddLast(new ASetActiveZoneEnabled(in_active_zone, in_state));
	}

	public void Exec()
	{
		gameplayManager.ExecVM();
	}

	public void ResetVM(bool ClearControlStack = true)
	{
		gameplayManager.ResetVM(ClearControlStack);
	}

	/// <summary>
	/// Starts a fresh game: enables only Rovd audio, places the camera and switches off following,
	/// resets every state field and queues the opening exchange of five lines each from Borodach
	/// and Vaxitov.
	/// </summary>
	public void EntryDialog()
	{
		// Audio
		foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}

		foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = true;
		}

		// Camera
		gameplayManager.UpdateCamera = false;
		// Fixed start position; the queued MoveCameraTo then goes to Borodach and the queued
		// SetCameraUpdate turns following back on.
		gameplayManager.Cameras.transform.position = new Vector3(18.7f, 0.0f, -54.3f);

		gameplayManager.currentLevel = Levels.LevelRovd;

		// States
		vaxitovState = VaxitovState.PodniatTriapky;
		taxistState = TaxistState.FirstDialog;
		prevTaxistState = TaxistState.InitialTaxiState;
		// Written directly as None, while InitialState arrives only through the SetFlag queued
		// below, so OnDeserialize treats the intro as unfinished until that action runs.
		rovdState = RovdState.None;
		carState = CarState.InitialCar;
		stopSignState = StopSignState.InitialStopSign;
		musorkaState = MusorkaState.MusorkaInitial;
		babushkaState = BabushkaState.Sad;
		prodavshicaState = ProdavshicaState.ProdavshicaSvobodna;
		arbuzState = ArbuzState.Absence;
		birdsState = BirdsState.HomeIdle;
		comicsState = ComicsState.First;

		GameObject vaxitov_ph = GameObject.Find("PlaceHolders/vaxitov_ph");
		BorodachWalking.transform.rotation = vaxitov_ph.transform.rotation;

		// Script
		ResetVM(true);
		SetControl(ControlTypes.Full);
		TakeControl();

		Say(Borodach, 0, false, true, true, true);
		Say(Vaxitov, 0, false, true, true, true);

		Say(Borodach, 1, false, true, true, true);
		Say(Vaxitov, 1, false, true, true, true);

		Say(Borodach, 2, false, true, true, true);
		Say(Vaxitov, 2, false, true, true, true);

		Say(Borodach, 3, false, true, true, true);
		Say(Vaxitov, 3, false, true, true, true);

		Say(Borodach, 4, false, true, true, true);
		Say(Vaxitov, 4, false, true, true, true);

		MoveCameraTo(BorodachWalking.transform.position);
        // Queued after the five exchanges and the camera move.
        SetFlag("rovdState", (int)RovdState.InitialState);
        Call("SetCameraUpdate");
		
		ReturnControl();

		// The first save is queued after ReturnControl, so it follows the rovdState write.
		SaveGame();
		Exec();
	}

	void HvatitSmotret(string placeHolderName)
	{
		ResetVM(true);

		if( placeHolderName.Length > 0 ) {
			GameObject place_ph = GameObject.Find(placeHolderName);
			MoveTo( BorodachWalking, place_ph.transform );
		}
		
		TakeControl();

		LookAt(Vaxitov.GetComponent<Walking>(), BorodachWalking.transform);
		Say(Vaxitov, 5, false, true, true, true);
		RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));

		ReturnControl();
		
		Exec();
	}

	/// <summary>
	/// Single-line reply: resets the VM, turns Borodach to a 180-degree yaw, says phraseIndex and
	/// runs. Callers return right after it, so nothing else is queued behind it.
	/// </summary>
	void AbortActionPhrase(int phraseIndex)
	{
		ResetVM(true);

		TakeControl();
		RotateTo(BorodachWalking, Quaternion.Euler(new Vector3(0,180,0)));

		Say(Borodach, phraseIndex, false, true, true, true);

		ReturnControl();
		
		Exec();
	}

	/// <summary>
	/// Reached through Call with a 1.6-second delay argument in AZ_Fyrajka, hiding furajka_li over
	/// 0.2 s.
	/// </summary>
	void HideFyrajka()
	{
		ILevelGameItemInterface lig = GameObject.Find("furajka_li").GetComponent<LevelMeshItem>();
		lig.Hide(0.2f);
	}

	/// <summary>
	/// Walk, save and TakeControl are queued before any branch; branches that hand off to
	/// AbortActionPhrase or HvatitSmotret call ResetVM inside those methods. With lija_item
	/// Borodach gains furajka_item, the zone is disabled and vaxitovState becomes ZabraliFuragky;
	/// with no item the outcome depends on vaxitovState and prodavshicaState, and any other item
	/// gets the 240 reply.
	/// </summary>
	void AZ_Fyrajka()
	{
		GameObject fyrajka_ph = GameObject.Find("PlaceHolders/fyrajka_ph");
		MoveTo( BorodachWalking, fyrajka_ph.transform );
		SaveGame();

		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "lija_item" ) {

				ActiveZone fyrajka_az = GameObject.Find("fyrajka_az").GetComponent<ActiveZone>();

				RotateTo(BorodachWalking);
				Say(Borodach, 212);
				RotateTo(BorodachWalking, Quaternion.Euler(new Vector3(0,-19.7777f,0)));
				AddItem("furajka_item");
				Call("HideFyrajka", 1.6f);
				DisableAZ(fyrajka_az);

				SetActiveItem(Borodach, 2);
				PlayAnim(Borodach, "sbivaet_fyrajky");

				SetFlag("vaxitovState", (int)VaxitovState.ZabraliFuragky);
			}

			else {
				AbortActionPhrase(240);
				return;
			}
		}

		else {

			// Checked first, so while vaxitovState is PodniatTriapky the HvatitSmotret reply wins
			// over every later case.
			if( vaxitovState == VaxitovState.PodniatTriapky ) {
				HvatitSmotret("PlaceHolders/shkaf_fyrajka_ph");
				return;
			}

			else if( prodavshicaState == ProdavshicaState.PishetZaiavy && vaxitovState != VaxitovState.DoprosPalycha ) {
				AbortActionPhrase(240);
				return;
			}

			else if( vaxitovState == VaxitovState.EnterToDvor ) {
				// EnterToDvor and the default case differ only in Vaxitov's warning line (38 or
				// 12) and the extra exchange after the hit.
				PlayAnim(Borodach, "za_furajkoy", true);
				Say(Vaxitov, 38, false, false);
			}

			else if( vaxitovState == VaxitovState.DoprosPalycha ) {
				PlayAnim(Borodach, "za_furajkoy", false);
				RotateTo(BorodachWalking);
				Say(Borodach, 210);
				ReturnControl();				
				Exec();
				return;
			}

			else {
				PlayAnim(Borodach, "za_furajkoy", true);
				Say(Vaxitov, 12, false, false);
			}

			// Shared hit for the remaining no-item branches: Vaxitov's attack, a 1.17-second wait,
			// then Borodach's damage animation. The same 1.17 s gap pairs attack and damage in
			// AZ_Shkaf, AZ_Plakati, AZ_Telefon and one branch of AZ_Vaxitov.
			PlayAnim(Vaxitov, "attack", true);
			Wait(1.17f);
			
			PlayAnim(Borodach, "damage");

			if( vaxitovState == VaxitovState.EnterToDvor ) {

				Say(Borodach, 82);
				Say(Vaxitov, 22);
				Say(Borodach, 83);
			}
		}

		ReturnControl();
		
		Exec();
	}

	/// <summary>
	/// Any item, PodniatTriapky, or a vaxitovState of ZabraliFuragky or DoprosPalycha, or
	/// Prodavschica at PishetZaiavy, ends in a short reply; the remaining states walk Borodach to
	/// fyrajka_ph, let Vaxitov hit him and walk him back to vaxitov_ph.
	/// </summary>
	void AZ_Shkaf()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		else if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/shkaf_fyrajka_ph");
			return;
		}

		else if( vaxitovState == VaxitovState.ZabraliFuragky || vaxitovState == VaxitovState.DoprosPalycha || prodavshicaState == ProdavshicaState.PishetZaiavy ) {
			AbortActionPhrase(25);
			return;
		}

		GameObject fyrajka_ph = GameObject.Find("PlaceHolders/fyrajka_ph");
		MoveTo( BorodachWalking, fyrajka_ph.transform );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 25);
		Say(Vaxitov, 8, false, false);

		PlayAnim(Vaxitov, "attack", true);
		Wait(1.17f);
		PlayAnim(Borodach, "damage");

		MoveTo( BorodachWalking, GameObject.Find("vaxitov_ph").transform );
		Say(Borodach, 26);

		ReturnControl();
		Exec();
	}

	/// <summary>
	/// Look handler with the shape most Rovd props share: any item gets the 240 reply,
	/// PodniatTriapky gets HvatitSmotret with the same placeholder, otherwise Borodach walks there,
	/// a save is queued and he says one line.
	/// </summary>
	void AZ_Dveresleva()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/dver_obama_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/dver_obama_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 24);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Kaktys()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
	
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/komp_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 22);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Bymagi()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
	
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/komp_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 21);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Komp()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/komp_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 20);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Kompvaxitova()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
	
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_vaxitova_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/komp_vaxitova_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 19);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Obama()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/dver_obama_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/dver_obama_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 18);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Plakati()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
	
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_vaxitova_ph");
			return;
		}

		if( vaxitovState == VaxitovState.PrimenitTriapky || vaxitovState == VaxitovState.Svoboden
			|| vaxitovState == VaxitovState.EnterToDvor ) {

			if( prodavshicaState != ProdavshicaState.PishetZaiavy ) {
				GameObject vaxitov_ph = GameObject.Find("PlaceHolders/vaxitov_ph");
				MoveTo( BorodachWalking, vaxitov_ph.transform );
				SaveGame();

				TakeControl();

				Say(Borodach, 16);
				Say(Vaxitov, 8, false, false);
				PlayAnim(Vaxitov, "attack", true);
				Wait(1.17f);
				PlayAnim(Borodach, "damage");
				Say(Borodach, 17);

				ReturnControl();
				Exec();
				return;
			}
		}

		MoveTo( BorodachWalking, "PlaceHolders/komp_vaxitova_ph" );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 16);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Portret()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
	
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_vaxitova_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/komp_vaxitova_ph" );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 15);
		
		ReturnControl();
		
		Exec();
	}

	/// <summary>
	/// Turns Borodach at once instead of through the queue; scenes reach it with Call and a short
	/// delay next to a queued Vaxitov LookAt, so the two face each other.
	/// </summary>
	void LookAtVaxitov()
	{
		BorodachWalking.LookAt( Vaxitov.transform );
	}

	/// <summary>
	/// Walk to palych_ph, save and TakeControl are queued first. mobile_item draws Vaxitov's
	/// comment only while Prodavschica is at PishetZaiavy; otherwise it, like any unlisted item,
	/// gets the 240 reply, while semechki_item and money_item have their own lines.
	/// </summary>
	void AZ_Palych()
	{
		GameObject palych_ph = GameObject.Find("PlaceHolders/palych_ph");
		MoveTo( BorodachWalking, palych_ph.transform );
		SaveGame();

		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "mobile_item" && prodavshicaState == ProdavshicaState.PishetZaiavy ) {

				Call("LookAtVaxitov", 0.2f);
				LookAt(Vaxitov.GetComponent<Walking>(), BorodachWalking.transform);
				Say(Vaxitov, 32);
				RotateTo(BorodachWalking);
				Say(Borodach, 152);
				RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));

				ReturnControl();
				Exec();
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {
				AbortActionPhrase(129);
			}

			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {
				AbortActionPhrase(104);
			}

			else {
				AbortActionPhrase(240);
			}
		}

		else
		{
			if( vaxitovState == VaxitovState.PodniatTriapky ) {
				HvatitSmotret("PlaceHolders/reshotka_ph");
				return;
			}

			else if( vaxitovState == VaxitovState.Svoboden || vaxitovState == VaxitovState.PrimenitTriapky ) {
				ResetVM(true);
				MoveTo( BorodachWalking, "PlaceHolders/reshotka_ph" );
				SaveGame();
				
				TakeControl();

				Say(Borodach, 13);
			}
			
			else {
				Say(Borodach, 84);
				LookAt(Vaxitov.GetComponent<Walking>(), BorodachWalking.transform);
				
				Say(Vaxitov, 23);
				Say(PalychRovd, 5);
				Say(Vaxitov, 24);
				Say(PalychRovd, 6);
				
				RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));
			}

			ReturnControl();
			
			Exec();
		}
	}

	/// <summary>
	/// The sound helpers below borrow a clip from Borodach's AnimationEvents.Sounds by index and
	/// play it through Taxist.voiceAudioSource, so each replaces whatever that source is playing;
	/// the index must exist in the array. ArbuzRazbilsia, ZavoditTaxi and YezgaetTaxi are reached
	/// through Call from the scenes.
	/// </summary>
	void ArbuzRazbilsia()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[16];
		Taxist.voiceAudioSource.Play();
	}

	void StenaYpala()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[18];
		Taxist.voiceAudioSource.Play();
	}

	void ZavoditTaxi()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[17];
		Taxist.voiceAudioSource.Play();
	}

	void YezgaetTaxi()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[19];
		Taxist.voiceAudioSource.Play();
	}

	/// <summary>
	/// Loops birdsFly on BirdsAudio_go until StopBirdsSound clears the clip and stops it.
	/// </summary>
	void PlayBirdsSound()
	{
		AudioSource source = GameObject.Find("BirdsAudio_go").GetComponent<AudioSource>();
		source.loop = true;
		source.clip = birdsFly;
		source.Play();
	}

	void StopBirdsSound()
	{
		AudioSource source = GameObject.Find("BirdsAudio_go").GetComponent<AudioSource>();
		source.clip = null;
		source.loop = true;
		source.Stop();
	}

	/// <summary>
	/// Queued with a 0.2 s delay argument after the arbuz fall animation in the semechki scene. It
	/// plays a clip at the camera, deactivates both flocks, turns off birds in
	/// BorodachCollisionTriggers and shows dead_birds_li. GameObject.Find skips inactive objects,
	/// so a second run would get null for the flocks and throw; the scene that queues it also moves
	/// birdsState on to LegatMertvie.
	/// </summary>
	void ArbuzRazdavilGolubey()
	{
		AudioSource.PlayClipAtPoint(Borodach.GetComponent<AnimationEvents>().Sounds[15], Camera.main.transform.position);
		GameObject arbyzi_birds = GameObject.Find("birds_home_flock");
		arbyzi_birds.SetActive(false);

		GameObject palych_birds = GameObject.Find("birds_palych_flock");
		palych_birds.SetActive(false);

		BorodachCollisionTriggers childBorod = Borodach.gameObject.GetComponent<BorodachCollisionTriggers>();
		childBorod.birdsEnabled = false;

		ILevelGameItemInterface lig = GameObject.Find("dead_birds_li").GetComponent<LevelMeshItem>();
		lig.Show(0f);
	}

	/// <summary>
	/// SendMessage reaches ScareAll on the Palych landing-spot object, and
	/// BorodachCollisionTriggers scares its own birds too; HideBirdsPalychFlock mirrors both with
	/// LandAll and LandBirds.
	/// </summary>
	void ShowBirdsPalychFlock()
	{
		BirdsFlockPalych.SendMessage("ScareAll");

		BorodachCollisionTriggers childBorod = Borodach.gameObject.GetComponent<BorodachCollisionTriggers>();
		childBorod.ScareBirds();
	}

	void HideBirdsPalychFlock()
	{
		BirdsFlockPalych.SendMessage("LandAll");

		BorodachCollisionTriggers childBorod = Borodach.gameObject.GetComponent<BorodachCollisionTriggers>();
		childBorod.LandBirds();
	}

	/// <summary>
	/// Queued at the start of several Dvor handlers with a zero wait after it, so arbuzState is
	/// read when the queue gets there, not when the handler was built. With DergitPalych it stops
	/// the repeater, resets the VM and queues ArbuzDown with a 0.3 s delay; in any other state it
	/// does nothing.
	/// </summary>
	void CheckPalychRoniaetArbyzUseItem()
	{
		if( arbuzState == ArbuzState.DergitPalych ) {

			CancelInvoke("ArbuzDownRepeater");

			ResetVM();
			TakeControl();

			Call("ArbuzDown", 0.3f);

			Exec();
		}
	}

	/// <summary>
	/// Walk to palych_dvor_talk_ph, save and TakeControl come first. With an item, the arbuz check
	/// runs before the item's scene; mobile_item queues PalychMobile, arbuz_item queues
	/// DergitPalych and starts ArbuzDownRepeater, and semechki_item plays one of two bird scenes
	/// depending on arbuzState. Without an item PalychDvor answers according to arbuzState.
	/// </summary>
	void AZ_PalychDvor()
	{
		GameObject palych_dvor_ph = GameObject.Find("PlaceHolders/palych_dvor_talk_ph");
		MoveTo( BorodachWalking, palych_dvor_ph.transform );
		SaveGame();

		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			Call("CheckPalychRoniaetArbyzUseItem");
			Wait(0);
			
			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) {

				Say(Borodach, 72);
				Say(PalychDvor, 4);
				Say(Borodach, 73);
			}

			else if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {

				SetActiveItem(Borodach, 3);
				PlayAnim(Borodach, "odevaet_furajku");

				Say(PalychDvor, 21);
				Say(Borodach, 221);
				Say(PalychDvor, 22);
				Say(Borodach, 222);
			
				PlayAnim(Borodach, "snimaet_furagku");
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {

				Say(PalychDvor, 13);
				Say(Borodach, 196);
				Say(PalychDvor, 23);
			}

            else if( gameplayManager.SelectedGameItem.name == "mobile_item" )
            {               		
                // Hands mobile_item over and queues PalychMobile, which AZ_Vaxitov checks for its
                // phone scene.
                Say(Borodach, 207);
                SetActiveItem(Borodach, 6);
                PlayAnim(Borodach, "otdaet_predmet");
                RemoveItem("mobile_item");
                Say(PalychDvor, 16); 
                Say(Borodach, 208);
                SetFlag("vaxitovState", (int)VaxitovState.PalychMobile);                
            }

			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {

				Say(Borodach, 188);
				Say(PalychDvor, 12);
				Say(Borodach, 189);
			}

			else if( gameplayManager.SelectedGameItem.name == "journal_item" ) {

				Say(Borodach, 179);
				Say(PalychDvor, 11);
				Say(Borodach, 180);
			}

			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {
				AbortActionPhrase(104);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "spraypaint_item" ) {

				Say(Borodach, 116);
				Say(PalychDvor, 4);
				Say(Borodach, 117);
			}

			else if( gameplayManager.SelectedGameItem.name == "birds_item" ) {

				Say(Borodach, 170);
				Say(PalychDvor, 4);
				Say(Borodach, 171);
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {

				// The semechki branch calls ResetVM and queues its own walk to golubi_dead_ph;
				// arbuzState is read now, while the queue is being built, to pick the outcome.
				ResetVM();

				GameObject golubinya_ph = GameObject.Find("PlaceHolders/golubi_dead_ph");

				if( arbuzState == ArbuzState.DergitPalych ) {

					ActiveZone golubi_dead_az = GameObject.Find("golubi_dead_az").GetComponent<ActiveZone>();

					TakeControl();
					// Queued ahead of the long scene; once it has run, any ArbuzDownRepeater tick
					// sees GdetGolybeu, cancels itself and returns without calling ArbuzDown.
					SetFlag("arbuzState", (int)ArbuzState.GdetGolybeu);

					MoveTo( BorodachWalking, golubinya_ph.transform );
					Say(Borodach, 163, true, false);

					// Timeline as queued: ShowSemechkiOnTheFloor with a 3 s delay argument, a 1 s
					// wait, the sipet_semki animation, a 3 s wait, the flock scared and feathers
					// with a 2.3 s delay, then an 8 s wait before PalychDvor drops the arbuz and
					// ArbuzRazdavilGolubey follows 0.2 s later.
					Call("ShowSemechkiOnTheFloor", 3.0f);
					Wait(1f);

					SetActiveItem(Borodach, 7);
					PlayAnim(Borodach, "sipet_semki", true);
					
					Wait(3f);

					Call("ShowBirdsPalychFlock");
					Call("StartEmitPalychFeather", 2.3f);

					Wait(8f);

					SetAnimState(PalychDvor, "idle_arbuz", false);
					Call("HideArbuzPalychRyki");

					SetAnimState(ArbuzChar, "idle_invisible", false);
					PlayAnim(ArbuzChar, "fall", true);

					Call("ArbuzRazdavilGolubey", 0.2f);
					Call("StopEmitPalychFeather", 0.2f);

					Wait(1f);

					RotateTo(BorodachWalking);
					Say(Borodach, 164);
					
					// Opens golubi_dead_az, which AZ_Golubidead acts on while birdsState is
					// LegatMertvie.
					EnableAZ(golubi_dead_az);
					RemoveItem("semechki_item");

					SetFlag("birdsState", (int)BirdsState.LegatMertvie);
				}

				else {
					// Without DergitPalych the semechki scene plays, the flock rises, and after 7
					// s everything is hidden and landed again; no state changes and semechki_item
					// is kept.
					MoveTo( BorodachWalking, golubinya_ph.transform );
					SaveGame();

					TakeControl();
					
					Call("ShowSemechkiOnTheFloor", 2.7f);
					SetActiveItem(Borodach, 7);
					PlayAnim(Borodach, "sipet_semki", true);
					Call("ShowBirdsPalychFlock");

					Wait(7f);
					
					Call("HideSemechkiOnTheFloor");
					Call("StopEmitPalychFeather", 0.2f);
					Call("HideBirdsPalychFlock", 1.0f);
					
					Say(Borodach, 127);
				}
			}

			else if( gameplayManager.SelectedGameItem.name == "arbuz_item" ) {
				// Gives arbuz_item to PalychDvor and queues DergitPalych; ArbuzDownRepeater is
				// called with a 12 s delay argument and then keeps polling until it can run
				// ArbuzDown.
				Say(Borodach, 160);
				RemoveItem("arbuz_item");
				SetFlag("arbuzState", (int)ArbuzState.DergitPalych);
				SetActiveItem(Borodach, 9);
				PlayAnim(Borodach, "otdaet_predmet", true);

				SetActiveItem(PalychDvor, 0);
				Wait(2f);
				SetAnimState( PalychDvor, "idle_arbuz");

				Say(PalychDvor, 7, false, true, false);
				Say(Borodach, 161);
				Say(PalychDvor, 8);

				Call("ArbuzDownRepeater", 12);
			}

			else {
				AbortActionPhrase(240);
				return;
			}
		}

		else {
			if( arbuzState == ArbuzState.DergitPalych ) {

				GameObject look_at_palych_ph = GameObject.Find("PlaceHolders/look_at_palych_ph"); 
				ResetVM();
				TakeControl();

				LookAt( BorodachWalking, look_at_palych_ph.transform );
				Say(PalychDvor, 7);
			}

			else { 
				Say(PalychDvor, 3);
				Say(Borodach, 34);
			}
		}

		ReturnControl();

		Exec();
	}

	/// <summary>
	/// Hides the arbuz held as PalychDvor's item 0.
	/// </summary>
	void HideArbuzPalychRyki()
	{
		PalychDvor.Items[0].Hide(0f);
	}

	/// <summary>
	/// Self-scheduling loop: it cancels its own pending call, lowers three voice volumes to 0.3,
	/// schedules the three lines at 0, 5 and 12 s and itself again at 17 s, so the cycle repeats
	/// every 17 s until it is cancelled by name.
	/// </summary>
	void DoprosRepeater()
	{
		CancelInvoke("DoprosRepeater");

		Prodavschica.voiceAudioSource.volume = 0.3f;
		PalychRovd.voiceAudioSource.volume = 0.3f;
		Vaxitov.voiceAudioSource.volume = 0.3f;

		Invoke("DoDopros_Prodav", 0);
		Invoke("DoDopros_Palych", 5);
		Invoke("DoDopros_Vaxitov", 12);
		Invoke("DoprosRepeater", 17);
	}

	/// <summary>
	/// Each plays one voice clip by index through PlayOneShot, which layers over anything the
	/// source is already playing.
	/// </summary>
	void DoDopros_Prodav()
	{
		Prodavschica.voiceAudioSource.PlayOneShot(Prodavschica.Voices[16]);
	}

	void DoDopros_Palych()
	{
		PalychRovd.voiceAudioSource.PlayOneShot(PalychRovd.Voices[20]);
	}

	void DoDopros_Vaxitov()
	{
		Vaxitov.voiceAudioSource.PlayOneShot(Vaxitov.Voices[37]);
	}

	/// <summary>
	/// Polls for a moment to drop the arbuz: GdetGolybeu ends polling, Full control with
	/// DergitPalych runs ArbuzDown, and anything else reschedules. The InvokeRepeating timing is
	/// random (first call after 0–3 s, repeat every 2–4 s), but each run cancels it at the top and
	/// draws new times, so one pending call exists; a first draw of 1.2 s runs it again 1.2 s
	/// later, whatever the repeat value.
	/// </summary>
	void ArbuzDownRepeater()
	{
		CancelInvoke("ArbuzDownRepeater");

		Debug.Log("ArbuzDownRepeater");

		if( arbuzState == ArbuzState.GdetGolybeu ) {
			CancelInvoke("ArbuzDownRepeater");
			return;
		}

		if( gameplayManager.currentControl == ControlTypes.Full ) {

			if( arbuzState == ArbuzState.DergitPalych ) {
				ArbuzDown();
				return;
			}
		}

		InvokeRepeating("ArbuzDownRepeater", Random.Range(0f, 3f), Random.Range(2f, 4f));
	}

	/// <summary>
	/// The guard reads arbuzState, which this method changes only through the queued SetFlag below.
	/// It stops Borodach, pans the camera to the Palych focus placeholder, drops the arbuz with its
	/// break sound, scares and lands the flock over 8 s, then returns camera and control and queues
	/// a save.
	/// </summary>
	void ArbuzDown()
	{
		if( arbuzState != ArbuzState.DergitPalych ) {
			return;
		}

		CancelInvoke("ArbuzDownRepeater");

		GameObject camera_ph = GameObject.Find("PlaceHolders/camera_palych_rovd_focus_ph"); 
		GameObject look_at_borodach_ph = GameObject.Find("PlaceHolders/palych_dvor_talk_ph");

		ResetVM();
		BorodachWalking.Stop(false); // Без анимации останова
		TakeControl();

		MoveCameraTo(camera_ph.transform.position);
		
		Wait(0.5f);
			
		// Back to Absence, the value under which AZ_Arbyzi hands out a new arbuz_item during
		// PishetZaiavy.
		SetFlag("arbuzState", (int)ArbuzState.Absence);

		SetAnimState(PalychDvor, "idle_arbuz", false);
		Call("HideArbuzPalychRyki");

		SetAnimState(ArbuzChar, "idle_invisible", false);
		PlayAnim(ArbuzChar, "fall", true);

		Call("ArbuzRazbilsia", 0.2f);

		LookAt( BorodachWalking, look_at_borodach_ph.transform, true );

		Wait(1f);

		Say(PalychDvor, 9, true, false);

		Call("ShowBirdsPalychFlock");

		Wait(8f);

		SetAnimState(ArbuzChar, "idle_invisible", true);
		Call("HideBirdsPalychFlock");

		// The bool argument binds to the overload that turns to a fixed 180-degree yaw, with
		// in_bNextAction true.
		RotateTo(BorodachWalking, true);

		MoveCameraTo(BorodachWalking.transform.position);

		Say(Borodach, 162);

		Call("SetCameraUpdate");

		ReturnControl();

		SaveGame();
		Exec();
	}

	/// <summary>
	/// Queued at the end of scenes that move the camera themselves, to hand camera following back;
	/// EntryDialog switched it off.
	/// </summary>
	void SetCameraUpdate()
	{
		gameplayManager.UpdateCamera = true;
	}

	/// <summary>
	/// Fades the semechki_na_polu_li sprite in over one second; HideSemechkiOnTheFloor fades it out
	/// the same way.
	/// </summary>
	void ShowSemechkiOnTheFloor()
	{
		ILevelGameItemInterface lig = GameObject.Find("semechki_na_polu_li").GetComponent<LevelSpriteItem>();
		lig.Show(1f);
	}

	void HideSemechkiOnTheFloor()
	{
		ILevelGameItemInterface lig = GameObject.Find("semechki_na_polu_li").GetComponent<LevelSpriteItem>();
		lig.Hide(1f);
	}

	void AZ_Reshotka()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/reshotka_ph");
			return;
		}

		MoveTo( BorodachWalking, "PlaceHolders/reshotka_ph" );
		SaveGame();

		TakeControl();

		Say(Borodach, 14);

		ReturnControl();

		Exec();
	}

	/// <summary>
	/// Beep and button sounds for the mobile_item call in AZ_Borodach, played through
	/// Taxist.voiceAudioSource like the taxi sounds above.
	/// </summary>
	void PlayBeepsIn()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[21];
		Taxist.voiceAudioSource.Play();
	}

	void PlayBeepsOut()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[22];
		Taxist.voiceAudioSource.Play();
	}

	void PlayPhoneButtons()
	{
		Taxist.voiceAudioSource.clip = Borodach.GetComponent<AnimationEvents>().Sounds[23];
		Taxist.voiceAudioSource.Play();
	}

	/// <summary>
	/// Handles using an item on Borodach himself; with no item selected nothing is queued.
	/// TakeControl and the 180-degree turn are queued before the item check, and branches that
	/// reply through AbortActionPhrase return right after it.
	/// </summary>
	public void AZ_Borodach()
	{
		if( gameplayManager.SelectedGameItem != null ) {

			TakeControl();
			RotateTo(BorodachWalking, Quaternion.Euler(new Vector3(0,180,0)));

			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) {

				// Active item 1 for tryapka_griaznaia_item and 0 for tryapka_item, chosen by name.
				if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" ) {
					SetActiveItem(Borodach, 1);
				}
				else {
					SetActiveItem(Borodach, 0);
				}

				PlayAnim(Borodach, "smorkaetsya", true);

				Wait(1.6f);

				Say(Borodach, 78);
			}

			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {

				Say(Borodach, 194);

				SetActiveItem(Borodach, 2);
				PlayAnim(Borodach, "krutit_liju_damag");

				Say(Borodach, 195);
			}

			else if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {

				SetActiveItem(Borodach, 3);
				PlayAnim(Borodach, "odevaet_furajku");

				Say(Borodach, 215);

				PlayAnim(Borodach, "snimaet_furagku");
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {
				AbortActionPhrase(201);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "spraypaint_item" ) {
				AbortActionPhrase(118);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {

				SetActiveItem(Borodach, 7);
				PlayAnim(Borodach, "est_semki", true);

				Wait(2);

				Say(Borodach, 136);
			}

			else if( gameplayManager.SelectedGameItem.name == "mobile_item" ) {

				Say(Borodach, 252);

				SetActiveItem(Borodach, 6);
				PlayAnim(Borodach, "zvonit_po_telefonu_start");
				Call("PlayBeepsIn");

				Wait(3.3f);
				
				Say(Irishka, 0, false, true, false);
				SetAnimState(Borodach, "zvonit_po_telefonu_talk", true);
				Say(Borodach, 253, false, true, false, true);
				SetAnimState(Borodach, "zvonit_po_telefonu_talk", false);
				
				Call("PlayBeepsOut");
				Wait(1.1f);

				PlayAnim(Borodach, "zvonit_po_telefonu_end");

				Say(Borodach, 254);
			}

			else if( gameplayManager.SelectedGameItem.name == "arbuz_item" ) {
				AbortActionPhrase(158);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "birds_item" ) {
				AbortActionPhrase(174);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {
				AbortActionPhrase(111);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "journal_item" ) {
				AbortActionPhrase(184);
				return;
			}

			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Cancels the ProdavshicaRandomPishet timer before hiding item 0, so the pishet bool stops
	/// flipping once the phone scene takes over her animation.
	/// </summary>
	void HideRuchkaProdavschica()
	{
		CancelInvoke("ProdavshicaRandomPishet");
		Prodavschica.Items[0].Hide(0f);
	}
	
	/// <summary>
	/// telefon_tryba_li is hidden when Prodavschica picks up and shown again by ShowLevelTelefon,
	/// which also hides her held item 1.
	/// </summary>
	void HideLevelTelefon()
	{
		ILevelGameItemInterface lig = GameObject.Find("telefon_tryba_li").GetComponent<LevelMeshItem>();
		lig.Hide(0.2f);
	}

	/// <summary>
	/// Queued at the end of the PalychMobile scene. Both agents go off and the two NavMeshObstacle
	/// blockers move to the dopros placeholders and switch on, so other agents path around the
	/// standing pair.
	/// </summary>
	void EnableDoprosNavBlockers()
	{
		Prodavschica.GetComponent<Walking>().agent.enabled = false;
		GameObject prodavschica_dopros_ph = GameObject.Find("PlaceHolders/prodavschica_dopros_ph");
		GameObject ProdavschicaNavBlock_go = GameObject.Find("ProdavschicaNavBlock_go");
		ProdavschicaNavBlock_go.transform.position = prodavschica_dopros_ph.transform.position;
		ProdavschicaNavBlock_go.GetComponent<NavMeshObstacle>().enabled = true;

		Vaxitov.GetComponent<Walking>().agent.enabled = false;
		GameObject vaxitov_dopros_ph = GameObject.Find("PlaceHolders/vaxitov_dopros_ph");
		GameObject VaxitovNavBlock_go = GameObject.Find("VaxitovNavBlock_go");
		VaxitovNavBlock_go.transform.position = vaxitov_dopros_ph.transform.position;
		VaxitovNavBlock_go.GetComponent<NavMeshObstacle>().enabled = true;
	}

	/// <summary>
	/// Hides PalychRovd's item 0 and switches both blockers off, so Vaxitov and Prodavschica can
	/// walk to the dopros spots before EnableDoprosNavBlockers places the blockers again.
	/// </summary>
	void HidePalychTelefon()
	{
		PalychRovd.Items[0].Hide(0.2f);

		GameObject ProdavschicaNavBlock_go = GameObject.Find("ProdavschicaNavBlock_go");
		ProdavschicaNavBlock_go.GetComponent<NavMeshObstacle>().enabled = false;

		GameObject VaxitovNavBlock_go = GameObject.Find("VaxitovNavBlock_go");
		VaxitovNavBlock_go.GetComponent<NavMeshObstacle>().enabled = false;
	}

	void ShowLevelTelefon()
	{
		ILevelGameItemInterface lig = GameObject.Find("telefon_tryba_li").GetComponent<LevelMeshItem>();
		lig.Show(0.2f);
		Prodavschica.Items[1].Hide(0.2f);
	}

	/// <summary>
	/// Re-enables Vaxitov's agent for his walk. Prodavschica's agent is switched off around the
	/// direct position change and on again, so she starts from prodavschica_zajava_yhodit_ph.
	/// </summary>
	void EmableVaxitovNavAgent()
	{
		Vaxitov.GetComponent<Walking>().agent.enabled = true;

		Prodavschica.GetComponent<Walking>().agent.enabled = false;
		GameObject prodavschica_zajava_yhodit_ph = GameObject.Find("PlaceHolders/prodavschica_zajava_yhodit_ph");
		Prodavschica.transform.position = prodavschica_zajava_yhodit_ph.transform.position;
		Prodavschica.GetComponent<Walking>().agent.enabled = true;
	}

	/// <summary>
	/// Starts Vaxitov's walk through Walking.MoveTo directly instead of a queued AMoveTo.
	/// </summary>
	void VaxitovMoveToDopros()
	{
		Walking vaxitov = Vaxitov.GetComponent<Walking>();
		GameObject vaxitov_dopros_ph = GameObject.Find("PlaceHolders/vaxitov_dopros_ph");

		vaxitov.MoveTo(vaxitov_dopros_ph.transform);
	}

	/// <summary>
	/// Same handling as AZ_Vaxitov, including the zvonok placeholder choice made there.
	/// </summary>
	void AZ_VaxitovZvonok()
	{
		AZ_Vaxitov();
	}

	/// <summary>
	/// All three replies are single lines: 213 for furajka_item, 240 for other items, 255 with no
	/// item.
	/// </summary>
	void AZ_VaxitovDopros()
	{
		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {
				AbortActionPhrase(213);
			}

			else {
				AbortActionPhrase(240);
			}
		}

		else {
			AbortActionPhrase(255);
		}
	}

	void AZ_ProdavschicaRovd()
	{
		if( ProdavschicaItems() ) {
			return;
		}

		AbortActionPhrase(150);
	}

	void AZ_ProdavschicaDopros()
	{
		if( ProdavschicaItems() ) {
			return;
		}

		AbortActionPhrase(255);
	}

	bool ProdavschicaItems()
	{
		if( gameplayManager.SelectedGameItem != null ) {

            if( gameplayManager.SelectedGameItem.name == "mobile_item" && prodavshicaState == ProdavshicaState.PishetZaiavy ) {
                AbortActionPhrase(151);  
            }

			else if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {
				AbortActionPhrase(214);
			}

			else if( gameplayManager.SelectedGameItem.name == "birds_item" ) {
				AbortActionPhrase(173);
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {
				AbortActionPhrase(200);
			}

			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {
				AbortActionPhrase(192);
			}

			else if( gameplayManager.SelectedGameItem.name == "journal_item" ) {
				AbortActionPhrase(183);
			}

			else {
				AbortActionPhrase(240);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// The walk target depends on state: vaxitov_zvonok_ph during PishetZaiavy or PalychMobile,
	/// vaxitov_ph otherwise; save and TakeControl follow. Items get dialogues or single-line
	/// replies; with no item the state picks the scene, and PalychMobile runs the phone scene that
	/// moves the game to DoprosPalycha.
	/// </summary>
	void AZ_Vaxitov()
	{
		if( prodavshicaState == ProdavshicaState.PishetZaiavy || vaxitovState == VaxitovState.PalychMobile) {
			GameObject vaxitov_ph = GameObject.Find("PlaceHolders/vaxitov_zvonok_ph");
			MoveTo( BorodachWalking, vaxitov_ph.transform );
		}
		else {
			GameObject vaxitov_ph = GameObject.Find("PlaceHolders/vaxitov_ph");
			MoveTo( BorodachWalking, vaxitov_ph.transform );
        }

		SaveGame();

		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) {

				Say(Vaxitov, 16);
				Say(Borodach, 74);
				
				Say(Vaxitov, 17);
				Say(Borodach, 75);
				
				Say(Vaxitov, 18);
				Say(Borodach, 76, false, false);
				
				PlayAnim(Vaxitov, "attack", true);
				Wait(0.8f);
				
				PlayAnim(Borodach, "damage");
				
				Say(Borodach, 77);
			}
			
			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {

				Say(Borodach, 105);
				Say(Vaxitov, 25);
				Say(Borodach, 106);
				Say(Vaxitov, 26);
				Say(Borodach, 107);
				Say(Vaxitov, 27);
				Say(Borodach, 108);
				Say(Vaxitov, 28);
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {

				Say(Vaxitov, 29);
				Say(Borodach, 130);
				Say(Vaxitov, 30);
			}

			else if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {
				AbortActionPhrase(213);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {
				AbortActionPhrase(199);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {
				AbortActionPhrase(191);
				return;
			}

            else if (gameplayManager.SelectedGameItem.name == "mobile_item" && prodavshicaState == ProdavshicaState.PishetZaiavy )
            {
                AbortActionPhrase(151);
                return;
            }

			else if( gameplayManager.SelectedGameItem.name == "birds_item" ) {
				AbortActionPhrase(172);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "journal_item" ) {
				AbortActionPhrase(182);
				return;
			}

			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}

		else {

			if( vaxitovState == VaxitovState.PodniatTriapky ) {
				HvatitSmotret("PlaceHolders/komp_vaxitova_ph");
				return;
			}
			
			else if( vaxitovState == VaxitovState.Svoboden ) {
				
				Say(Vaxitov, 15);
			}

			else if( vaxitovState == VaxitovState.PalychMobile) {
				
				GameObject prodavschica_ph = GameObject.Find("PlaceHolders/prodavschica_dopros_ph");

				ActiveZone palych_az = GameObject.Find("palych_az").GetComponent<ActiveZone>();
				ActiveZone vaxitovDopros_az = GameObject.Find("vaxitov_dopros_az").GetComponent<ActiveZone>();
				ActiveZone prodDopros_az = GameObject.Find("prodavschica_dopros_az").GetComponent<ActiveZone>();
				ActiveZone prodZaiava_az = GameObject.Find("prodavschica_zajava_az").GetComponent<ActiveZone>();
				ActiveZone vaxitovZvonok_az = GameObject.Find("vaxitov_zvonok_az").GetComponent<ActiveZone>();

                RotateTo( Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 183f, 0f)) );
                Say(Vaxitov, 33);
                Say(Borodach, 209);
                Say(Vaxitov, 34);
				
				// Prodavschica stops writing: her timer and item 0 go, pishet is cleared and she
				// turns to a fixed -83-degree yaw.
				Call("HideRuchkaProdavschica");
				SetAnimState(Prodavschica, "pishet", false);
				RotateTo(Prodavschica.GetComponent<Walking>(), Quaternion.Euler(new Vector3(0,-83,0)));
				
				Say(Prodavschica, 13);
				Say(Vaxitov, 35);
				
				SetActiveItem(Prodavschica, 1);
				Call("HideLevelTelefon", 0.5f);
				SetAnimState(Prodavschica, "telefon", true);
				
				Wait(1f);
				
				SetActiveItem(PalychRovd, 0);
				SetAnimState(PalychRovd, "telefon", true);

				Wait(1.5f);
				
				Say(PalychRovd, 17);			
				Say(Prodavschica, 14);			
				Say(PalychRovd, 18);			
				Say(Prodavschica, 15);			
				Say(PalychRovd, 19);
				Say(Vaxitov, 36);

				// Queued mid-scene after PalychRovd's last call line; the zone swaps below follow
				// it.
				SetFlag("vaxitovState", (int)VaxitovState.DoprosPalycha);

				Call("ShowLevelTelefon");

				SetAnimState(Prodavschica, "telefon", false);
				
				Wait(1f);
			
				Say(Prodavschica, 16);
				
				Call("HidePalychTelefon");
				
				// Swaps the active zones for the dopros phase: the zvonok, zajava and palych zones
				// close and the two dopros zones open.
				DisableAZ(vaxitovZvonok_az);
				DisableAZ(prodZaiava_az);
				DisableAZ(palych_az);
				
				EnableAZ(vaxitovDopros_az);
				EnableAZ(prodDopros_az);

				SetAnimState(PalychRovd, "telefon", false);
				
				Wait(0.3f);
				
				// The order keeps the walks possible: HidePalychTelefon has switched the blockers
				// off, EmableVaxitovNavAgent gives Vaxitov his agent back and repositions
				// Prodavschica, both walk to their dopros spots, and only then
				// EnableDoprosNavBlockers disables their agents and places the blockers.
				Call("EmableVaxitovNavAgent"); // Enable NavmeshAgent	

				Wait(0.2f);

				Call("VaxitovMoveToDopros");

				RotateTo(BorodachWalking, Quaternion.Euler(new Vector3(0,-65,0)));

				MoveTo( Prodavschica.GetComponent<Walking>(), prodavschica_ph.transform);

				Say(PalychRovd, 20);			
				Say(Vaxitov, 37);	
				Say(Prodavschica, 16);

				Call("EnableDoprosNavBlockers"); // Enable NavmeshObstacles
			}

			else if( vaxitovState == VaxitovState.PrimenitTriapky ) {
				Say(Vaxitov, 7);
				Say(Borodach, 7);
				
				Say(Vaxitov, 8, false, false);
				PlayAnim(Vaxitov, "attack", true);
				Wait(1.17f);
				
				PlayAnim(Borodach, "damage");
				
				Say(Borodach, 8);			
			}

			else if( prodavshicaState == ProdavshicaState.PishetZaiavy ) {
				Say(Vaxitov, 31);
			}

			else {
				Say(Vaxitov, 19);
				Say(Borodach, 79);
				Say(Vaxitov, 20);
			}

			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Any item gets the 240 reply. PodniatTriapky gets HvatitSmotret and PrimenitTriapky a Vaxitov
	/// dialogue without leaving; every other state walks to rovd_entry_ph without turning, calls
	/// TeleportLevelDvor and waits 0.2 s.
	/// </summary>
	void AZ_Doorexit()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		GameObject rovd_entry_ph = GameObject.Find("PlaceHolders/rovd_entry_ph");

		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/rozisk_ph");
			return;
		}

		else if( vaxitovState == VaxitovState.PrimenitTriapky ) {

			MoveTo( BorodachWalking, "PlaceHolders/rozisk_ph" );
			SaveGame();
			
			TakeControl();

			Call("LookAtVaxitov", 0.2f);
			LookAt(Vaxitov.GetComponent<Walking>(), BorodachWalking.transform);
			
			Say(Vaxitov, 9);
			Say(Borodach, 9);
			
			Say(Vaxitov, 10);
			Say(Borodach, 10);

			RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));
		}

		else {
			MoveTo( BorodachWalking, rovd_entry_ph.transform, false );
			SaveGame();

			TakeControl();

			Call("TeleportLevelDvor");

			Wait( 0.2f );

			// vaxitovState is read while the queue is built. Svoboden plays the first PalychDvor
			// meeting and queues EnterToDvor, so this meeting plays once.
			if( vaxitovState == VaxitovState.Svoboden ) {
				
				GameObject palych_dvor_ph = GameObject.Find("PlaceHolders/palych_dvor_daleko_ph"); 

				GameObject camera_placeholder = 
					GameObject.Find("PlaceHolders/camera_palych_rovd_focus_ph"); 

				Say(Borodach, 30);
				
				MoveCameraTo(camera_placeholder.transform.position);

				Say(PalychDvor, 0);			

				MoveTo(BorodachWalking, "PlaceHolders/palych_dvor_daleko_ph", true);

				Say(Borodach, 31);
				Say(PalychDvor, 1);
				
				Say(Borodach, 32);
				Say(PalychDvor, 2);
				
				MoveCameraTo(palych_dvor_ph.transform.position);
				RotateTo(BorodachWalking);
				Say(Borodach, 33);

				SetFlag("vaxitovState", (int)VaxitovState.EnterToDvor);
				
				Call("SetCameraUpdate");
			}
		}

		ReturnControl();
		Exec();
	}

	void AZ_Rozisk()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/rozisk_ph");
			return;
		}

		else if( vaxitovState == VaxitovState.DoprosPalycha || vaxitovState == VaxitovState.ZabraliFuragky || prodavshicaState == ProdavshicaState.PishetZaiavy ) {
			AbortActionPhrase(80);
			return;
		}

		else if( vaxitovState == VaxitovState.PrimenitTriapky || vaxitovState == VaxitovState.Svoboden ) {
			MoveTo( BorodachWalking, "PlaceHolders/rozisk_ph" );
			SaveGame();
			
			TakeControl();
			
			Say(Borodach, 27);
		}

		else {
			MoveTo( BorodachWalking, "PlaceHolders/rozisk_ph" );
			SaveGame();
			TakeControl();
				
			Say(Borodach, 80);
				
			Call("LookAtVaxitov", 0.2f);
			LookAt(Vaxitov.GetComponent<Walking>(), BorodachWalking.transform);
			
			Say(Vaxitov, 21);
			Say(Borodach, 81);	

			RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));
		}

		ReturnControl();
		Exec();
	}

	void AZ_Telefon()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		GameObject telefon_ph = GameObject.Find("PlaceHolders/telefon_ph");
		MoveTo( BorodachWalking, telefon_ph.transform );
		SaveGame();
		
		TakeControl();

		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			HvatitSmotret("PlaceHolders/komp_vaxitova_ph");
			return;
		}
		
		else if( vaxitovState == VaxitovState.DoprosPalycha || vaxitovState == VaxitovState.ZabraliFuragky ) {
			AbortActionPhrase(211);
			return;
		}

		else {
			Say(Vaxitov, 11);
			Say(Borodach, 11);
			
			Say(Vaxitov, 13, false, false);
			
			PlayAnim(Vaxitov, "attack", true);
			Wait(1.17f);
			
			PlayAnim(Borodach, "damage");

			LookAt(BorodachWalking, Vaxitov.transform);
			Say(Borodach, 12);
		}

		ReturnControl();
		
		Exec();
	}

	void HideSlediNaPoly()
	{
		ILevelGameItemInterface lig = GameObject.Find("sledi_na_poly_li").GetComponent<LevelSpriteItem>();
		lig.Hide(1f);
	}

	/// <summary>
	/// The effect helpers below look their ParticleSystem up by name on each call and only Play or
	/// Stop it.
	/// </summary>
	void EmitBubbles()
	{
		ParticleSystem particleSystem = GameObject.Find("bubbles_particle").GetComponent<ParticleSystem>();
		particleSystem.Play();
	}
	
	void StartEmitArbuzFeather()
	{
		ParticleSystem particleSystem = GameObject.Find("feather_arbyzi_particle").GetComponent<ParticleSystem>();
		particleSystem.Play();
	}
	
	void StopEmitArbuzFeather()
	{
		ParticleSystem particleSystem = GameObject.Find("feather_arbyzi_particle").GetComponent<ParticleSystem>();
		particleSystem.Stop();
	}

	void StartEmitPalychFeather()
	{
		ParticleSystem particleSystem = GameObject.Find("feather_palych_particle").GetComponent<ParticleSystem>();
		particleSystem.Play();
	}

	void StopEmitPalychFeather()
	{
		ParticleSystem particleSystem = GameObject.Find("feather_palych_particle").GetComponent<ParticleSystem>();
		particleSystem.Stop();
	}

	void AZ_SlediDvor()
	{
		GameObject sledi_placeholder = GameObject.Find("PlaceHolders/sledi_dvor_ph");
		ActiveZone sledi_az = GameObject.Find("sledi_dvor_az").GetComponent<ActiveZone>();

		LookAt(BorodachWalking, sledi_placeholder.transform);
		TakeControl();

		Say(Borodach, 48);
			
		DisableAZ(sledi_az);
			
		ReturnControl();

		
		Exec();
	}

	void AZ_Sledi()
	{
		GameObject sledi_placeholder = GameObject.Find("PlaceHolders/sledi_ph");
		
		if( vaxitovState == VaxitovState.PodniatTriapky ) {
			TakeControl();
			
			LookAt(BorodachWalking, sledi_placeholder.transform);
			Say(Vaxitov, 5);
			
			ReturnControl();
			
			Exec();
		}
		
		else if( gameplayManager.SelectedGameItem != null && gameplayManager.SelectedGameItem.name == "tryapka_item" ) {
			
			ActiveZone sledi_az = GameObject.Find("sledi_az").GetComponent<ActiveZone>();
			
			MoveTo( BorodachWalking, sledi_placeholder.transform );
			SaveGame();
			
			TakeControl();
			
			Call("HideSlediNaPoly", 2f);
			
			DisableAZ(sledi_az);
			
			SetActiveItem(Borodach, 0);
			Call("EmitBubbles", 1.5f);
			PlayAnim(Borodach, "vitiraet_pol");
			RemoveItem("tryapka_item");
			// The clean item is swapped for tryapka_griaznaia_item, which AZ_Lujavodi turns back
			// into tryapka_item.
			AddItem("tryapka_griaznaia_item");
			RotateTo(BorodachWalking);
			
			Say(Borodach, 28);
			
			Call("LookAtVaxitov", 0.4f);
			LookAt(Vaxitov.GetComponent<Walking>(), sledi_placeholder.transform);
			
			Say(Vaxitov, 13, false, false);
			Say(Borodach, 29);
			Say(Vaxitov, 14);
			
			RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));
			
			Call("SlediDone", 0.5f);
			
			// Queued near the end, after the dialogue lines, with SlediDone given a 0.5 s delay
			// just before it.
			SetFlag("vaxitovState", (int)VaxitovState.PrimenitTriapky);

			ReturnControl();
			
			// SetControl Full is queued after ReturnControl; apart from EntryDialog this is the
			// only place here that sets the control mode.
			SetControl(ControlTypes.Full);

			Exec();
		}

		else {

			TakeControl();

			LookAt(BorodachWalking, sledi_placeholder.transform);
			Say(Borodach, 23);
				
			ReturnControl();

			Exec();
		}
	}

	/// <summary>
	/// Same effect as SetCameraUpdate.
	/// </summary>
	void SlediDone()
	{
		gameplayManager.UpdateCamera = true;		
	}

	void InventoryBttnHighLight()
	{
		Animation anim = GameObject.Find("InventoryBttn_GO").GetComponent<Animation>();
		anim.Play();
	}

	/// <summary>
	/// Picks up tryapka_item: the world object is hidden by a call with a 0.53 s delay during the
	/// pickup animation, Vaxitov reacts, the inventory button animation plays, and the queued
	/// changes make vaxitovState Svoboden, close triapka_az and open sledi_az.
	/// </summary>
	void AZ_PickupTriapka()
	{
		GameObject triapka_placeholder = GameObject.Find("PlaceHolders/triapka_ph");
		ActiveZone triapka_az = GameObject.Find("triapka_az").GetComponent<ActiveZone>();
		ActiveZone sledi_az = GameObject.Find("sledi_az").GetComponent<ActiveZone>();
		
		MoveTo( BorodachWalking, triapka_placeholder.transform );
		SaveGame();
		
		TakeControl();

		SetActiveItem(Borodach, 0);
		Call("PickupTriapka", 0.53f);
		PlayAnim(Borodach, "pickup_item");
		AddItem("tryapka_item");
		RotateTo(BorodachWalking);
		Say(Borodach, 5);
	
		LookAt(Vaxitov.GetComponent<Walking>(), triapka_placeholder.transform);
		
		Say(Vaxitov, 6);
		Say(Borodach, 6);
		
		RotateTo(Vaxitov.GetComponent<Walking>(), Quaternion.Euler(new Vector3 (0f, 212.4612f, 0f)));
		Call("InventoryBttnHighLight");
		
		SetFlag("vaxitovState", (int)VaxitovState.Svoboden);			
		DisableAZ(triapka_az);
		EnableAZ(sledi_az);

		ReturnControl();
		
		Exec();
	}

	void PickupTriapka()
	{
		ILevelGameItemInterface lig = GameObject.Find("tryapka_li").GetComponent<LevelMeshItem>();
		lig.Hide(0.2f);
	}

	/// <summary>
	/// Reschedules itself first, every 60 to 100 s, then plays dogSound or dogSound2 with equal
	/// chance (integer Random.Range(0, 2) gives 0 or 1) as a temporary source at the camera,
	/// outside the character voice sources.
	/// </summary>
	void DogAmbientRepeater()
	{
		CancelInvoke("DogAmbientRepeater");
		
		Invoke("DogAmbientRepeater", Random.Range(60f, 100f));

		int rand = Random.Range(0,2);

		if( rand == 0 ) {
			AudioSource.PlayClipAtPoint(dogSound, Camera.main.transform.position);
		}

		else {
			AudioSource.PlayClipAtPoint(dogSound2, Camera.main.transform.position);
		}
	}
	
	/// <summary>
	/// Moves the item from hand to world: the level object fades in over 0.3 s and Borodach's held
	/// item 2 hides at once. ShowFurajkaNaLije does the same with item 3.
	/// </summary>
	void ShowVotknytaiaLija()
	{
		ILevelGameItemInterface lig = GameObject.Find("lliga_v_griazi_li").GetComponent<LevelMeshItem>();
		lig.Show(0.3f);
		
		Borodach.Items[2].Hide(0f);
	}

	void ShowFurajkaNaLije()
	{
		ILevelGameItemInterface lig = GameObject.Find("FurajkaNaLije_li").GetComponent<LevelMeshItem>();
		lig.Show(0.2f);
		
		Borodach.Items[3].Hide(0f);
	}

	/// <summary>
	/// Needs an item and the matching stopSignState: furajka_item at VotknyliLijy or
	/// spraypaint_item at VotknyliFyrajky; any other item gets the 240 reply. Without an item each
	/// of the three later states has its own single line.
	/// </summary>
	void AZ_Stopsign()
	{
		GameObject stopsign_az = GameObject.Find("stopsign_az");
		GameObject stopsign_ph = GameObject.Find("PlaceHolders/vtikaem_lijy_ph");

		MoveTo( BorodachWalking, stopsign_ph.transform );
		SaveGame();
		
		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "furajka_item" && stopSignState == StopSignState.VotknyliLijy ) {
				
				Call("ShowFurajkaNaLije", 2);
				RemoveItem("furajka_item");
				
				SetFlag("stopSignState", (int)StopSignState.VotknyliFyrajky);
				
				SetActiveItem(Borodach, 3);
				PlayAnim(Borodach, "get_use_leave_item");
				
				RotateTo(BorodachWalking);
				
				Say(Borodach, 226);
			}
			
			else if( gameplayManager.SelectedGameItem.name == "spraypaint_item" && stopSignState == StopSignState.VotknyliFyrajky ) {
				
				RemoveItem("spraypaint_item");
				
				SetFlag("stopSignState", (int)StopSignState.ZnakGotov);
				
				SetActiveItem(Borodach, 5);
				Call("ShowStopSignPaint", 2f);
				PlayAnim(Borodach, "risuet_balonom");
				
				RotateTo(BorodachWalking);
				Say(Borodach, 229);
			}

			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}
		
		else {
			
			if( stopSignState == StopSignState.VotknyliLijy ) {
				
				AbortActionPhrase(225);
			}
			
			else if( stopSignState == StopSignState.VotknyliFyrajky ) {
				
				AbortActionPhrase(228);
			}
			
			else if( stopSignState == StopSignState.ZnakGotov ) {
						
				AbortActionPhrase(235);
			}
		}
	}

	void AZ_Luja()
	{
		GameObject luja_place_holder = GameObject.Find("PlaceHolders/luja_ph");

		MoveTo( BorodachWalking, luja_place_holder.transform );
		SaveGame();
		
		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			// All four must hold: lija_item, ZabraliFuragky, RopeTied and InitialStopSign. The VM
			// is reset and Borodach walks to vtikaem_lijy_ph, where lija_item becomes the world
			// object lliga_v_griazi_li, stopsign_az opens and luja_az closes.
			if( gameplayManager.SelectedGameItem.name == "lija_item" && vaxitovState == VaxitovState.ZabraliFuragky 
				&& carState == CarState.RopeTied && stopSignState == StopSignState.InitialStopSign ) {

				GameObject stopsign_ph = GameObject.Find("PlaceHolders/vtikaem_lijy_ph");
				ActiveZone stopsign_az = GameObject.Find("stopsign_az").GetComponent<ActiveZone>();
				ActiveZone luja_az = GameObject.Find("luja_az").GetComponent<ActiveZone>();

				ResetVM();
				MoveTo( BorodachWalking, stopsign_ph.transform );
				SaveGame();
				
				TakeControl();

				Call("ShowVotknytaiaLija", 1.7f);
				EnableAZ(stopsign_az);
				DisableAZ(luja_az);

				RemoveItem("lija_item");				
				SetFlag("stopSignState", (int)StopSignState.VotknyliLijy);
	
				SetActiveItem(Borodach, 2);
				PlayAnim(Borodach, "vtikaet_lijy_v_lujy");
				RotateTo(BorodachWalking);

				Say(Borodach, 224);
			}

			else {
				AbortActionPhrase(240);
				return;
			}
			
			ReturnControl();
			Exec();
		}
		
		else {

			if( carState == CarState.RopeTied || vaxitovState == VaxitovState.ZabraliFuragky ) {

				Say(Borodach, 223);
			}
			else if( carState == CarState.InitialCar ) {

				Say(Borodach, 85);
				PlayAnim(Borodach, "jump");
				SetFlag("carState", (int)CarState.Dirty);
			}
			
			else {
				AbortActionPhrase(87);
				return;
			}
			
			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Warp moves the agent and its transform together, without a path.
	/// </summary>
	void TeleportToLujaInside()
	{
		GameObject luja_place_holder = GameObject.Find("PlaceHolders/luja_inside_ph");
		BorodachWalking.agent.Warp(luja_place_holder.transform.position);
	}

	/// <summary>
	/// Hides the three sprites car_dirt_li_0 to car_dirt_li_2 instantly, then fades in index 0 and
	/// makes it current for ToggleCarDirt and HideCarDirt.
	/// </summary>
	public void ShowCarDirt()
	{
		ILevelGameItemInterface lig;

		for(int i = 0; i < 3; i++)
		{
			lig = GameObject.Find("car_dirt_li_"+i).GetComponent<LevelSpriteItem>();
			lig.Hide(0);
		}

		currentCardirtIndex = 0;

		lig = GameObject.Find("car_dirt_li_"+currentCardirtIndex).GetComponent<LevelSpriteItem>();
		lig.Show(0.15f);
	}

	/// <summary>
	/// Index of the car dirt sprite now shown; stays within 0 to 2.
	/// </summary>
	private int currentCardirtIndex;
	void ToggleCarDirt()
	{
		ILevelGameItemInterface lig = GameObject.Find("car_dirt_li_"+currentCardirtIndex).GetComponent<LevelSpriteItem>();
		lig.Hide(1f);


		// Advances cyclically through 1 and 2 only: 0 goes to 1, 1 to 2, 2 back to 1, so the
		// sprite at index 0 appears only through ShowCarDirt.
		currentCardirtIndex = (currentCardirtIndex >= 2)? 1 : currentCardirtIndex+1;


		lig = GameObject.Find("car_dirt_li_"+currentCardirtIndex).GetComponent<LevelSpriteItem>();
		lig.Show(1f);

	}

	/// <summary>
	/// Fades out whichever sprite is current; the index is left as is.
	/// </summary>
	void HideCarDirt()
	{
		ILevelGameItemInterface lig = GameObject.Find("car_dirt_li_"+currentCardirtIndex).GetComponent<LevelSpriteItem>();
		lig.Hide(1f);		
	}

	void HideMobilePhone()
	{
		ILevelGameItemInterface lig = GameObject.Find("mobila_prilavok_li").GetComponent<LevelMeshItem>();
		lig.Hide(0.2f);			
	}

	/// <summary>
	/// Any item gets the 240 reply. While Prodavschica is at GoniaetGolybei the theft starts;
	/// otherwise she and Borodach exchange two lines each.
	/// </summary>
	void AZ_Mobile()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		GameObject prodavschica_ph = GameObject.Find("PlaceHolders/prodavschica_ph");
		MoveTo( BorodachWalking, prodavschica_ph.transform );
		SaveGame();
		
		TakeControl();

		if( prodavshicaState == ProdavshicaState.GoniaetGolybei ) {
			
			GameObject boro_pos_ph = GameObject.Find("PlaceHolders/mobile_steal_ph");
			ActiveZone mobile_az = GameObject.Find("mobile_az").GetComponent<ActiveZone>();
			
			// The VM is reset and rebuilt with WaitingForStealMobile queued first; once it has
			// run, StopGoniatGolubei no longer sends her back. No ReturnControl is queued here;
			// MobileSteal, called with a 0.8 s delay during the grab animation, appends the rest
			// and returns control.
			ResetVM();
			
			TakeControl();
			
			SetFlag("prodavshicaState", (int)ProdavshicaState.WaitingForStealMobile);
			
			MoveTo( BorodachWalking, boro_pos_ph.transform, true, false );
			
			Say(Borodach, 140, true, false);
			
			Wait(1f);

			Call("HideMobilePhone", 1f);
			
			DisableAZ(mobile_az);
			
			SetActiveItem(Borodach, 6);
			PlayAnim(Borodach, "beret_predmet");
			
			Call("MobileSteal", 0.8f);
			
			Exec();
		}
		
		else {
			Say(Prodavschica, 4);
			Say(Borodach, 63);
			Say(Prodavschica, 5);
			Say(Borodach, 64);
			
			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Reached through Call, so it appends to the queue that is already running and calls Exec
	/// again at the end. Prodavschica confronts Borodach, he keeps mobile_item, she walks off, and
	/// Vaxitov and Prodavschica are set up for the PishetZaiavy phase with the zajava and zvonok
	/// zones opened and the plain Prodavschica and Vaxitov zones closed.
	/// </summary>
	void MobileSteal()
	{
		GameObject boro_pos_ph = GameObject.Find("PlaceHolders/prodavshica_walk_ph");
		GameObject prod_pos_ph = GameObject.Find("PlaceHolders/prodavschica_za_prilavkom_ph");
		ActiveZone vaxitov_az = GameObject.Find("vaxitov_az").GetComponent<ActiveZone>();
		ActiveZone vaxitov_zvonok_az = GameObject.Find("vaxitov_zvonok_az").GetComponent<ActiveZone>();
		ActiveZone prodavschica_zajava_az = GameObject.Find("prodavschica_zajava_az").GetComponent<ActiveZone>();
		ActiveZone prodavschica_az = GameObject.Find("prodavschica_az").GetComponent<ActiveZone>();
		ILevelGameItemInterface zaiva_li = GameObject.Find("zaiva_li").GetComponent<LevelMeshItem>();
		GameObject ProdstealPhone_ph = GameObject.Find("PlaceHolders/prodavschica_ykrali_telefon_ph");
		GameObject BorodylDoneSteal_ph = GameObject.Find("PlaceHolders/borodach_ykrali_telefon_ph");
		GameObject ProdAtMobileCamera_ph = GameObject.Find("PlaceHolders/kamera_provozgaet_prodavschicy_ph");
		
		Call("HideSemechkiNaPrilavke");
		SetAnimState(Prodavschica, "gonyart_golubey", false);
		
		MoveTo( BorodachWalking, BorodylDoneSteal_ph.transform );
		MoveTo( Prodavschica.GetComponent<Walking>(), ProdstealPhone_ph.transform );
		
		Say(Prodavschica, 10);
		Say(Borodach, 141);				
		Say(Prodavschica, 11);
		Say(Borodach, 142);		
		Say(Prodavschica, 12);
		
		Wait(0.4f);
		
		SetActiveItem(Borodach, 6);
		AddItem("mobile_item"); // Забрали телефон
		
		MoveCameraTo(ProdAtMobileCamera_ph.transform.position,
		             false, true, 6, 1);
		
		MoveTo( Prodavschica.GetComponent<Walking>(), boro_pos_ph.transform, false, true );
		
		// musorka_parent_offset is moved to the Prodavschica placeholder for her exit and back by
		// TeleportMusorkaHome later in the same queue.
		Call("TeleportMusorkaProdavschica");
		
		Wait(0.3f);
		
		LookAt(BorodachWalking, boro_pos_ph.transform);
		
		Wait(1);
		
		Say(Borodach, 143, true, true);
		
		Wait(3);
		
		MoveCameraTo(BorodachWalking.transform.position);
		
		Call("SetCameraUpdate");
		
		// АЗшки
		
		EnableAZ(prodavschica_zajava_az);
		
		Call("TeleportMusorkaHome");
		
		DisableAZ(prodavschica_az);
		
		Call("TeleportProdavshicaToRovd");
		
		ShowLevelItem(zaiva_li);
		EnableAZ(vaxitov_zvonok_az);
		DisableAZ(vaxitov_az);
		
		SetAnimState(Prodavschica, "pishet", true);
		
		ReturnControl();
		
		SaveGame();
		Exec();
	}

	/// <summary>
	/// Applies the PishetZaiavy setup immediately: starts the pishet timer, shows item 0, stops and
	/// warps Prodavschica to prodavschica_zajava_ph with its rotation and scale, assigns
	/// PishetZaiavy directly, copies Vaxitov's pose from vaxitov_zajava_ph and switches both
	/// NavMeshObstacle blockers on where they stand.
	/// </summary>
	void TeleportProdavshicaToRovd()
	{
		ProdavshicaRandomPishet();
		Prodavschica.Items[0].Show(0f);
		
		Prodavschica.GetComponent<Walking>().Stop(true);
		Prodavschica.GetComponent<Walking>().agent.enabled = false;
		GameObject prodavschica_zajava_ph = GameObject.Find("PlaceHolders/prodavschica_zajava_ph");
		Prodavschica.GetComponent<Walking>().agent.Warp(prodavschica_zajava_ph.transform.position);
		Prodavschica.transform.rotation = prodavschica_zajava_ph.transform.rotation;
		Prodavschica.transform.localScale = prodavschica_zajava_ph.transform.localScale;
		prodavshicaState = ProdavshicaState.PishetZaiavy;

		GameObject vaxitov_zajava_ph = GameObject.Find("PlaceHolders/vaxitov_zajava_ph");
		Vaxitov.transform.position = vaxitov_zajava_ph.transform.position;
		Vaxitov.transform.rotation = vaxitov_zajava_ph.transform.rotation;
		Vaxitov.transform.localScale = vaxitov_zajava_ph.transform.localScale;

		GameObject ProdavschicaNavBlock_go = GameObject.Find("ProdavschicaNavBlock_go");
		ProdavschicaNavBlock_go.GetComponent<NavMeshObstacle>().enabled = true;

		GameObject VaxitovNavBlock_go = GameObject.Find("VaxitovNavBlock_go");
		VaxitovNavBlock_go.GetComponent<NavMeshObstacle>().enabled = true;
	}

	void ProdavshicaRandomPishet()
	{
		CancelInvoke("ProdavshicaRandomPishet");
		
		// The integer Random.Range(3, 10) gives 3 to 9 seconds. Each call cancels the pending one
		// first, so calling it again restarts the timer instead of adding a second one.
		Invoke("ProdavshicaRandomPishet", Random.Range(3,10));
		
		isProdavshicaPishet = !isProdavshicaPishet;

		Animator prodavschica_anim = Prodavschica.GetComponent<Animator>();
		prodavschica_anim.SetBool("pishet", isProdavshicaPishet);
	}

	void AZ_Arbyzi()
	{
		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "semechki_item" && prodavshicaState == ProdavshicaState.ProdavshicaSvobodna )
            {               
				GameObject goniat_placeholder = GameObject.Find("PlaceHolders/prodavschica_goniaet_golybeu_ph");
				GameObject arbuzik_placeholder = GameObject.Find("PlaceHolders/arbyzi_ph");

				MoveTo( BorodachWalking, arbuzik_placeholder.transform );
				SaveGame();
				
				TakeControl();

				Say(Borodach, 137);

				Call("ShowSemechkiNaPrilavke", 1.6f);
				Call("StartEmitArbuzFeather", 2.3f);

				SetActiveItem(Borodach, 7);
				PlayAnim(Borodach, "sipet_semki");

				Say(Prodavschica, 9);

				MoveTo( Prodavschica.GetComponent<Walking>(), goniat_placeholder.transform );
				SetAnimState(Prodavschica, "gonyart_golubey");

				RotateTo(BorodachWalking);

				Say(Borodach, 138);
                SetFlag("prodavshicaState", (int)ProdavshicaState.GoniaetGolybei);
				ReturnControl();

				// Queued after ReturnControl with a 12 s delay argument; until StopGoniatGolubei
				// runs, AZ_Mobile can start the theft.
				Call("StopGoniatGolubei", 12);
				Exec();
			}

			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {
				AbortActionPhrase(193);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" && prodavshicaState == ProdavshicaState.PishetZaiavy ) {
				AbortActionPhrase(144);
				return;
			}

			else {
				AbortActionPhrase(240);
				return;
			}
		}

		else {

			if( birdsState == BirdsState.LegatMertvie || birdsState == BirdsState.Zabrali || birdsState == BirdsState.Otdali ) {
				AbortActionPhrase(167);
				return;
			}

			else if( prodavshicaState == ProdavshicaState.PishetZaiavy && arbuzState == ArbuzState.Absence ) {
				GameObject arbuzik_ph = GameObject.Find("PlaceHolders/arbyzi_ph");
				MoveTo( BorodachWalking, arbuzik_ph.transform );
				SaveGame();

				TakeControl();

				Call("CheckPalychRoniaetArbyzUseItem");
				Wait(0);

				Say(Borodach, 153);
				AddItem("arbuz_item");
				SetFlag("arbuzState", (int)ArbuzState.ArbuzHere);
				SetActiveItem(Borodach, 9);
				PlayAnim(Borodach, "beret_predmet");

				ReturnControl();
				Exec();
			}

			else if( prodavshicaState == ProdavshicaState.PishetZaiavy && arbuzState == ArbuzState.ArbuzHere ) {
				AbortActionPhrase(154);
				return;
			}

			else if( prodavshicaState == ProdavshicaState.GoniaetGolybei ) {
				AbortActionPhrase(139);
				return;
			}

			else {
				GameObject prodavschica_ph = GameObject.Find("PlaceHolders/prodavschica_ph");
				MoveTo( BorodachWalking, prodavschica_ph.transform );
				SaveGame();
				
				TakeControl();

				Call("CheckPalychRoniaetArbyzUseItem");
				Wait(0);

				Say(Prodavschica, 3);
				Say(Borodach, 62);
				
				ReturnControl();
				Exec();
			}
		}
	}

	/// <summary>
	/// Unless WaitingForStealMobile holds, it undoes GoniaetGolybei: clears the Animator bool,
	/// assigns ProdavshicaSvobodna directly, hides the semechki, sends her back to
	/// prodavschica_za_prilavkom_ph and lands the flock.
	/// </summary>
	void StopGoniatGolubei()
	{
		if( prodavshicaState != ProdavshicaState.WaitingForStealMobile ) {
			Animator prodavschica_anim = Prodavschica.GetComponent<Animator>();
			prodavschica_anim.SetBool("gonyart_golubey", false);
			prodavshicaState = ProdavshicaState.ProdavshicaSvobodna;

			HideSemechkiNaPrilavke();
			GameObject prodavschica_place = GameObject.Find("PlaceHolders/prodavschica_za_prilavkom_ph");
			Prodavschica.GetComponent<Walking>().MoveTo(prodavschica_place.transform);

			BirdsFlockArbyzi.SendMessage("LandAll");
			StopBirdsSound();
			StopEmitArbuzFeather();
		}
	}

	void HideSemechkiNaPrilavke()
	{
		ILevelGameItemInterface lig = GameObject.Find("semechki_na_arbyzi_li").GetComponent<LevelSpriteItem>();
		lig.Hide(1f);

		BirdsFlockArbyzi.SendMessage("LandAll");
		StopBirdsSound();
		StopEmitArbuzFeather();
	}

	/// <summary>
	/// Shows the semechki sprite over one second, scares the arbuzi flock and starts the looping
	/// bird sound; HideSemechkiNaPrilavke reverses all three and also stops the feathers.
	/// </summary>
	void ShowSemechkiNaPrilavke()
	{
		ILevelGameItemInterface lig = GameObject.Find("semechki_na_arbyzi_li").GetComponent<LevelSpriteItem>();
		lig.Show(1f);

		BirdsFlockArbyzi.SendMessage("ScareAll");

		PlayBirdsSound();
	}

	/// <summary>
	/// Walk and save are queued before the item check; TakeControl is queued inside each branch
	/// that plays a scene.
	/// </summary>
	void AZ_Prodavschica()
	{
		GameObject prodavschica_ph = GameObject.Find("PlaceHolders/prodavschica_ph");
		MoveTo( BorodachWalking, prodavschica_ph.transform );
		SaveGame();

		if( gameplayManager.SelectedGameItem != null ) {

			TakeControl();

			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) {

				Say(Borodach, 68);
				Say(Prodavschica, 6);
				Say(Borodach, 69);
			}

			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {

				Say(Borodach, 100);
				Say(Prodavschica, 7);

				// Integer range 101 to 103, since 104 is excluded.
				int moneyDialog = Random.Range(101,104);
				Say(Borodach, moneyDialog);
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {

				Say(Borodach, 131);
				Say(Prodavschica, 8);
				Say(Borodach, 132);
			}

			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}

		else {
			if( prodavshicaState == ProdavshicaState.GoniaetGolybei ) {
				AbortActionPhrase(139);
				return;
			}

			TakeControl();
			Say(Borodach, 58);
			Say(Prodavschica, 0);
			Say(Borodach, 59);
			Say(Prodavschica, 1);
			Say(Borodach, 60);

			PlayAnim(Borodach, "lapaet_gryd", true);
			Wait(1f);

			PlayAnim(Prodavschica, "udar", true);
			Wait(0.1f);
			Say(Prodavschica, 2, true, false, false);
			
			Wait(0.3f);

			PlayAnim(Borodach, "damage");
			Say(Borodach, 61);

			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Single-line replies: 240 for any item, 57 without one.
	/// </summary>
	void AZ_Kanalka()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		AbortActionPhrase(57);
	}

	void AZ_Thirteen()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		GameObject popup_vodila_placeholder = GameObject.Find("PlaceHolders/smotrit_na_taxi_ph");
		MoveTo( BorodachWalking, popup_vodila_placeholder.transform );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 55);

		ReturnControl();
		
		Exec();
	}

	void AZ_Window()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		GameObject popup_place_holder = GameObject.Find("PlaceHolders/smotrit_na_taxi_ph");
		MoveTo( BorodachWalking, popup_place_holder.transform );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 56);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Background()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		GameObject popup_place_holder = GameObject.Find("PlaceHolders/background_ph");
		MoveTo( BorodachWalking, popup_place_holder.transform );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 54);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Kondecioner()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		GameObject popup_place_holder = GameObject.Find("PlaceHolders/kondecioner_ph");
		MoveTo( BorodachWalking, popup_place_holder.transform );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 53);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Tryba()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		GameObject popup_place_holder = GameObject.Find("PlaceHolders/tryba_ph");
		MoveTo( BorodachWalking, popup_place_holder.transform );
		SaveGame();
		
		TakeControl();
		Say(Borodach, 52);
		ReturnControl();
		
		Exec();
	}

	void AZ_TrybaSprava()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		
		GameObject popup_place_holder = GameObject.Find("PlaceHolders/tryba_sprava_ph");
		MoveTo( BorodachWalking, popup_place_holder.transform );
		SaveGame();
		
		TakeControl();
		Say(Borodach, 52);
		ReturnControl();
		
		Exec();
	}

	void AZ_Rovdviveska()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}
		GameObject popup_place_holder = GameObject.Find("PlaceHolders/police_viveska_ph");
		MoveTo( BorodachWalking, popup_place_holder.transform );
		SaveGame();
		
		TakeControl();

		Say(Borodach, 51);
		
		ReturnControl();
		
		Exec();
	}

	void AZ_Zabor()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			
			if( gameplayManager.SelectedGameItem.name == "spraypaint_item" ) {
				AbortActionPhrase(115);
				return;
			}

			AbortActionPhrase(240);
			return;
		}
	}
	
	/// <summary>
	/// Both fade their sprite in over two seconds; the scenes call them with a 2 s delay argument
	/// next to the queued risuet_balonom animation.
	/// </summary>
	void ShowBykvyU()
	{
		ILevelGameItemInterface lig = GameObject.Find("bykva_u_li").GetComponent<LevelSpriteItem>();
		lig.Show(2);
	}

	void ShowStopSignPaint()
	{
		ILevelGameItemInterface lig = GameObject.Find("stop_sign_li").GetComponent<LevelSpriteItem>();
		lig.Show(2);
	}

	/// <summary>
	/// The helpers below toggle the musorka NavMeshObstacle and Borodach's agent, used in pairs
	/// around the climb in AZ_Policeviveska.
	/// </summary>
	void DisableMusrokaNavBlock()
	{
		GameObject MusorkaNavBlock_go = GameObject.Find("MusorkaNavBlock_go");
		MusorkaNavBlock_go.GetComponent<NavMeshObstacle>().enabled = false;
	}

	void EnableMusrokaNavBlock()
	{
		GameObject MusorkaNavBlock_go = GameObject.Find("MusorkaNavBlock_go");
		MusorkaNavBlock_go.GetComponent<NavMeshObstacle>().enabled = true;
	}

	void DiasbleBorodachNavagent()
	{
		BorodachWalking.agent.enabled = false;
	}

	void EnableBorodachNavagent()
	{
		BorodachWalking.agent.enabled = true;
	}

	void AZ_Policeviveska()
	{
		GameObject police_viveska_place = GameObject.Find("PlaceHolders/police_viveska_ph");
		MoveTo( BorodachWalking, police_viveska_place.transform );
		SaveGame();
		
		TakeControl();

		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "spraypaint_item" ) {

				if( musorkaState == MusorkaState.FlippedToSide ) {
						
					GameObject musorka_zalazit_ph = GameObject.Find("PlaceHolders/musorka_zalazit_ph");
					GameObject musorka_ydar_ph = GameObject.Find("PlaceHolders/musorka_ydar_ph");
					GameObject musorka_razvorot_ph = GameObject.Find("PlaceHolders/musorka_razvorot_ph");
					GameObject musorka_slez_ph = GameObject.Find("PlaceHolders/musorka_slez_ph");
					GameObject camera_placeholder = GameObject.Find("PlaceHolders/camera_palych_rovd_focus_ph"); 
					
					ActiveZone police_viveska_az = GameObject.Find("police_viveska_az").GetComponent<ActiveZone>();
					ActiveZone musorka_az = GameObject.Find("musorka_az").GetComponent<ActiveZone>();
					
					// Rebuilt from ResetVM: the obstacle goes off so Borodach can walk onto
					// musorka_zalazit_ph, his agent goes off for the climb animation and the
					// turns, and both come back after he jumps down.
					ResetVM();
					
					MoveTo( BorodachWalking, musorka_ydar_ph.transform );
					SaveGame();
					TakeControl();

					Call("DisableMusrokaNavBlock");
					MoveTo( BorodachWalking, musorka_zalazit_ph.transform );
					
					Say(Borodach, 121);

					Call("DiasbleBorodachNavagent");
					PlayAnim(Borodach, "zalazit_na_urnu");

					RotateTo(BorodachWalking, musorka_razvorot_ph.transform.rotation );
					
					Call("ShowBykvyU", 2f);
					DisableAZ(musorka_az);
					DisableAZ(police_viveska_az);
					
					SetActiveItem(Borodach, 5);
					PlayAnim(Borodach, "risuet_balonom");
					
					RotateTo( BorodachWalking, musorka_slez_ph.transform.rotation );
					PlayAnim(Borodach, "sprigivaet_s_urni");

					Call("EnableMusrokaNavBlock");
					Call("EnableBorodachNavagent");
					SetFlag("babushkaState", (int)BabushkaState.ProdalaSemechki);
					
					MoveCameraTo(camera_placeholder.transform.position);
					RotateTo(BorodachWalking, true);
					
					Say(Babushka, 7);
					
					MoveCameraTo(musorka_slez_ph.transform.position);
					Call("SetCameraUpdate");					
				}
				else {
					Say(Borodach, 114);
				}
			}
			
			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}
		
		else {
			Say(Borodach, 50);
			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Plays or stops every ParticleSystem under luja_water_particle, including the root's own.
	/// </summary>
	void PlayLujaWater()
	{
		foreach( ParticleSystem particleSystem in 
		        GameObject.Find("luja_water_particle").GetComponentsInChildren<ParticleSystem>() ) {
			particleSystem.Play();
		}
	}

	void StopLujaWater()
	{
		foreach( ParticleSystem particleSystem in 
		        GameObject.Find("luja_water_particle").GetComponentsInChildren<ParticleSystem>() ) {
			particleSystem.Stop();
		}
	}

	/// <summary>
	/// Only tryapka_griaznaia_item does anything here: the sound with a 1.8 s delay, the water
	/// particles, and a swap back to tryapka_item.
	/// </summary>
	void AZ_Lujavodi()
	{
		GameObject luja_vodi_place = GameObject.Find("PlaceHolders/luja_vodi_ph");
		MoveTo( BorodachWalking, luja_vodi_place.transform );
		SaveGame();
		
		TakeControl();
		
		if( gameplayManager.SelectedGameItem != null ) {
			
			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" ) {
				
				Call("MoetTriapky", 1.8f);
				
				SetActiveItem(Borodach, 1);
				SetActiveItem(Borodach, 0);
				
				Call("PlayLujaWater", 2f);
				Call("StopLujaWater", 2f);

				PlayAnim(Borodach, "moet_triapky");
				AddItem("tryapka_item");
				RemoveItem("tryapka_griaznaia_item");
				
				RotateTo(BorodachWalking);
				
				Say(Borodach, 91);			
			}
			
			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}
		
		else {
			Say(Borodach, 49);
			ReturnControl();
			Exec();
		}
	}

	void MoetTriapky()
	{
		AudioSource.PlayClipAtPoint(Borodach.GetComponent<AnimationEvents>().Sounds[3], Camera.main.transform.position);			
	}

	/// <summary>
	/// Single-line replies only: semechki_item 128, mobile_item 147, arbuz_item 157, other items
	/// 240, no item 47.
	/// </summary>
	void AZ_Golubi()
	{
		if( gameplayManager.SelectedGameItem != null ) {

			if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {
				AbortActionPhrase(128);
			}

			else if( gameplayManager.SelectedGameItem.name == "mobile_item" ) {
				AbortActionPhrase(147);
			}

			else if( gameplayManager.SelectedGameItem.name == "arbuz_item" ) {
				AbortActionPhrase(157);
			}

			else {
				AbortActionPhrase(240);
			}
		}

		else {
			AbortActionPhrase(47);
		}
	}

	void AZ_Golubidead()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		GameObject golubinya_place = GameObject.Find("PlaceHolders/golubi_dead_ph");

		if( birdsState == BirdsState.LegatMertvie ) {

			MoveTo( BorodachWalking, golubinya_place.transform );
			SaveGame();
			
			TakeControl();

			SetActiveItem(Borodach, 10);
			Call("PickupBirds", 0.4f);
			PlayAnim(Borodach, "pickup_item");
			SetFlag("birdsState", (int)BirdsState.Zabrali);
			
			AddItem("birds_item");
			RotateTo(BorodachWalking);
			
			Say(Borodach, 168);
			
			ReturnControl();
			Exec();
		}

		else {
			AbortActionPhrase(87);
			return;
		}
	}

	void PickupBirds()
	{
		ILevelGameItemInterface lig = GameObject.Find("dead_birds_li").GetComponent<LevelMeshItem>();
		lig.Hide(0.2f);
	}

	/// <summary>
	/// Walk to babushka_ph and save come first in both branches. money_item gives an exchange while
	/// Sad and otherwise the trade (money_item for semechki_item, babushkaState Happy). No item:
	/// Sad talk, ProdalaSemechki with birdsState HomeIdle gives 126, Happy talk, anything else 166.
	/// </summary>
	void AZ_Semechki()
	{
		GameObject babushka_ph = GameObject.Find("PlaceHolders/babushka_ph");
		
		if( gameplayManager.SelectedGameItem != null ) {
			
			MoveTo( BorodachWalking, babushka_ph.transform );
			SaveGame();
			
			TakeControl();
			
			if( gameplayManager.SelectedGameItem.name == "money_item" ) {

				if( babushkaState == BabushkaState.Sad ) {
					
					Say(Babushka, 1);				
					Say(Borodach, 98);				
					Say(Babushka, 5);
				}
				else {
					Say(Borodach, 124);
					SetActiveItem(Borodach, 8);
					
					PlayAnim(Borodach, "otdaet_predmet", true);
					Wait(0.4f);
					
					PlayAnim(Babushka, "otdaet_predmet");
					Say(Babushka, 9);
					
					SetActiveItem(Borodach, 7);
					PlayAnim(Borodach, "beret_predmet", true);
					Wait(0.4f);

					SetActiveItem(Babushka, 1);
					PlayAnim(Babushka, "otdaet_predmet");
					
					Say(Borodach, 125);
					Say(Babushka, 10);
					
					AddItem("semechki_item");
					RemoveItem("money_item");
					
					SetFlag("babushkaState", (int)BabushkaState.Happy);
				}
			}
			
			else {
				AbortActionPhrase(240);
				return;
			}
			
			ReturnControl();
			Exec();
		}
		
		else {
			
			MoveTo( BorodachWalking, babushka_ph.transform );
			SaveGame();
			
			TakeControl();
			
			if( babushkaState == BabushkaState.Sad ) {
				
				Say(Babushka, 1);				
				Say(Borodach, 46);				
				Say(Babushka, 2);
			}
			
			else {

				if( babushkaState == BabushkaState.ProdalaSemechki && birdsState == BirdsState.HomeIdle ) {
					AbortActionPhrase(126);
					return;
				}
		
				else if( babushkaState == BabushkaState.Happy ) {

					Say(Borodach, 122);	
					Say(Babushka, 8);
					Say(Borodach, 123);
				}

				else {
					AbortActionPhrase(166);
					return;
				}
			}
			
			ReturnControl();

			Exec();
		}
	}

	/// <summary>
	/// Same walk and save as AZ_Semechki with a longer item list; the money_item trade matches
	/// AZ_Semechki with different waits, and birds_item is exchanged for journal_item with
	/// birdsState Otdali.
	/// </summary>
	void AZ_Babushka()
	{
		GameObject babushka_ph = GameObject.Find("PlaceHolders/babushka_ph");
		MoveTo( BorodachWalking, babushka_ph.transform );
		SaveGame();

		if( gameplayManager.SelectedGameItem != null ) {
			
			TakeControl();

			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) {

				Say(Borodach, 70);
				Say(Babushka, 3);
				Say(Borodach, 71);
			}

			else if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {

				SetActiveItem(Borodach, 3);
				PlayAnim(Borodach, "odevaet_furajku");

				Say(Borodach, 218);
				Say(Babushka, 15);
				Say(Borodach, 219);
				Say(Babushka, 17);
				Say(Borodach, 220);
			
				PlayAnim(Borodach, "snimaet_furagku");
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {
				AbortActionPhrase(197);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {

				if( babushkaState == BabushkaState.Sad ) {
					
					Say(Babushka, 1);				
					Say(Borodach, 98);				
					Say(Babushka, 5);
				}

				else {
					Say(Borodach, 124);
					SetActiveItem(Borodach, 8);
					
					PlayAnim(Borodach, "otdaet_predmet", true);
					Wait(1);
					
					PlayAnim(Babushka, "otdaet_predmet");
					Say(Babushka, 9);

					SetActiveItem(Babushka, 1);
					PlayAnim(Babushka, "otdaet_predmet", true);
					Wait(0.6f);

					SetActiveItem(Borodach, 7);
					PlayAnim(Borodach, "beret_predmet");
					
					Say(Borodach, 125);
					Say(Babushka, 10);
					
					AddItem("semechki_item");
					RemoveItem("money_item");
					
					SetFlag("babushkaState", (int)BabushkaState.Happy);
				}
			}
			
			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {
				AbortActionPhrase(187);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "journal_item" ) {
				
				AbortActionPhrase(181);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {
				AbortActionPhrase(133);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "mobile_item" ) {
				AbortActionPhrase(145);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "arbuz_item" ) {
				AbortActionPhrase(155);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "birds_item" ) {

				Say(Borodach, 175);
				SetActiveItem(Borodach, 10);
				
				PlayAnim(Borodach, "otdaet_predmet", true);
				Wait(0.4f);
				
				PlayAnim(Babushka, "otdaet_predmet");
				Say(Babushka, 13);
				Say(Borodach, 176);
				Say(Babushka, 14);
				
				AddItem("journal_item");
				RemoveItem("birds_item");
				SetFlag("birdsState", (int)BirdsState.Otdali);

				SetActiveItem(Babushka, 0);
				PlayAnim(Babushka, "otdaet_jurnal", true);

				Wait(0.5f);

				SetActiveItem(Borodach, 4);
				PlayAnim(Borodach, "beret_predmet");
				
				Wait(0.5f);

				Say(Borodach, 177);
			}

			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}
		
		else {
			
			if( birdsState == BirdsState.Otdali ) {
				AbortActionPhrase(178);
				return;
			}
			
			TakeControl();
			
			if( birdsState == BirdsState.LegatMertvie || birdsState == BirdsState.Zabrali ) {

				Say(Borodach, 165);
				Say(Babushka, 11);

				Say(Babushka, 12);
			}

			else {

				Say(Borodach, 44);
				Say(Babushka, 0);
				Say(Borodach, 45);
			}

			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Moves Borodach from Dvor to Rovd. Items get a reply (159 for arbuz_item, 240 otherwise), and
	/// arbuzState ArbuzHere also gives 159, so Borodach does not leave while it holds.
	/// </summary>
	void AZ_Exitrovd()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			if( gameplayManager.SelectedGameItem.name == "arbuz_item" ) {
				AbortActionPhrase(159);
			}
			else {
				AbortActionPhrase(240);
			}
			return;
		}

		if( arbuzState == ArbuzState.ArbuzHere ) {
			AbortActionPhrase(159);
			return;
		}

		// The first return after the intro assigns FirstReturn directly and applies the same
		// PalychRovd pose that Findobjects restores on load.
		if( rovdState == RovdState.InitialState ) {
			rovdState = RovdState.FirstReturn;
			Animator animator = PalychRovd.GetComponent<Animator>();
			animator.SetBool("sleep", false);
			GameObject sleep_ph = GameObject.Find("PlaceHolders/palych_wakeup_ph");
			PalychRovd.transform.position = sleep_ph.transform.position;
			PalychRovd.transform.rotation = sleep_ph.transform.rotation;
			ILevelGameItemInterface lig = GameObject.Find("palych_shadow_li").GetComponent<LevelMeshItem>();
			lig.Show(0f);
		}

		GameObject dvor_entry_ph = GameObject.Find("PlaceHolders/dvor_entry_ph");
		MoveTo( BorodachWalking, dvor_entry_ph.transform, false );

		SaveGame();

		TakeControl();

		// When the queue reaches it, CheckPalychRoniaetArbyz chooses between teleporting and
		// running ArbuzDown instead.
		Call("CheckPalychRoniaetArbyz");

		Exec();
	}
	
	/// <summary>
	/// With DergitPalych the trip is replaced by ArbuzDown after 0.3 s; otherwise the VM is reset
	/// and only TeleportLevelRovd is queued, bracketed by control.
	/// </summary>
	void CheckPalychRoniaetArbyz()
	{
		if( arbuzState == ArbuzState.DergitPalych ) {

			CancelInvoke("ArbuzDownRepeater");
			
			ResetVM();
			TakeControl();
			
			Call("ArbuzDown", 0.3f);
			
			Exec();
		}

		else {
			ResetVM();
			TakeControl();
			Call("TeleportLevelRovd");
			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Items get 240. With taxistState Spit, Borodach takes rope_item and lija_item (sound with a
	/// 0.4 s delay, lija_verevka_taxi_li hidden with 1.5 s) and the zone closes; any other state
	/// gets a five-line exchange with Taxist.
	/// </summary>
	void AZ_Taxiverevka()
	{
		if( gameplayManager.SelectedGameItem != null ) {
			AbortActionPhrase(240);
			return;
		}

		GameObject taxi_lija_ph = GameObject.Find("PlaceHolders/taxi_lija_ph");
		MoveTo( BorodachWalking, taxi_lija_ph.transform );
		SaveGame();
		
		TakeControl();

		if( taxistState == TaxistState.Spit ) {
			
			ActiveZone taxi_verevka_az = GameObject.Find("taxi_verevka_az").GetComponent<ActiveZone>();
			Call("OtviazyetLijy", 0.4f);
			Call("HideTaxiLija", 1.5f);
			DisableAZ(taxi_verevka_az);

			PlayAnim(Borodach, "take_verevka");

			AddItem("rope_item");
			AddItem("lija_item");

			RotateTo(BorodachWalking);

			Say(Borodach, 186);
		}
		
		else {
			Say(Borodach, 41);
			Say(Taxist, 3);
			Say(Borodach, 42);
			Say(Taxist, 4);
			Say(Borodach, 43);
		}
		
		ReturnControl();
		
		Exec();
	}

	void HideTaxiLija()
	{
		ILevelGameItemInterface lig = GameObject.Find("lija_verevka_taxi_li").GetComponent<LevelMeshItem>();
		lig.Hide(0.2f);
	}

	/// <summary>
	/// Like MoetTriapky, these play an AnimationEvents clip as a temporary source at the camera
	/// position, so the character voice sources and their mute flags are not involved.
	/// </summary>
	void OtviazyetLijy()
	{
		AudioSource.PlayClipAtPoint(Borodach.GetComponent<AnimationEvents>().Sounds[8], Camera.main.transform.position);	
	}

	void PriviazivaetVerevky()
	{
		AudioSource.PlayClipAtPoint(Borodach.GetComponent<AnimationEvents>().Sounds[9], Camera.main.transform.position);	
	}

	/// <summary>
	/// With an item, the walk to moet_taxi_ph, save and TakeControl come first.
	/// tryapka_griaznaia_item on Dirty only cycles the dirt sprites, tryapka_item on Dirty removes
	/// the dirt and queues Clean, tryapka_item on InitialCar before KnowAboutDirt sends Borodach to
	/// Taxist, and rope_item queues RopeTied whatever carState is.
	/// </summary>
	void AZ_Taxicar()
	{
		GameObject popup_place_holder = GameObject.Find("PlaceHolders/moet_taxi_ph");
		GameObject taxi_farkop_wakeup_ph = GameObject.Find("PlaceHolders/taxi_farkop_ph"); 

		if( gameplayManager.SelectedGameItem != null ) {
			MoveTo( BorodachWalking, popup_place_holder.transform );
			SaveGame();
			
			TakeControl();

			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" && carState == CarState.Dirty ) {

				Call("ToggleCarDirt", 2);
				SetActiveItem(Borodach, 1);
				PlayAnim(Borodach, "viteraet_mashinu");
				RotateTo(BorodachWalking);
				
				Say(Borodach, 88);
			}

			else if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" && carState == CarState.Clean ) {
				AbortActionPhrase(93);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "tryapka_item" && carState == CarState.Dirty ) {
	
				Call("HideCarDirt", 2);
				SetActiveItem(Borodach, 0);
				PlayAnim(Borodach, "viteraet_mashinu");
				RemoveItem("tryapka_item");
				AddItem("tryapka_griaznaia_item");
				RotateTo(BorodachWalking);
				
				Say(Borodach, 92);

				SetFlag("carState", (int)CarState.Clean);
			}

			else if( gameplayManager.SelectedGameItem.name == "tryapka_item" && carState == CarState.InitialCar && taxistState != TaxistState.KnowAboutDirt ) {
				GameObject taxist_popupcar_ph = GameObject.Find("PlaceHolders/taxist_ph");
				
				ResetVM();
				MoveTo( BorodachWalking, taxist_popupcar_ph.transform );
				SaveGame();
				
				TakeControl();
				
				Say(Borodach, 65);				
				Say(Taxist, 5);				
				Say(Borodach, 36);
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {

				GameObject camera_placeholder = GameObject.Find("PlaceHolders/camera_palych_rovd_focus_ph"); 

				ResetVM();
				MoveTo( BorodachWalking, taxi_farkop_wakeup_ph.transform );
				SaveGame();

				TakeControl();

				Call("ShowCarTiedRope", 2.4f);
				Call("PriviazivaetVerevky", 1.3f);
				RemoveItem("rope_item");
				PlayAnim(Borodach, "priviazuet_verevky");

				MoveCameraTo(camera_placeholder.transform.position, false, true, 32, 5);

				Wait(0.5f);
				
				Say(PalychDvor, 15);

				LookAt(BorodachWalking, Babushka.transform);

				MoveCameraTo(taxi_farkop_wakeup_ph.transform.position, false, true, 32, 5);
				Wait(0.5f);				

				Say(Borodach, 202);

				Call("SetCameraUpdate");

				SetFlag("carState", (int)CarState.RopeTied);
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {
				AbortActionPhrase(135);
				return;
			}

			else {
				AbortActionPhrase(240);
				return;
			}

			ReturnControl();
			Exec();
		}
		
		else {
			MoveTo( BorodachWalking, "PlaceHolders/smotrit_na_taxi_ph" );
			SaveGame();
			
			TakeControl();
			if( carState == CarState.Dirty ) {

				Say(Borodach, 86);
			}

			else if( carState == CarState.RopeTied ) {
				AbortActionPhrase(203);
				return;
			}
			
			else {
				Say(Borodach, 40);
			}
			
			ReturnControl(); 
			
			Exec();
		}
	}

	/// <summary>
	/// Shows verevka_connection_li over one second and inside_kpz_rope_li at once.
	/// </summary>
	void ShowCarTiedRope()
	{
		ILevelGameItemInterface lig = GameObject.Find("verevka_connection_li").GetComponent<LevelSpriteItem>();
		lig.Show(1f);

		lig = GameObject.Find("inside_kpz_rope_li").GetComponent<LevelSpriteItem>();
		lig.Show(0);
	}

	/// <summary>
	/// The three helpers below move musorka_parent_offset to one of three placeholders; AZ_Musorka
	/// moves it to the search placeholder and back home around its search animation.
	/// </summary>
	void TeleportMusorkaSearch()
	{
		GameObject Musorka = GameObject.Find("musorka_parent_offset");
		GameObject search_placeholder = GameObject.Find("PlaceHolders/musorka_parent_search_ph");
		Musorka.transform.position = search_placeholder.transform.position;
	}

	void TeleportMusorkaHome()
	{
		GameObject Musorka = GameObject.Find("musorka_parent_offset");
		GameObject home_placeholder = GameObject.Find("PlaceHolders/musorka_parent_home_ph");
		Musorka.transform.position = home_placeholder.transform.position;
	}

	void TeleportMusorkaProdavschica()
	{
		GameObject Musorka = GameObject.Find("musorka_parent_offset");
		GameObject prodav_placeholder = GameObject.Find("PlaceHolders/musorka_parent_prodavschica_ph");
		Musorka.transform.position = prodav_placeholder.transform.position;
	}

	void AZ_Musorka()
	{
		GameObject musorka_place = GameObject.Find("PlaceHolders/musorka_ph");

		if( gameplayManager.SelectedGameItem != null ) {
			if( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) {
				AbortActionPhrase(67);
			}
			else {
				AbortActionPhrase(240);
			}
			return;
		}

		else {
			MoveTo( BorodachWalking, musorka_place.transform );
			SaveGame();
			
			TakeControl();

			if( musorkaState == MusorkaState.MusorkaInitial ) {
				
				Call("TeleportMusorkaSearch");

				Say(Borodach, 112);
				SetActiveItem(Borodach, 5);
				
				PlayAnim(Borodach, "koposhitsya_v_urne");
				AddItem("spraypaint_item");
				
				RotateTo(BorodachWalking);
				Say(Borodach, 113);
				
				SetFlag("musorkaState", (int)MusorkaState.Empty);

				Call("TeleportMusorkaHome");
			}
			
			else if( musorkaState == MusorkaState.Empty ) {
	
				GameObject musorka_ph = GameObject.Find("PlaceHolders/musorka_ydar_ph");

				ResetVM();

				MoveTo( BorodachWalking, musorka_ph.transform );
				SaveGame();

				TakeControl();
				
				// FlippedMusorka runs with a 1 s delay and moves MusorkaNavBlock_go to
				// musorka_navblock_ph.
				Call("FlippedMusorka", 1);
				PlayAnim(Borodach, "oprakidivaet_urnu");
				SetFlag("musorkaState", (int)MusorkaState.FlippedToSide);
				
				RotateTo(BorodachWalking);
				
				Say(Borodach, 119);
			}
			
			else if( musorkaState == MusorkaState.FlippedToSide ) {
				Say(Borodach, 120);
			}
		}

		ReturnControl();
		Exec();
	}

	void FlippedMusorka()
	{
		GameObject musorka_navblock_ph = GameObject.Find("musorka_navblock_ph");
		GameObject MusorkaNavBlock_go = GameObject.Find("MusorkaNavBlock_go");

		MusorkaNavBlock_go.transform.position = musorka_navblock_ph.transform.position;

	}

	void PlayTitlesRooll()
	{
		Animator titlesAnimator = GameObject.Find("Titles_go").GetComponent<Animator>();
		titlesAnimator.SetBool("play_titles_roll", true);
	}

	/// <summary>
	/// Logs the end event and loads ComicsScene, leaving this scene.
	/// </summary>
	void ShowFinalComics()
	{
		gameAnalytics.LogEvent("Adventure", "EndPart1");
		SceneManager.LoadScene("ComicsScene");
	}

	/// <summary>
	/// With an item, walk to taxist_ph, save and TakeControl come first; journal_item closes the
	/// window and queues Spit, furajka_item opens and closes it around a short exchange. Without an
	/// item the checks run in a fixed order, so earlier matches win: Dirty with FirstDialog or
	/// SecondSate, ZnakGotov, VotknyliFyrajky, RopeTied with InitialStopSign, Dirty with
	/// KnowAboutDirt, the two Clean cases, Spit, then FirstDialog.
	/// </summary>
	void AZ_Taxist()
	{
		GameObject taxist_place = GameObject.Find("PlaceHolders/taxist_ph");

		if( gameplayManager.SelectedGameItem != null ) {
			MoveTo( BorodachWalking, taxist_place.transform );
			SaveGame();
			
			TakeControl();
			if( carState == CarState.InitialCar && taxistState != TaxistState.KnowAboutDirt
				&& ( gameplayManager.SelectedGameItem.name == "tryapka_griaznaia_item" || gameplayManager.SelectedGameItem.name == "tryapka_item" ) ) {
					
				Say(Borodach, 65);				
				Say(Taxist, 5);				
				Say(Borodach, 36);
			}

			else if( gameplayManager.SelectedGameItem.name == "journal_item" ) {

				SetActiveItem(Borodach, 4);
				PlayAnim(Borodach, "otdaet_predmet", true);
				Wait(0.4f);
				
				PlayAnim(Taxist, "otdaet_predmet");
				Say(Taxist, 10);
				
				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state");

				Wait(0.4f);

				RotateTo(BorodachWalking);
				Say(Borodach, 185);

				SetFlag("taxistState", (int)TaxistState.Spit);
				RemoveItem("journal_item");
			}

			else if( gameplayManager.SelectedGameItem.name == "furajka_item" ) {
				SetActiveItem(Borodach, 3);
				PlayAnim(Borodach, "odevaet_furajku");

				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state", false);

				Wait(0.4f);

				Say(Borodach, 216);
				Say(Taxist, 14);

				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state");
			
				Wait(0.4f);

				PlayAnim(Borodach, "snimaet_furagku");

				Say(Borodach, 217);
			}

			else if( gameplayManager.SelectedGameItem.name == "money_item" ) {
				Say(Borodach, 109);				
				Say(Taxist, 9);				
				Say(Borodach, 110);
			}

			else if( gameplayManager.SelectedGameItem.name == "rope_item" ) {
				AbortActionPhrase(198);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "lija_item" ) {
				AbortActionPhrase(190);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "semechki_item" ) {
				AbortActionPhrase(134);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "mobile_item" ) {
				AbortActionPhrase(146);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "arbuz_item" ) {
				AbortActionPhrase(156);
				return;
			}

			else if( gameplayManager.SelectedGameItem.name == "birds_item" ) {
				AbortActionPhrase(169);
				return;
			}

			else
			{
				AbortActionPhrase(240);
				return;
			}
			
			ReturnControl();
			Exec();
		}
		
		else {

			MoveTo( BorodachWalking, taxist_place.transform );
			SaveGame();
			
			TakeControl();
			
			if( carState == CarState.Dirty && ( taxistState == TaxistState.FirstDialog || 
			   taxistState == TaxistState.SecondSate ) ) {
					
				Say(Borodach, 89);				
				Say(Taxist, 6);
				
				// Both values are read now, while the queue is built: at SecondSate (2) the queue
				// writes 2 into prevTaxistState and then 3 (KnowAboutDirt) into taxistState.
				SetFlag("prevTaxistState", (int)taxistState);
				SetFlag("taxistState", (int)TaxistState.KnowAboutDirt);
			}
			
			else if( stopSignState == StopSignState.ZnakGotov ) {
				
				// Closing sequence: the window opens for the final exchange and closes, the engine
				// and departure sounds follow, and ShowFinalComics is called with a 0.4 s delay
				// argument. No ReturnControl is queued; ShowFinalComics loads another scene.
				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state", false);
				
				Wait(0.4f);
				
				Say(Borodach, 230);				
				Say(Taxist, 16);
				Say(Borodach, 231);

				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state");

				Wait(1);

				Call("ZavoditTaxi");

				Wait(1.2f);

				Call("YezgaetTaxi");

				Wait(2);

				Call("ShowFinalComics", 0.4f);
				
				Exec();
				return;
			}

			else if( stopSignState == StopSignState.VotknyliFyrajky ) {
				
				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state", false);
				
				Wait(0.4f);
				
				Say(Borodach, 227);				
				Say(Taxist, 15);

				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state");
				
				Wait(0.4f);
			}

			else if( carState == CarState.RopeTied && stopSignState == StopSignState.InitialStopSign ) {
				
				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state", false);
				
				Wait(0.4f);
				
				Say(Taxist, 11);				
				Say(Borodach, 204);				
				Say(Taxist, 12);
				Say(Borodach, 205);
				Say(Taxist, 13);

				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state");

				RotateTo(BorodachWalking, Quaternion.Euler(new Vector3(0,180,0)));
				Say(Borodach, 206);
				
				Wait(0.4f);
			}
			
			else if( carState == CarState.Dirty && taxistState == TaxistState.KnowAboutDirt ) {
				
				AbortActionPhrase(90);

				return;
			}
			
			else if( carState == CarState.Clean && ( taxistState == TaxistState.FirstDialog || 
				   taxistState == TaxistState.SecondSate ) ) {

				// Clean before KnowAboutDirt: carState goes back to InitialCar without payment, so
				// AZ_Luja can make the car Dirty again.
				Say(Borodach, 94);				
				Say(Taxist, 7);

				SetFlag("carState", (int)CarState.InitialCar);
			}
			
			else if( carState == CarState.Clean && taxistState == TaxistState.KnowAboutDirt ) {
				
				// Payment: tryapka_griaznaia_item and money change hands, both tryapka item names
				// are removed, money_item is added, taxistState goes back to the value stored in
				// prevTaxistState and carState becomes CleanPaid.
				Say(Borodach, 95);				
				Say(Taxist, 8);
				
				SetActiveItem(Borodach, 1); // Tryapka griaznaia 
				PlayAnim(Borodach, "otdaet_predmet", true);

				Wait(0.4f);

				PlayAnim(Taxist, "otdaet_predmet");
				Wait(0.3f);

				SetActiveItem(Borodach, 8); // Money 
				PlayAnim(Taxist, "otdaet_predmet", true);
				Wait(0.5f);

				PlayAnim(Borodach, "beret_predmet");
				Wait(0.3f);

				RotateTo(BorodachWalking, Quaternion.Euler(new Vector3(0,180,0)));
				Say(Borodach, 96);
				
				RemoveItem("tryapka_griaznaia_item");
				RemoveItem("tryapka_item");
				AddItem("money_item");
				
				SetFlag("taxistState", (int)prevTaxistState);				
				SetFlag("carState", (int)CarState.CleanPaid);
			}
			
			else if( taxistState == TaxistState.Spit ) {
				
				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state", false);
				
				Wait(0.4f);
				
				Say(Taxist, 11);

				Say(CarWindowChar, 0, true, false, false);
				SetAnimState(CarWindowChar, "closed_state");
				
				Wait(0.4f);
			}

			else if( taxistState == TaxistState.FirstDialog ) {
				
				Say(Borodach, 35);				
				Say(Taxist, 0);
				Say(Borodach, 66);
				Say(Taxist, 1);
				Say(Borodach, 37);
				Say(Taxist, 2);
				Say(Borodach, 38);
				
				// Assigned directly, not through SetFlag, so the change is in place as soon as the
				// handler runs.
				taxistState = TaxistState.SecondSate;
			}
			
			else {
				AbortActionPhrase(39);
				return;
			}

			ReturnControl();
			Exec();
		}
	}

	/// <summary>
	/// Puts Borodach at dvor_entry_ph with the Dvor scale and rotation; Warp moves the agent
	/// without pathing. Plays the door sound, logs the move, swaps the enabled audio group to Dvor
	/// and sets currentLevel, which PlayAudio and OnDeserialize read later.
	/// </summary>
	void TeleportLevelDvor()
	{
		GameObject dvor_entry_ph = GameObject.Find("PlaceHolders/dvor_entry_ph");
		gameplayManager.Borodach.transform.localScale = new Vector3(3.870903f, 3.870903f, 3.870903f);
		BorodachWalking.agent.Warp(dvor_entry_ph.transform.position);
		gameplayManager.Borodach.transform.rotation = dvor_entry_ph.transform.rotation;
		
		AudioSource source = GameObject.Find("DoorAudio_go").GetComponent<AudioSource>();
		source.Play();

		gameAnalytics.LogEvent("Adventure", "TeleportToDvor");


		foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}

		foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = true;
		}

		gameplayManager.currentLevel = Levels.LevelDvor;
	}

	/// <summary>
	/// Mirror of TeleportLevelDvor for Rovd, with its own scale and placeholder.
	/// </summary>
	void TeleportLevelRovd()
	{
		GameObject rovd_entry_ph = GameObject.Find("PlaceHolders/rovd_entry_ph");
		gameplayManager.Borodach.transform.localScale = new Vector3(7.159269f, 7.159269f, 7.159269f);
		BorodachWalking.agent.Warp(rovd_entry_ph.transform.position);
		gameplayManager.Borodach.transform.rotation = rovd_entry_ph.transform.rotation;
		AudioSource source = GameObject.Find("DoorAudio_go").GetComponent<AudioSource>();
		source.Play();

		gameAnalytics.LogEvent("Adventure", "TeleportToRovd");



		foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = true;
		}

		foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}
		
		gameplayManager.currentLevel = Levels.LevelRovd;
	}

	/// <summary>
	/// Disables every AudioSource in both groups; since Update skips disabled sources, music is not
	/// restarted while paused.
	/// </summary>
	public void PauseAudio()
	{
		foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}
		
		foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}
	}

	/// <summary>
	/// Disables both groups, then enables only the one for currentLevel; with any other level value
	/// both stay silent.
	/// </summary>
	public void PlayAudio()
	{
		foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}
		
		foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
			audiosource.enabled = false;
		}

		if( gameplayManager.currentLevel == Levels.LevelDvor ) {
			foreach( AudioSource audiosource in DvorSceneAudio.GetComponentsInChildren<AudioSource>() ) {
				audiosource.enabled = true;
			}
		}

		else if( gameplayManager.currentLevel == Levels.LevelRovd ) {
			foreach( AudioSource audiosource in RovdSceneAudio.GetComponentsInChildren<AudioSource>() ) {
				audiosource.enabled = true;
			}
		}
	}
}
