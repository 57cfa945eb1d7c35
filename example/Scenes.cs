// The host's part of the player: the game's three scenes, built in code, holding only the objects
// that the game's scripts look up by name or are handed. The art is placeholder: each character's
// subtitle lines are "<name> <n>" and its voices silent clips of a fixed length.
using System;
using System.Linq;
using SylaVio;
using SylaVio.Beardy.Adventure;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Each scene name is tied to a builder that makes its objects and wires their fields and button
/// listeners by hand.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Game is also handed to the menu as the scene its controller loads.
	/// </summary>
	public const string Menu = "SharedMenu", Game = "Game", Comics = "ComicsScene";
	/// <summary>
	/// Each voice clip lasts this many seconds, and ATalk waits while the voice source plays, so
	/// one spoken line holds the queue about this long.
	/// </summary>
	public const float VoiceLength = 1.5f;
	public const string BundleId = "org.example.adventure";

	public static void Register(string sharedItemsURL)
	{
		// A null URL becomes an empty string. The lambda captures it, so each build of the menu
		// gets the same value.
		Engine.RegisterScene(Menu, () => BuildMenu(sharedItemsURL ?? ""));
		Engine.RegisterScene(Game, BuildGame);
		Engine.RegisterScene(Comics, BuildComics);
	}

	static GameObject Child(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject(name);
		// Parenting happens before the position is set, so x, y and z are world coordinates, not
		// offsets from the parent.
		if (parent != null) go.transform.SetParent(parent.transform);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static Button MakeButton(string name, GameObject parent)
	{
		var go = Child(name, parent);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	static AudioClip Clip(string name, float seconds)
	{
		// One channel at 44100 samples a second, not streamed. For example, 1.5 seconds gives
		// 66150 samples.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>
	/// Builds the menu scene. A common prefab holds config, a hidden exit canvas and analytics
	/// handlers on one child. The main menu and continue panel carry the buttons the player clicks.
	/// A share panel gets a presenter wired to the items table, the no-internet panel, the URL and
	/// the bundle id.
	/// </summary>
	static void BuildMenu(string sharedItemsURL)
	{
		var common = Engine.Prefab("common");
		var commonScript = common.AddComponent<Common>();
		commonScript.configGO = Child("config", common);
		commonScript.configGO.AddComponent<Config>();
		commonScript.exitGO = Child("exitCanvas", common);
		// The exit canvas starts inactive, so it is out of Show's lists until something activates
		// it.
		commonScript.exitGO.SetActive(false);
		var analytics = Child("analytics", common);
		commonScript.googleAnalyticHandler = analytics.AddComponent<GAGameAnalyticHandler>();
		commonScript.googleAnalyticHandler.componentAnalitycs = analytics.AddComponent<GoogleAnalyticsV4>();
		commonScript.unityAnalyticHandler = analytics.AddComponent<UnityGameAnalyticHandler>();
		commonScript.appMetricaHandler = analytics.AddComponent<AppMetricaHandler>();

		var mainMenu = Engine.Prefab("mainMenu");
		MakeButton("gamePlayButton", mainMenu);
		var continuePanel = Engine.Prefab("continuePanel");
		foreach (var name in new[] { "continueButton", "newGameButton", "cancelButton" }) MakeButton(name, continuePanel);

		var menu = new GameObject("MenuCanvas").AddComponent<ShareMenuController>();
		menu.commonGO = common;
		menu.mainGO = mainMenu;
		menu.continueGO = continuePanel;
		menu.loadingGO = Engine.Prefab("loading");
		menu.gameSceneName = Game;

		// The item template is a clickable image with two Text children, title and subtitle,
		// handed to the table as its itemPrefab.
		var item = Engine.Prefab("sharedItem");
		item.AddComponent<Image>();
		item.AddComponent<Button>();
		Child("title", item).AddComponent<Text>();
		Child("subtitle", item).AddComponent<Text>();
		var table = Engine.Prefab("itemsTable");
		table.AddComponent<ShareMenuItemsTable>().itemPrefab = item;

		var sharePanel = new GameObject("sharePanel");
		sharePanel.AddComponent<GeneralSharing>();
		MakeButton("shareButton", sharePanel);
		Child("container", sharePanel);
		var presenter = sharePanel.AddComponent<MenuItemsPresenter>();
		presenter.sharedItemsURL = sharedItemsURL;
		presenter.TableItemsGO = table;
		presenter.noInternetGO = Engine.Prefab("noInternetPanel");
		// This label becomes one of the on-screen texts while the no-internet panel is active.
		Child("noInternetLabel", presenter.noInternetGO).AddComponent<Text>().text = "No internet connection";
		presenter.bundleId = BundleId;
	}

	/// <summary>
	/// A character at height zero on the root. Walkers also get a NavMeshAgent and Walking, which
	/// AMoveTo, ARotateTo and ALookAt need. Each character gets 260 copies of one silent voice
	/// clip, 260 subtitles and five hidden mesh items as children.
	/// </summary>
	static Character MakeCharacter(string name, string speaker, float x, float z, bool walks)
	{
		var go = Child(name, null, x, 0f, z);
		go.AddComponent<AudioSource>();
		go.AddComponent<Animator>();
		if (walks)
		{
			go.AddComponent<NavMeshAgent>();
			go.AddComponent<Walking>();
		}
		var character = go.AddComponent<Character>();
		var voice = Clip("voice", VoiceLength);
		character.Voices = Enumerable.Repeat(voice, 260).ToArray();
		// Phrase n reads as the speaker and the number: speaker "Palych", phrase 3 gives "Palych
		// 3". Ids from 0 to 259 have both a clip and a subtitle.
		character.Subtitles = Enumerable.Range(0, 260).Select(n => speaker + " " + n).ToArray();
		character.Items = Enumerable.Range(0, 5).Select(i =>
		{
			var itemGO = Child(name + "_item" + i, go);
			itemGO.AddComponent<MeshRenderer>();
			var levelItem = itemGO.AddComponent<LevelMeshItem>();
			levelItem.visibility = false;
			return levelItem;
		}).ToArray();
		return character;
	}

	/// <summary>
	/// A tappable zone with a 2 by 2 square collider.
	/// </summary>
	static ActiveZone MakeZone(GameObject parent, string name, string handler, int slot, bool enabled = true)
	{
		var go = Child(name, parent);
		// The slot sets the local x as -5 + slot × 2.5, so slots 0 to 4 fall at -5, -2.5, 0, 2.5
		// and 5, all at z 10 from the parent.
		go.transform.localPosition = new Vector3(-5f + slot * 2.5f, 0f, 10f);
		var collider = go.AddComponent<PolygonCollider2D>();
		collider.points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
		var zone = go.AddComponent<ActiveZone>();
		zone.HandlerName = handler;
		// Sets the zone flag and the collider to the same value. A disabled collider cannot be
		// found by the tap test.
		zone.IsEnabled = collider.enabled = enabled;
		return zone;
	}

	/// <summary>
	/// Builds the level: the manager with its handlers, the camera rig, the hero and other
	/// characters, audio objects, placeholders, zones, level items, the HUD and the start-up
	/// object.
	/// </summary>
	static void BuildGame()
	{
		var manager = new GameObject("GameplayManager");
		var gameplayManager = manager.AddComponent<GameplayManager>();
		manager.AddComponent<GameplayHandlers>().DvorMusics = new[] { Clip("dvor music 1", 40f), Clip("dvor music 2", 40f) };

		gameplayManager.Cameras = Child("Cameras", null, 18.7f, 0f, -54.3f);
		// The camera sits 100 above the rig and 10 behind it on z. Its MainCamera tag is what lets
		// Camera.main find it for taps.
		var camera = Child("Main Camera", gameplayManager.Cameras, 18.7f, 100f, -64.3f);
		camera.AddComponent<Camera>();
		camera.tag = "MainCamera";

		var hero = MakeCharacter("Borodach_prefab", "Borodach", 20f, -52f, true);
		hero.PlaySpecialIdles = true;
		hero.SpecialIdlesNum = 2;
		gameplayManager.Borodach = hero.gameObject;
		var events = hero.gameObject.AddComponent<AnimationEvents>();
		// 21 one-second sound clips, played through the hero's own AudioSource.
		events.Sounds = Enumerable.Range(0, 21).Select(i => Clip("sound " + i, 1f)).ToArray();
		events.mainAudioSource = hero.GetComponent<AudioSource>();
		hero.gameObject.AddComponent<BorodachCollisionTriggers>();

		MakeCharacter("vaxitov_char", "Vaxitov", 24f, -50f, true);
		MakeCharacter("palych_dvor_char", "Palych", 70f, -10f, true);
		MakeCharacter("palych_rovd_char", "Palych", 30f, -48f, false);
		MakeCharacter("taxist_char", "Taxist", 80f, -20f, false);
		MakeCharacter("babushka_char", "Babushka", 75f, -30f, false);
		MakeCharacter("prodavschica_char", "Prodavschica", 85f, -25f, true);
		MakeCharacter("irishka_char", "Irishka", 90f, -25f, false);
		MakeCharacter("ArbuzikParent_char", "Arbuzik", 95f, -25f, false);
		// Shares the Taxist speaker name, so its subtitles match taxist_char's.
		MakeCharacter("car_window_char", "Taxist", 80f, -21f, false);

		foreach (var name in new[] { "RovdSceneAudio", "DvorSceneAudio" })
		{
			var audio = Child(name, null);
			audio.AddComponent<AudioSource>();
			audio.AddComponent<AudioSource>();
		}
		Child("DoorAudio_go", null).AddComponent<AudioSource>();
		Child("BirdsAudio_go", null).AddComponent<AudioSource>();
		foreach (var name in new[] { "LandingSpotController_arbyzi", "LandingSpotController_palych", "LandingSpotController_home" })
		{
			Child(name, null).AddComponent<LandingSpotController>();
		}
		Child("bubbles_particle", null).AddComponent<ParticleSystem>();

		var placeHolders = Child("PlaceHolders", null);
		// Each placeholder has a world x and z and a turn about the vertical axis. AMoveTo with
		// rotation turns the walker to the placeholder's rotation on arrival.
		var spots = new (string name, float x, float z, float turn)[]
		{
			("vaxitov_ph", 22f, -51f, 60f), ("shkaf_fyrajka_ph", 17f, -50f, 0f), ("fyrajka_ph", 16f, -50f, 0f),
			("triapka_ph", 21f, -56f, 180f), ("sledi_ph", 19f, -57f, 180f), ("rozisk_ph", 14f, -53f, 270f),
			("dver_obama_ph", 26f, -55f, 90f), ("rovd_entry_ph", 12f, -55f, 270f), ("dvor_entry_ph", 60f, -20f, 90f),
			("palych_dvor_daleko_ph", 64f, -17f, 45f), ("camera_palych_rovd_focus_ph", 63f, -18f, 0f),
		};
		foreach (var spot in spots)
		{
			Child(spot.name, placeHolders, spot.x, 0f, spot.z).transform.rotation = Quaternion.Euler(0f, spot.turn, 0f);
		}

		// Child places the object at world zero. Resetting the local position then puts it on the
		// camera, so the zones follow the rig.
		var zones = Child("ActiveZones", camera);
		zones.transform.localPosition = Vector3.zero;
		var zonesParent = zones.AddComponent<ActiveZonesParent>();
		// Both key and value lists start empty.
		zonesParent.ActiveZone_Keys = new System.Collections.Generic.List<string>();
		zonesParent.ActiveZone_Values = new System.Collections.Generic.List<bool>();
		MakeZone(zones, "shkaf_az", "AZ_Shkaf", 0);
		MakeZone(zones, "triapka_az", "AZ_PickupTriapka", 1);
		// Starts disabled, like golubi_az: no tap reaches it until a script enables it.
		MakeZone(zones, "sledi_az", "AZ_Sledi", 2, false);
		MakeZone(zones, "doorexit_az", "AZ_Doorexit", 3);
		MakeZone(zones, "golubi_az", "AZ_Golubi", 4, false);

		var items = Child("LevelItems", null);
		var itemsParent = items.AddComponent<LevelItemsParent>();
		itemsParent.LevelItems_Keys = new System.Collections.Generic.List<string>();
		itemsParent.LevelItems_Values = new System.Collections.Generic.List<bool>();
		var rag = Child("tryapka_li", items);
		rag.AddComponent<MeshRenderer>();
		rag.AddComponent<LevelMeshItem>();
		var traces = Child("sledi_na_poly_li", items);
		traces.AddComponent<SpriteRenderer>();
		traces.AddComponent<LevelSpriteItem>();

		// The skip button on the HUD needs this manager for SkipPhrase.
		BuildHud(gameplayManager);

		var loader = Child("Loader", null);
		Child("GameInitial", null).AddComponent<GameInitial>().loader = loader;
	}

	/// <summary>
	/// Builds the HUD. The interface holds the inventory and pause buttons, then come the subtitle
	/// label, the skip button and a pause panel with resume and exit. Clicks are routed to
	/// GameMenuController, and skip to the manager. The inventory panel holds four item buttons and
	/// a close button, and starts inactive.
	/// </summary>
	static void BuildHud(GameplayManager gameplayManager)
	{
		var hud = new GameObject("HUD");
		var menu = hud.AddComponent<GameMenuController>();
		var canvas = hud.AddComponent<GameCanvas>();
		canvas.gameInterfaceGO = Child("GameInterface", hud);
		canvas.inventoryButton = MakeButton("InventoryBttn_GO", canvas.gameInterfaceGO);
		canvas.inventoryButton.gameObject.AddComponent<Animation>();
		canvas.pauseButton = MakeButton("pauseButton", canvas.gameInterfaceGO);
		canvas.subtitleGO = Child("Subtitle", hud);
		canvas.subtitleLabel = Child("SubtitleLabel", canvas.subtitleGO).AddComponent<Text>();
		var skip = MakeButton("skipButton", hud);
		canvas.skipButtonGO = skip.gameObject;
		canvas.pauseGO = Child("PausePanel", hud);
		var resume = MakeButton("resumeButton", canvas.pauseGO);
		var exit = MakeButton("exitButton", canvas.pauseGO);

		canvas.inventoryButton.onClick.AddListener(menu.InventoryClickHandler);
		canvas.pauseButton.onClick.AddListener(menu.PauseClickHandler);
		resume.onClick.AddListener(menu.ResumeGameHandler);
		exit.onClick.AddListener(menu.ExitHandler);
		skip.onClick.AddListener(gameplayManager.SkipPhrase);

		var inventory = new GameObject("Inventory").AddComponent<Inventory>();
		inventory.InventoryGameObject = Child("InventoryPanel", inventory.gameObject);
		var group = Child("items", inventory.InventoryGameObject);
		foreach (var name in new[] { "tryapka_item", "tryapka_griaznaia_item", "lija_item", "furajka_item" })
		{
			MakeButton(name, group).gameObject.AddComponent<InventoryItem>();
		}
		// Closing the inventory goes through the same handler as resume.
		MakeButton("closeInventoryButton", inventory.InventoryGameObject).onClick.AddListener(menu.ResumeGameHandler);
		inventory.InventoryGameObject.SetActive(false);
	}

	static void BuildComics()
	{
		var comics = new GameObject("ComicsController").AddComponent<ComicsController>();
		// The comics scene holds one button, which calls LoadMainMenu.
		MakeButton("backButton", comics.gameObject).onClick.AddListener(comics.LoadMainMenu);
	}
}
