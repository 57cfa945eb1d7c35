/*
 * Loads game settings on Awake and hands them out; save checks and deletes pass straight through
 * to SaveLoad.
 */
using UnityEngine;

public class Config : MonoBehaviour, ISaveHandler
{
	private GameSettings gameSettings;
	private int BuildVersion = 9;
	private string extention = ".save";


	private void Awake()
	{
		gameSettings = SaveLoad.LoadGameSettings();
		// When the stored build number differs from this build's and a save exists, both are
		// deleted and default settings are reloaded.
		if (gameSettings.BuildVersion != BuildVersion && SaveLoad.HasSavedGame())
		{
			SaveLoad.DeleteGameSettings();
			SaveLoad.DeleteSavedGame();
			gameSettings = SaveLoad.LoadGameSettings();
		}
	}

	public GameSettings GetGameSettings()
	{
		return gameSettings;
	}

	public bool HasSaveData()
	{
		return SaveLoad.HasSavedGame();
	}

	public void ClearSavedData()
	{
		if (SaveLoad.HasSavedGame())
		{
			SaveLoad.DeleteSavedGame();
		}
	}

	public void SaveSettings()
	{
		SaveLoad.SaveGameSettings(gameSettings);
	}

	public bool isContainSaves()
	{
		return HasSaveData();
	}

	public void RemoveSaves()
	{
		ClearSavedData();
	}
}
