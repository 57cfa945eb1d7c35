/*
 * End-to-end tests of saving and loading, each playing from the menu and then continuing from what
 * was saved. Engine.Reset followed by LoadFirstScene acts as a restart that keeps the data folder,
 * so the next session reads the save written earlier. The build number stored with the settings
 * decides whether a save survives that restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ASavedGameContinuesWhereItWas()
	{
		Player.Start();
		Player.AfterIntro();
		Player.Tap("triapka_az");
		Engine.Run(15f);
		Player.Tap("doorexit_az");
		// The rag and the exit door move the story on until the character reaches the yard state.
		Engine.Run(30f);
		Assert.Equal(VaxitovState.EnterToDvor, Player.Handlers.vaxitovState);
		var hero = Player.Manager.Borodach.transform;
		Vector3 position = hero.position;
		Quaternion rotation = hero.rotation;
		((ILevelGameItemInterface)Player.Get<LevelSpriteItem>("sledi_na_poly_li")).Hide(0f);
		Engine.Frame();

		Player.Click("pauseButton");
		Player.Click("exitButton");
		Assert.Equal(Scenes.Menu, Engine.ActiveSceneName);
		// Leaving through the pause menu must restore normal time scale.
		Assert.Equal(1f, Time.timeScale);

		Player.Click("gamePlayButton");
		Player.Click("continueButton");
		Engine.Run(0.1f);
		var subtitles = Player.RecordSubtitles();
		Engine.Run(3f);

		// No subtitles after continuing means the intro is not played again.
		Assert.Empty(subtitles);
		Assert.Equal(VaxitovState.EnterToDvor, Player.Handlers.vaxitovState);
		Assert.Equal(RovdState.InitialState, Player.Handlers.rovdState);
		Assert.Equal(Levels.LevelDvor, Player.Manager.currentLevel);
		Assert.True(Player.Get<InventoryItem>("tryapka_item").isShown);
		Assert.False(Player.Get<ActiveZone>("triapka_az").IsEnabled);
		Assert.False(Player.Get<PolygonCollider2D>("triapka_az").enabled);
		Assert.True(Player.Get<ActiveZone>("sledi_az").IsEnabled);
		// References to scene objects must point to the objects of the newly loaded scene.
		Assert.Same(GameObject.Find("Cameras"), Player.Manager.Cameras);
		Assert.Same(GameObject.Find("HUD").transform.Find("PausePanel").gameObject, Player.Get<GameCanvas>("HUD").pauseGO);
		Assert.Equal(position, Player.Manager.Borodach.transform.position);
		Assert.True(Quaternion.Angle(rotation, Player.Manager.Borodach.transform.rotation) < 0.01f);
		Assert.True(GameObject.Find("DvorSceneAudio").GetComponents<AudioSource>()[1].enabled);
		Assert.False(((ILevelGameItemInterface)Player.Get<LevelSpriteItem>("sledi_na_poly_li")).GetVisibility());
		Assert.Equal(0f, Player.Get<SpriteRenderer>("sledi_na_poly_li").color.a);
	}

	[Fact]
	public void AGameLeftAfterTheIntroContinuesWithTheCameraOnTheHero()
	{
		Player.Start();
		Player.AfterIntro();
		// A restart with no exit through the menu continues from the save written at the intro's
		// end.
		Engine.Reset();
		Engine.LoadFirstScene(Scenes.Menu);
		Player.Click("gamePlayButton");
		Player.Click("continueButton");
		Engine.Run(0.1f);
		var hero = Player.Manager.Borodach.transform;
		Vector3 start = hero.position;

		Player.Tap("triapka_az");
		Engine.Run(1f);

		Assert.NotEqual(start.x, hero.position.x);
		// The camera's x follows the hero once the hero moves.
		Assert.Equal(hero.position.x, Player.Manager.Cameras.transform.position.x);
	}

	[Fact]
	public void ASaveCarriesItsBuildSoAnotherBuildClearsIt()
	{
		Player.Start();
		Player.NewGame();
		// Settings held since an older build; the save at the intro's end writes them beside it.
		GameObject.Find("config").GetComponent<Config>().GetGameSettings().BuildVersion = 8;
		Engine.Run(20f);
		Assert.True(SaveLoad.HasSavedGame());

		Engine.Reset();
		Engine.LoadFirstScene(Scenes.Menu);
		// The save was written with build 8, so the restart removes it.
		Assert.False(SaveLoad.HasSavedGame());
	}

	[Theory]
	[InlineData(8, false)]
	[InlineData(9, true)]
	public void ConfigClearsTheSaveOfAnotherBuild(int build, bool kept)
	{
		Player.Start();
		Directory.CreateDirectory(SaveLoad.saveGamePath);
		// An empty file is enough for a save to be counted.
		File.WriteAllText(SaveLoad.saveGamePath + "QuickSave.sav", "");
		SaveLoad.SaveGameSettings(new GameSettings { BuildVersion = build, MusicEnable = false });
		Engine.Reset();
		Engine.LoadFirstScene(Scenes.Menu);

		Assert.Equal(kept, SaveLoad.HasSavedGame());
		// Build 9 keeps the saved settings (music off), while build 8 drops them and music is on
		// again.
		Assert.Equal(!kept, GameObject.Find("config").GetComponent<Config>().GetGameSettings().MusicEnable);
	}
}
