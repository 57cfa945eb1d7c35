/*
 * Unit tests for the game's smaller components, each built by hand on new game objects after
 * Player.Start resets the engine and loads the menu scene. Engine.Run advances time by seconds and
 * Engine.Frame by one frame, so each assert reads state after the components' timed work has moved
 * on. Clip and Make are shared helpers for short mono clips and for components parented under
 * other objects. The tests cover music phases, weighted random picks, additive scenes, singletons,
 * input handlers, menu items, fading level items with their save and restore, the inventory,
 * character events and small scene utilities.
 */
using System.Collections.Generic;
using System.Linq;
using EazyTools.SoundManager;
using SylaVio;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
	/// <summary>
	/// 44100 samples at 44100 Hz in one channel make a clip exactly one second long, which the
	/// music timings below rely on.
	/// </summary>
	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

	static T Make<T>(string name, GameObject parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		// Every GameObject already has a Transform and AddComponent can't add another, so for T =
		// Transform the existing one is returned.
		return typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
	}

	[Fact]
	public void SoundManagerPlaysMusicInPhasesAndResumesIt()
	{
		Player.Start();
		var sound = Make<BSoundManager>("sound");
		AudioClip start = Clip("start"), middle1 = Clip("middle1"), middle2 = Clip("middle2"), end = Clip("end");
		// Both middle clips have weight 1 and replay factor 1, so the order is not fixed; the
		// asserts only require each sampled clip to be one of the two.
		sound.musicAudioControl = new SampleBaseControls
		{
			startAudioClip = start, endAudioClip = end,
			middleAudioClips = new[] { new ProbabilityBaseAudioClip { probability = 1, probabilityReplay = 1, clip = middle1 }, new ProbabilityBaseAudioClip { probability = 1, probabilityReplay = 1, clip = middle2 } },
		};

		sound.PlayMusic();
		// PlayMusic sets the start clip at once, with no frame needed.
		Assert.Same(start, sound.musicAudioControl.audio.audioSource.clip);
		var played = new List<AudioClip>();
		// Half a second lands inside the one-second start clip, so each later one-second step
		// samples the middle phase mid-clip.
		Engine.Run(0.5f);
		for (int i = 0; i < 3; i++)
		{
			Engine.Run(1f);
			played.Add(sound.musicAudioControl.audio.audioSource.clip);
		}
		Assert.All(played, c => Assert.Contains(c, new[] { middle1, middle2 }));

		// Paused music stays on its clip and, played again, goes on from where it was.
		float at = sound.musicAudioControl.audio.audioSource.time;
		sound.PauseMusic();
		// Two seconds is longer than any clip, so a clip or time change while paused would show up
		// in the asserts below.
		Engine.Run(2f);
		sound.PlayMusic();
		Assert.Same(played[2], sound.musicAudioControl.audio.audioSource.clip);
		Assert.Equal(at, sound.musicAudioControl.audio.audioSource.time);

		sound.EndMusic();
		// Two seconds lets the current middle clip run out so that the end clip is reached.
		Engine.Run(2f);
		Assert.Same(end, sound.musicAudioControl.audio.audioSource.clip);
		Assert.True(sound.musicAudioControl.isEnd());

		// A sound effect stops while it plays.
		sound.AudioControls = new[] { new AudioControls { audioclip = Clip("door") } };
		sound.PlaySoundFx(0);
		// Stop is called in the same frame as the play, with no time passing between them.
		sound.Stop(0);
		Assert.False(sound.AudioControls[0].audio.playing);
	}

	[Fact]
	public void WeightedPicksKeepTheirSumAndARepeatLosesWeight()
	{
		// A fixed seed makes the sequence of picks the same on every run.
		Random.InitState(7);
		var items = Enumerable.Repeat(new ProbabilityReplayItem(1f, 0.5f), 3).ToArray();
		var replay = new ProbabilityReplay(items);
		int previous = 0;
		for (int i = 0; i < 40; i++)
		{
			float[] before = items.Select(x => x.probability).ToArray();
			int index = replay.Next();
			// previous starts at 0, so a first pick of index 0 counts as a repeat: weight 1 must
			// drop to 1 × 2/3 ≈ 0.667. A pick that differs from the one before must land at
			// exactly 0.5.
			float expected = index == previous ? before[index] * 2f / 3f : 0.5f;
			Assert.Equal(expected, items[index].probability, 4);
			// Whatever the pick, the three weights must still add up to their starting total of 3.
			Assert.Equal(3f, items.Sum(x => x.probability), 3);
			previous = index;
		}

		var controls = new SampleBaseControls
		{
			middleAudioClips = Enumerable.Range(0, 3).Select(i => new ProbabilityBaseAudioClip { probability = 1, probabilityReplay = 0.5f, clip = Clip("m" + i) }).ToArray(),
		};
		// Taking the start clip first means every later GetCurrentStateAudioClip call is expected
		// to return a middle clip; a start clip would give FindIndex -1 and fail the test.
		controls.GetStartAudioClip();
		for (int i = 0; i < 20; i++)
		{
			float[] before = controls.middleAudioClips.Select(x => x.probability).ToArray();
			AudioClip clip = controls.GetCurrentStateAudioClip();
			int index = System.Array.FindIndex(controls.middleAudioClips, x => x.clip == clip);
			float now = controls.middleAudioClips[index].probability;
			// The clip just played is less likely next than before, and than any other.
			Assert.True(now < before[index]);
			Assert.All(controls.middleAudioClips.Where((x, k) => k != index), x => Assert.True(x.probability > now));
		}
	}

	[Fact]
	public void SceneManagerKeepsAStackOfAdditiveScenes()
	{
		Player.Start();
		var scenes = new FRSceneManager();
		var flags = new List<bool>();
		// A UniRx ReactiveProperty sends its current value to a new subscriber, which is why the
		// recorded flags begin with false before any load.
		scenes.loadingProperty.Subscribe(flags.Add);

		scenes.LoadScene(Scenes.Comics);
		Assert.True(scenes.loadingProperty.Value);
		Engine.Run(0.5f);
		// Initial value, then loading set at the call, then cleared once the async load has
		// finished.
		Assert.Equal(new[] { false, true, false }, flags);
		Assert.Equal(Scenes.Comics, SceneManager.GetActiveScene().name);
		// The menu stays loaded under the comics scene, so the load is additive.
		Assert.True(SceneManager.GetSceneByName(Scenes.Menu).isLoaded);

		scenes.ReloadScene();
		Engine.Run(0.5f);
		// Exactly one controller after the reload means the old copy was unloaded before the new
		// one arrived.
		Assert.Single(Engine.Objects, g => g.name == "ComicsController");

		scenes.UnloadScene();
		scenes.UnloadScene();
		Assert.False(SceneManager.GetSceneByName(Scenes.Comics).isLoaded);
		Assert.True(SceneManager.GetSceneByName(Scenes.Menu).isLoaded);

		// The sync path too makes the scene active once it is loaded, on the next frame.
		flags.Clear();
		// No flag is sent on subscribe this time, so only the pair from this load is expected.
		scenes.LoadScene(Scenes.Comics, false, false);
		Engine.Frame();
		Assert.Equal(new[] { true, false }, flags);
		Assert.Equal(Scenes.Comics, SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// An empty subclass is enough to exercise the base singleton's lookup and creation.
	/// </summary>
	class Solo : FRSingleton<Solo> { }

	[Fact]
	public void ASingletonLostWithItsSceneIsMadeAnew()
	{
		Player.Start();
		var first = Solo.Instance;
		// A non-additive load unloads the menu scene, and with it the object that held the first
		// instance.
		SceneManager.LoadScene(Scenes.Comics);
		Engine.Frame();
		Assert.NotNull(Solo.Instance);
		Assert.NotSame(first, Solo.Instance);
	}

	[Fact]
	public void SwipeSendsTheDirectionOfALongDrag()
	{
		Player.Start();
		var swipe = Make<Swipe>("swipe");
		var sent = new List<Swipe.Direction>();
		swipe.onSwipe.AddListener(sent.Add);
		// Offsets from the start at (500, 500): (0, 300) is Up, (0, -300) Down, (-300, 10) Left
		// because the horizontal part dominates, (300, 0) Right, and (50, 0) is too short to send
		// anything, so five drags yield four directions.
		foreach (var end in new[] { new Vector2(0, 300), new Vector2(0, -300), new Vector2(-300, 10), new Vector2(300, 0), new Vector2(50, 0) })
		{
			swipe.OnBeginDrag(new PointerEventData(null) { position = new Vector2(500, 500) });
			swipe.OnEndDrag(new PointerEventData(null) { position = new Vector2(500 + end.x, 500 + end.y) });
		}
		Assert.Equal(new[] { Swipe.Direction.Up, Swipe.Direction.Down, Swipe.Direction.Left, Swipe.Direction.Right }, sent);
	}

	[Fact]
	public void StateButtonReportsAHeldPressAndARelease()
	{
		Player.Start();
		var button = Make<StateButton>("state");
		int down = 0, up = 0;
		button.onTouchDown.AddListener(() => down++);
		button.onTouchUp.AddListener(() => up++);

		button.OnPointerDown(new PointerEventData(null));
		// A press held 0.2 s is long enough for the button to report touch-down before the
		// release.
		Engine.Run(0.2f);
		button.OnPointerUp(new PointerEventData(null));
		Assert.Equal((1, 1), (down, up));

		button.OnPointerDown(new PointerEventData(null));
		// A drag that begins during the press suppresses both events, so the counts stay at (1,
		// 1).
		button.OnBeginDrag(new PointerEventData(null));
		Engine.Run(0.2f);
		button.OnPointerUp(new PointerEventData(null) { dragging = true });
		Assert.Equal((1, 1), (down, up));

		// A tap shorter than the wait is a release alone: no press comes after it.
		button.OnPointerDown(new PointerEventData(null));
		button.OnPointerUp(new PointerEventData(null));
		Engine.Run(0.2f);
		Assert.Equal((1, 2), (down, up));
	}

	/// <summary>
	/// Records each reported item type so the test can check which clicks reached the listener.
	/// </summary>
	class MenuListener : MenuClickListener
	{
		public List<GameMenuItemType> clicks = new List<GameMenuItemType>();
		public void OnMenuItemClick(GameMenuItemType itemType) { clicks.Add(itemType); }
	}

	[Fact]
	public void GameMenuItemReportsClicksAndHighlightsOnlyWhenEnabled()
	{
		Player.Start();
		var listener = new MenuListener();
		GameMenuItem[] items = new GameMenuItem[2];
		for (int i = 0; i < 2; i++)
		{
			var go = new GameObject("item" + i);
			// The image starts fully transparent, so any alpha above zero later can only come from
			// Highlight.
			go.AddComponent<Image>().color = new Color(1, 1, 1, 0);
			go.AddComponent<Button>();
			items[i] = go.AddComponent<GameMenuItem>();
			items[i].itemType = GameMenuItemType.NewGame;
			items[i].enabledItem = i == 0;
			items[i].SetListener(listener);
		}
		// One frame lets the new components initialise before their buttons are pressed.
		Engine.Frame();

		Assert.True(Engine.Press(items[0].GetComponent<Button>()));
		// Press reports false for the disabled item, and its click never reaches the listener.
		Assert.False(Engine.Press(items[1].GetComponent<Button>()));
		Assert.Equal(new[] { GameMenuItemType.NewGame }, listener.clicks);

		items[0].Highlight();
		items[1].Highlight();
		// Highlight only changes alpha on the enabled item; the disabled one must stay at zero.
		Engine.Run(0.3f);
		Assert.True(items[0].GetComponent<Image>().color.a > 0f);
		Assert.Equal(0f, items[1].GetComponent<Image>().color.a);
	}

	[Fact]
	public void LevelItemsFadeAndParentsRestoreStatesByName()
	{
		Player.Start();
		var items = Make<LevelItemsParent>("items");
		// The parents fill these empty key and value lists when they serialize.
		items.LevelItems_Keys = new List<string>();
		items.LevelItems_Values = new List<bool>();
		var sprite = Make<SpriteRenderer>("sprite", items.gameObject);
		ILevelGameItemInterface spriteItem = sprite.gameObject.AddComponent<LevelSpriteItem>();
		var mesh = Make<MeshRenderer>("mesh", items.gameObject);
		var meshItem = mesh.gameObject.AddComponent<LevelMeshItem>();
		var zones = Make<ActiveZonesParent>("zones");
		zones.ActiveZone_Keys = new List<string>();
		zones.ActiveZone_Values = new List<bool>();
		var zone = Make<ActiveZone>("zone", zones.gameObject);
		var collider = zone.gameObject.AddComponent<PolygonCollider2D>();
		var hidden = Make<SpriteRenderer>("hidden");
		var hiddenItem = hidden.gameObject.AddComponent<LevelSpriteItem>();
		// Visibility is set before the first frame, so the item must start hidden instead of
		// showing.
		hiddenItem.visibility = false;
		Engine.Frame();
		// An item that starts hidden stays hidden until shown.
		Engine.Run(0.5f);
		Assert.Equal(0f, hidden.color.a);
		((ILevelGameItemInterface)hiddenItem).Show(0f);
		Engine.Frame();
		Assert.Equal(1f, hidden.color.a);

		spriteItem.Hide(1f);
		meshItem.Hide(1f);
		Engine.Run(0.5f);
		// Hide(1f) fades over one second, so half a second in, alpha sits near 0.5.
		Assert.InRange(sprite.color.a, 0.4f, 0.6f);
		Assert.InRange(mesh.material.color.a, 0.4f, 0.6f);
		// 1.1 s in total is past the one-second fade, so alpha must have reached exactly zero.
		Engine.Run(0.6f);
		Assert.Equal(0f, sprite.color.a);
		zone.SetCollisionEnabled(false);

		items.SendMessage("OnSerialize");
		zones.SendMessage("OnSerialize");
		// Keys are the children's object names, in child order.
		Assert.Equal(new[] { "sprite", "mesh" }, items.LevelItems_Keys);
		spriteItem.Show(0f);
		meshItem.Show(0f);
		zone.SetCollisionEnabled(true);
		items.SendMessage("OnDeserialize");
		// Deserializing has to undo the Show and SetCollisionEnabled(true) calls just made and
		// bring back the saved hidden and disabled states.
		zones.SendMessage("OnDeserialize");
		Engine.Frame();

		Assert.False(spriteItem.GetVisibility() || meshItem.GetVisibility());
		Assert.Equal(0f, sprite.color.a);
		Assert.Equal(0f, mesh.material.color.a);
		// The zone's flag and the collider it drives must both be off again.
		Assert.False(zone.IsEnabled || collider.enabled);
	}

	[Fact]
	public void InventoryShowsAndHidesItemsByName()
	{
		Player.Start();
		var inventory = Make<Inventory>("inventory");
		inventory.InventoryGameObject = new GameObject("panel");
		var slots = new Dictionary<string, InventoryItem>();
		// "rag" exists under two groups, so one name can match more than one slot.
		foreach (var (group, name) in new[] { ("tools", "rag"), ("tools", "hat"), ("papers", "rag") })
		{
			// The group object is created under the panel the first time it is needed and found
			// again after that.
			var parent = inventory.InventoryGameObject.transform.Find(group)?.gameObject ?? Make<Transform>(group, inventory.InventoryGameObject).gameObject;
			var slot = Make<Image>(name, parent).gameObject;
			slot.AddComponent<Button>();
			slots[group + "/" + name] = slot.AddComponent<InventoryItem>();
		}
		Engine.Frame();

		inventory.AddItem("rag");
		inventory.AddItem("nothing");
		// Adding "rag" shows both rag slots; an unknown name such as "nothing" changes none of
		// them.
		Assert.Equal(new[] { true, false, true }, slots.Values.Select(s => s.isShown));
		Assert.True(slots["tools/rag"].GetComponent<Button>().enabled);
		inventory.RemoveItem("rag");
		inventory.AddItem("hat");
		Assert.Equal(new[] { false, true, false }, slots.Values.Select(s => s.isShown));
		inventory.RemoveAll();
		// RemoveAll hides every slot and also turns off each slot's image.
		Assert.All(slots.Values, s => Assert.False(s.isShown || s.GetComponent<Image>().enabled));
	}

	[Fact]
	public void CharactersAnimationEventsAndBirdsInTheLevel()
	{
		Player.Start();
		Player.AfterIntro();
		var hero = Player.Handlers.Borodach;

		hero.SetActiveItem(1);
		// A duration of 0 makes show and hide take effect without a fade.
		hero.ShowActiveItem(0f);
		Engine.Run(0.3f);
		Assert.True(hero.Items[1].GetVisibility());
		hero.HideActiveItem(0f);
		Assert.False(hero.Items[1].GetVisibility());

		var events = hero.GetComponent<AnimationEvents>();
		events.step2 = Clip("step");
		events.SendMessage("Footstep2");
		Assert.Same(events.step2, events.mainAudioSource.clip);
		// An index argument plays Sounds[3] on a separate one-shot audio object instead of on the
		// main source.
		events.SendMessage("PlayAudioClip", 3);
		Assert.Contains(Engine.Objects, g => g.name == "One shot audio" && g.GetComponent<AudioSource>().clip == events.Sounds[3]);

		var birds = hero.GetComponent<BorodachCollisionTriggers>();
		var flock = GameObject.Find("LandingSpotController_home").GetComponent<LandingSpotController>();
		var pigeons = Player.Get<ActiveZone>("golubi_az");
		birds.ScareBirds();
		Assert.False(flock.landed || pigeons.IsEnabled);
		// Scaring the birds sets the flock to these three speeds.
		Assert.Equal(new[] { 5f, 10f, 15f }, flock.birdsSpeed);
		birds.LandBirds();
		// 4.1 seconds is long enough for the flock to land and for the pigeon zone to be
		// re-enabled.
		Engine.Run(4.1f);
		Assert.True(flock.landed && pigeons.IsEnabled);
	}

	[Fact]
	public void BaseAnimationEventPlaysClipsByName()
	{
		Player.Start();
		var source = Make<AudioSource>("animated");
		var events = source.gameObject.AddComponent<BaseAnimationEvent>();
		events.mainAudioSource = source;
		events.audioClips = new[] { new AnimationAudioStruct { name = "door", clip = Clip("door"), volume = 1f } };
		Engine.Frame();

		// An unknown name plays nothing and does not throw.
		events.PlayAudioClip("nothing");
		Assert.False(source.isPlaying);
		events.PlayAudioClip("door");
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void FilmFadesOutAndThenHides()
	{
		Player.Start();
		var image = Make<Image>("film");
		var film = image.gameObject.AddComponent<FilmScript>();
		Engine.Run(0.5f);
		// Before StartAlpha the film stays fully opaque however much time passes.
		Assert.Equal(1f, image.color.a);

		film.StartAlpha();
		Engine.Run(1f);
		// About halfway through the fade one second in; by 2.2 s the object has been deactivated.
		Assert.InRange(image.color.a, 0.4f, 0.6f);
		Engine.Run(1.2f);
		Assert.False(image.gameObject.activeSelf);
	}

	[Fact]
	public void SmallScenePartsDoTheirWork()
	{
		Player.Start();
		Random.InitState(3);
		var sprite = Make<SpriteRenderer>("sprite");
		var random = sprite.gameObject.AddComponent<RandomSpriteColorHSV>();
		random.spriteRenderer = sprite;
		Engine.Frame();
		Color first = sprite.color;
		// A brightest channel of 1 and a darkest of 0 means the random colour has full saturation
		// and full value.
		Assert.Equal(1f, System.Math.Max(first.r, System.Math.Max(first.g, first.b)), 4);
		Assert.Equal(0f, System.Math.Min(first.r, System.Math.Min(first.g, first.b)), 4);
		sprite.gameObject.SetActive(false);
		// Re-enabling the object picks a new colour.
		sprite.gameObject.SetActive(true);
		Assert.NotEqual(first, sprite.color);

		foreach (var (w, h, four) in new[] { (1024, 768, true), (1366, 1024, false) })
		{
			Screen.SetResolution(w, h, true);
			// A new switcher for each resolution, since each one picks its set on its first frame;
			// the two sets must always be exclusive.
			var switcher = Make<SizeSwitcher>("switcher");
			switcher.go3to2 = new[] { new GameObject("a") };
			switcher.go16to10 = new[] { new GameObject("b") };
			Engine.Frame();
			Assert.Equal((four, !four), (switcher.go3to2[0].activeSelf, switcher.go16to10[0].activeSelf));
		}
		// Puts the resolution back so that later tests begin from the same screen size.
		Screen.SetResolution(1024, 768, true);

		var root = new GameObject("root");
		var leaf = Make<Transform>("leaf", Make<Transform>("branch", root).gameObject);
		// The leaf is a grandchild, so the search has to go below the direct children; a missing
		// name gives null.
		Assert.Same(leaf, root.transform.FindDeepChild("leaf"));
		Assert.Null(root.transform.FindDeepChild("none"));
	}
}
