/*
 * Persists SaveGame objects and GameSettings with BinaryFormatter under
 * Application.persistentDataPath. Games go to separate .sav files in a "Saved Games" folder named
 * by savegameName, while settings live in one GameSettings.dat at the data path root. Game save
 * and load register surrogates for several Unity types; the settings methods use a plain
 * formatter. Errors are caught and logged, so loads return null for games or fresh defaults for
 * settings instead of throwing.
 */
using System;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

public static class SaveLoad
{
	/// <summary>
	/// Ends with a slash so file names can be appended directly; it is computed once, when the
	/// class is first used.
	/// </summary>
	public static string saveGamePath = Application.persistentDataPath + "/Saved Games/";
    public static void DeleteSavedGame()
    {
        // Uses the fixed name QuickSave, so only a game saved with savegameName "QuickSave" is
        // affected.
        File.Delete(saveGamePath + "QuickSave.sav");
    }

    public static bool HasSavedGame()
    {
        return File.Exists(saveGamePath + "QuickSave.sav");
    }

    public static void Save(SaveGame saveGame, GameSettings settings)
    {

		//fix for mono addons on iOS
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}

		// The selector supplies serialization for the Unity types registered in AddSurrogates.
		BinaryFormatter bf = new BinaryFormatter();
		SurrogateSelector ss = new SurrogateSelector();
		AddSurrogates (ref ss);
		bf.SurrogateSelector = ss;

		try
		{
			// Creates the folder on first save; File.Create then replaces any existing file with
			// the same savegameName.
			CheckPath(saveGamePath);
			// Save saveGame
			using FileStream file = File.Create(saveGamePath + saveGame.savegameName + ".sav");
			bf.Serialize(file, saveGame);
			file.Close();

		}
		catch (Exception e)
		{
			PlatformSafeMessage("Failed to Save: " + e.Message);
		}

        // Outside the try, so settings are written whether or not the game save succeeded.
        SaveGameSettings(settings);
    }

    public static SaveGame Load(string gameToLoad)
    {
        // A missing file is logged and yields null rather than reaching File.Open.
        if (File.Exists(saveGamePath + "/" + gameToLoad + ".sav"))
        {

			//fix for mono addons on iOS
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			}

			BinaryFormatter bf = new BinaryFormatter();
			SurrogateSelector ss = new SurrogateSelector();
			AddSurrogates (ref ss);
			bf.SurrogateSelector = ss;



			try
			{
				// Load saveGame
				using FileStream file = File.Open(saveGamePath + "/" + gameToLoad + ".sav", FileMode.Open);
				// A file holding another type makes the cast throw; the catch below turns that
				// into a null result.
				SaveGame saveGame = (SaveGame)bf.Deserialize(file);
				file.Close();

				Debug.Log("Loaded Game: " + saveGame.savegameName);

				return saveGame;
			}
			catch (Exception e)
			{
				PlatformSafeMessage("Failed to Save: " + e.Message);
			}
			// Reached only when opening or deserializing failed.
			return null;
		}
        else
        {
            Debug.Log(gameToLoad + " does not exist!");
            return null;
        }


    }

	public static void DeleteGameSettings()
    {
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
		}

		// Delete GameSettings
		string gameSettingsPath = string.Format ("{0}/GameSettings.dat", Application.persistentDataPath);
		// This is the same file Save and LoadGameSettings use, so the next LoadGameSettings
		// returns defaults.
		File.Delete (gameSettingsPath);
    }

    public static void SaveGameSettings(GameSettings gameDetails)
    {
		// fix for mono addons on iOS
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}

		// Saves the GameSettings file.
		string dataPath = string.Format("{0}/GameSettings.dat", Application.persistentDataPath);

		var bf = new BinaryFormatter();


        try
        {
			FileStream file;

			// Emptying first matters because FileMode.Open does not truncate; a shorter new
			// payload would otherwise leave old trailing bytes.
			if(File.Exists(dataPath))
			{
				// clear contents of file
				File.WriteAllText (dataPath, string.Empty);

				// Open the emptied file.
				file = File.Open(dataPath, FileMode.Open);
			}else{
				file = File.Create(dataPath);
			}

			// The using block disposes the stream even if Serialize throws.
			using (file)
			{
				bf.Serialize(file, gameDetails);
				file.Close();
			}
        }
		catch (Exception e)
		{
			PlatformSafeMessage("Failed to Save: " + e.Message);
		}


    }

	public static GameSettings LoadGameSettings()
	{
		// fix for mono addons on iOS
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		}

		// Load GameSettings File
		GameSettings gameSettings = null;
		string dataPath = string.Format("{0}/GameSettings.dat", Application.persistentDataPath);

		try
		{
			// A missing file leaves gameSettings null, which the default step below replaces.
			if (File.Exists(dataPath))
			{
				var bf = new BinaryFormatter();
				using FileStream file = File.Open(dataPath, FileMode.Open);
				gameSettings = (GameSettings)bf.Deserialize(file);
				file.Close();
			}
		}
		catch (Exception e)
		{
			PlatformSafeMessage("Failed to Load: " + e.Message);
		}

		// Set to defaults if loading fails
		if (gameSettings == null)
		{
			// Also covers a failed or empty deserialization.
			gameSettings = new GameSettings();
		}

		return gameSettings;
	}
    private static void PlatformSafeMessage(string message)
    {
        // On WebGL messages are dropped; elsewhere they go to the Unity log.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {

        }
        else
        {
            Debug.Log(message);
        }
    }
	private static void AddSurrogates(ref SurrogateSelector ss)
	{
		// Each surrogate is registered for all streaming context states, so it applies whatever
		// context the formatter uses.
		Vector3Surrogate vector3Surrogate = new Vector3Surrogate();
		ss.AddSurrogate (typeof(Vector3), 
			new StreamingContext (StreamingContextStates.All), 
			vector3Surrogate);

		Texture2DSurrogate texture2DSurrogate = new Texture2DSurrogate ();
		ss.AddSurrogate (typeof(Texture2D),
			new StreamingContext(StreamingContextStates.All),
			texture2DSurrogate);

		ColorSurrogate colorSurrogate = new ColorSurrogate ();
		ss.AddSurrogate (typeof(Color),
			new StreamingContext(StreamingContextStates.All),
			colorSurrogate);

		GameObjectSurrogate gameObjectSurrogate = new GameObjectSurrogate ();
		ss.AddSurrogate (typeof(GameObject),
			new StreamingContext(StreamingContextStates.All),
			gameObjectSurrogate);

		TransformSurrogate transformSurrogate = new TransformSurrogate ();
		ss.AddSurrogate (typeof(Transform),
			new StreamingContext(StreamingContextStates.All),
			transformSurrogate);

		QuaternionSurrogate quaternionSurrogate = new QuaternionSurrogate ();
		ss.AddSurrogate (typeof(Quaternion),
			new StreamingContext(StreamingContextStates.All),
			quaternionSurrogate);
	}

	/// <summary>
	/// Returns early when the directory exists; creation failures are logged, not thrown.
	/// </summary>
	private static void CheckPath(string path)
	{
		try
		{
			// Determine whether the directory exists.
			if (Directory.Exists(path))
			{
				return;
			}

			// Try to create the directory.
			Directory.CreateDirectory(path);
			Debug.Log("The directory was created successfully at " + path);
		}
		catch (Exception e)
		{
			Debug.Log("The process failed: " + e.ToString());
		}
	}
}
