/*
 * Drives the adventure scene through the player harness. Each test starts the game, usually skips
 * past the intro, and then taps zones, clicks buttons or queues actions straight into the
 * handlers' script. It then runs engine time with Engine.Run or Engine.Frame and checks subtitles,
 * the control mode, the characters' states and objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameCoreTests
{
	[Fact]
	public void NewGamePlaysTheIntroAndHandsControlBack()
	{
		Player.Start();
		Assert.True(Program.Click("gamePlayButton"));
		Engine.Run(0.1f);
		var subtitles = Player.RecordSubtitles();
		// A tenth of a second in, the intro has not yet taken control; two seconds in, it has.
		Assert.Equal(ControlTypes.Full, Player.Manager.currentControl);

		Engine.Run(2f);
		Assert.Equal(ControlTypes.Mute, Player.Manager.currentControl);
		Engine.Run(20f);

		// Ten lines alternating by speaker: Borodach 0, Vaxitov 0, Borodach 1, and so on up to
		// Vaxitov 4.
		var expected = Enumerable.Range(0, 5).SelectMany(n => new[] { "Borodach " + n, "Vaxitov " + n });
		Assert.Equal(expected, subtitles);
		Assert.Equal(RovdState.InitialState, Player.Handlers.rovdState);
		Assert.Equal(ControlTypes.Full, Player.Manager.currentControl);
		Assert.Empty(Player.Manager.actionsList);
		Assert.Equal("", Player.Menu.subtitleProperty.Value);
		Assert.True(SaveLoad.HasSavedGame());
	}

	[Fact]
	public void ZoneTapsRunTheirHandlers()
	{
		Player.Start();
		Player.AfterIntro();
		var subtitles = Player.RecordSubtitles();

		// The cupboard is refused while the intro state holds: Vaxitov tells him off. A zone that
		// is off after its first tap takes no second.
		Player.Get<ActiveZone>("shkaf_az").DisableAfterClick = true;
		Player.Tap("shkaf_az");
		Engine.Run(6f);
		// The first tap turned the zone's collider off, so the second tap below finds nothing to
		// hit.
		Assert.False(Player.Get<PolygonCollider2D>("shkaf_az").enabled);
		Player.Tap("shkaf_az");
		Engine.Run(6f);
		Assert.Equal(new[] { "Vaxitov 5" }, subtitles);
		Assert.Equal(VaxitovState.PodniatTriapky, Player.Handlers.vaxitovState);

		Player.Tap("triapka_az");
		Engine.Run(15f);
		Assert.True(Player.Get<InventoryItem>("tryapka_item").isShown);
		Assert.Equal(VaxitovState.Svoboden, Player.Handlers.vaxitovState);
		Assert.False(Player.Get<ActiveZone>("triapka_az").IsEnabled);
		Assert.True(Player.Get<ActiveZone>("sledi_az").IsEnabled);
		// After the rag handler the hero stands within 0.1 of the rag's placeholder.
		var spot = GameObject.Find("PlaceHolders/triapka_ph").transform.position;
		Assert.True(Vector3.Distance(spot, Player.Manager.Borodach.transform.position) < 0.1f);
		Assert.Equal(new[] { "Vaxitov 5", "Borodach 5", "Vaxitov 6", "Borodach 6" }, subtitles);
	}

	[Fact]
	public void TapWhileMuteDoesNothing()
	{
		Player.Start();
		Player.NewGame();
		Assert.Equal(ControlTypes.Mute, Player.Manager.currentControl);
		// Counted before the tap so that any action the tap queued would show as a change.
		int queued = Player.Manager.actionsList.Count;

		Player.Tap("triapka_az");
		Engine.Run(0.1f);

		Assert.Equal(queued, Player.Manager.actionsList.Count);
		Assert.True(Player.Get<ActiveZone>("triapka_az").IsEnabled);
		// The HUD's buttons show but cannot be pressed.
		Assert.True(GameObject.Find("pauseButton") != null && GameObject.Find("InventoryBttn_GO") != null);
		Assert.False(Program.Click("pauseButton") || Program.Click("InventoryBttn_GO"));
	}

	[Fact]
	public void TapsBehindThePausePanelAndTheInventoryReachNoZone()
	{
		Player.Start();
		Player.AfterIntro();
		var subtitles = Player.RecordSubtitles();

		// Pause, tap and resume happen with no engine time between them, so the tap lands while
		// the pause panel is up.
		Player.Click("pauseButton");
		Player.Tap("shkaf_az");
		Player.Click("resumeButton");
		Engine.Run(2f);
		Assert.Empty(subtitles);
		Assert.Equal(ControlTypes.Full, Player.Manager.currentControl);

		// The inventory stays open through the tap that follows, so control is still Inventory
		// afterwards.
		Player.Click("InventoryBttn_GO");
		Player.Tap("triapka_az");
		Engine.Run(2f);
		Assert.Empty(subtitles);
		Assert.True(Player.Get<ActiveZone>("triapka_az").IsEnabled);
		Assert.Equal(ControlTypes.Inventory, Player.Manager.currentControl);
	}

	[Fact]
	public void ItemSelectedInTheInventoryServesTheNextTap()
	{
		Player.Start();
		Player.AfterIntro();
		Player.Tap("triapka_az");
		Engine.Run(15f);
		var subtitles = Player.RecordSubtitles();

		Player.Click("InventoryBttn_GO");
		Assert.Equal(ControlTypes.Inventory, Player.Manager.currentControl);
		// Picking the item closes the inventory and hands back full control, so the next tap uses
		// the item.
		Player.Click("tryapka_item");
		Assert.Equal(ControlTypes.Full, Player.Manager.currentControl);
		Assert.False(Player.Get<Inventory>("Inventory").InventoryGameObject.activeSelf);

		// A wrong zone: the abort phrase, and the item is used up by that tap.
		Player.Tap("shkaf_az");
		Assert.Null(Player.Manager.SelectedGameItem);
		Engine.Run(4f);
		// The pattern takes any line from Borodach 242 to Borodach 251, so whichever of them is
		// said passes.
		Assert.Matches("^Borodach 24[2-9]|^Borodach 25[01]", Assert.Single(subtitles));

		// The right zone: the rag cleans the traces.
		Player.Click("InventoryBttn_GO");
		Player.Click("tryapka_item");
		Player.Tap("sledi_az");
		Engine.Run(20f);
		Assert.Equal(VaxitovState.PrimenitTriapky, Player.Handlers.vaxitovState);
		Assert.False(Player.Get<InventoryItem>("tryapka_item").isShown);
		Assert.True(Player.Get<InventoryItem>("tryapka_griaznaia_item").isShown);
	}

	[Fact]
	public void AnActionWithNextActionRunsBesideTheNext()
	{
		Player.Start();
		Player.AfterIntro();
		var handlers = Player.Handlers;

		// The true flag lets Borodach's line start beside the attack instead of after it.
		handlers.PlayAnim(handlers.Vaxitov, "attack", true);
		handlers.Say(handlers.Borodach, 7);
		handlers.PlayAnim(handlers.Vaxitov, "damage");
		handlers.Exec();
		Engine.Run(0.3f);

		Assert.True(handlers.Vaxitov.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("attack"));
		Assert.Equal("Borodach 7", Player.Menu.subtitleProperty.Value);
		// Without the flag the next action waits for the one before it.
		Assert.False(handlers.Vaxitov.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("damage"));
	}

	[Fact]
	public void ATalkBesideTheNextLeavesTheNextSpeakersSubtitle()
	{
		Player.Start();
		Player.AfterIntro();
		var handlers = Player.Handlers;
		// Vaxitov's line, flagged to run beside the next, overlaps a 0.3-second wait and
		// Borodach's line; after Vaxitov's voice ends, Borodach's subtitle must still show, and it
		// clears half a second later.
		handlers.Say(handlers.Vaxitov, 2, true, false, false);
		handlers.Wait(0.3f);
		handlers.Say(handlers.Borodach, 61);
		handlers.Exec();

		Engine.Run(Scenes.VoiceLength + 0.1f);
		Assert.False(handlers.Vaxitov.voiceAudioSource.isPlaying);
		Assert.Equal("Borodach 61", Player.Menu.subtitleProperty.Value);
		Engine.Run(0.5f);
		Assert.Equal("", Player.Menu.subtitleProperty.Value);
	}

	[Fact]
	public void WithSubtitlesOffALineShowsOnlyTheSkipButton()
	{
		Player.Start();
		GameObject.Find("config").GetComponent<Config>().GetGameSettings().SubtitleEnable = false;
		Player.NewGame();

		// The subtitle text is still set; only the HUD's subtitle object is hidden, while the skip
		// button still takes clicks.
		Assert.Equal("Borodach 0", Player.Menu.subtitleProperty.Value);
		Assert.False(Player.Get<GameCanvas>("HUD").subtitleGO.activeSelf);
		Assert.True(Program.Click("skipButton"));
	}

	[Fact]
	public void ResetVMStopsARunningScript()
	{
		Player.Start();
		Player.AfterIntro();
		var handlers = Player.Handlers;
		handlers.TakeControl();
		// The true flag runs Vaxitov 9 beside Borodach 10, so both voices are playing when the
		// reset comes.
		handlers.Say(handlers.Vaxitov, 9, true);
		handlers.Say(handlers.Borodach, 10);
		handlers.Say(handlers.Vaxitov, 11);
		handlers.Exec();
		Engine.Run(0.3f);
		Assert.Equal("Borodach 10", Player.Menu.subtitleProperty.Value);

		// The talk beside the next one stops too.
		handlers.ResetVM(true);
		Assert.False(handlers.Borodach.voiceAudioSource.isPlaying || handlers.Vaxitov.voiceAudioSource.isPlaying);
		Engine.Run(3f);

		Assert.Empty(Player.Manager.actionsList);
		Assert.Equal("", Player.Menu.subtitleProperty.Value);
		// Phrase 11 was never reached, so Vaxitov never said it.
		Assert.DoesNotContain(11, handlers.Vaxitov.saidPhrases);
	}

	[Fact]
	public void SkipEndsAPhraseOnlyWhereTheScriptAllowsIt()
	{
		Player.Start();
		Player.AfterIntro();
		var handlers = Player.Handlers;
		handlers.Say(handlers.Borodach, 20);
		handlers.Say(handlers.Vaxitov, 21, false, false);
		handlers.Say(handlers.Borodach, 22);
		handlers.Exec();
		Engine.Run(0.2f);

		Player.Click("skipButton");
		Assert.Equal("Vaxitov 21", Player.Menu.subtitleProperty.Value);
		Player.Click("skipButton");
		Engine.Run(0.2f);
		Assert.Equal("Vaxitov 21", Player.Menu.subtitleProperty.Value);
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestoresIt()
	{
		Player.Start();
		Player.AfterIntro();
		// The second AudioSource on that object is the one the pause turns off.
		var rovdMusic = GameObject.Find("RovdSceneAudio").GetComponents<AudioSource>()[1];
		Assert.True(rovdMusic.enabled);

		Player.Click("pauseButton");
		Assert.Equal(ControlTypes.Pause, Player.Manager.currentControl);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(rovdMusic.enabled);
		Assert.True(GameObject.Find("HUD/PausePanel") != null);

		Player.Click("resumeButton");
		Assert.Equal(ControlTypes.Full, Player.Manager.currentControl);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(rovdMusic.enabled);
	}

	[Fact]
	public void AnIdleHeroPlaysASpecialIdleThroughTheMachine()
	{
		Player.Start();
		Player.AfterIntro();
		var animator = Player.Manager.Borodach.GetComponent<Animator>();
		bool played = false;
		// Frames are stepped one at a time for up to 40 seconds of game time, stopping as soon as
		// the sp_idle state is seen.
		for (int frame = 0; frame < 40 * Engine.FrameRate && !played; frame++)
		{
			Engine.Frame();
			played = animator.GetCurrentAnimatorStateInfo(0).IsName("sp_idle");
		}
		Assert.True(played);
	}
}
