// The host's part of the player: loads the main menu and feeds typed commands as a player's
// input, one per line: click NAME, tap NAME, wait SECONDS, quit. After each command it shows the
// scene, the buttons that can be pressed and the texts on screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Reads options as flag and value pairs. Any flag other than --data or --items prints the
	/// usage text and returns 2. Without options, data goes to a player-data folder under the
	/// current directory and the items URL is empty.
	/// </summary>
	public static int Main(string[] args)
	{
		string data = Path.Combine(Directory.GetCurrentDirectory(), "player-data"), items = "";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--items") items = args[i + 1];
			else { Console.Error.WriteLine("usage: example [--data FOLDER] [--items URL]"); return 2; }
		}
		Directory.CreateDirectory(data);
		// The folder is created first, then Unity's persistentDataPath is set to its absolute
		// form.
		Application.persistentDataPath = Path.GetFullPath(data);

		Scenes.Register(items);
		Engine.LoadFirstScene(Scenes.Menu);
		// Makes the same call as the wait command, letting 0.2 seconds run before the first state
		// is printed.
		Engine.Run(0.2f);
		Show();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splits into at most two parts, the command and the rest, so a name may hold spaces:
			// "click my button" gives "click" and "my button".
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			// A blank line is neither echoed nor followed by a state print.
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			string arg = words.Length > 1 ? words[1] : "";
			if (words[0] == "quit") break;
			else if (words[0] == "click") Click(arg);
			else if (words[0] == "tap") Tap(arg);
			else if (words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Engine.Run(seconds);
			else Console.WriteLine("commands: click NAME, tap NAME, wait SECONDS, quit");
			// The state prints after every echoed command, unknown ones included. quit leaves the
			// loop before this.
			Show();
		}
		// Sent both after quit and when input runs out.
		Engine.ApplicationEvent("OnApplicationQuit");
		return 0;
	}

	/// <summary>
	/// Takes the first active object with this name that carries a Button, and leaves the decision
	/// to Engine.Press. On false it reports that nothing could be pressed.
	/// </summary>
	public static bool Click(string name)
	{
		var button = Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
		if (Engine.Press(button)) return true;
		Console.WriteLine("no button '" + name + "' can be pressed");
		return false;
	}

	public static bool Tap(string name)
	{
		var zone = Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<PolygonCollider2D>()).FirstOrDefault(c => c != null);
		if (zone == null) { Console.WriteLine("no zone '" + name + "' on screen"); return false; }
		// The tap point is the mean of the polygon's corners in world space. For a MakeZone square
		// with corners at -1 and 1, that is the zone's own position.
		Vector3 center = zone.points.Aggregate(Vector3.zero, (sum, p) => sum + zone.transform.TransformPoint(p)) / zone.points.Length;
		// Goes through the main camera to screen space, because GameplayManager.Update turns the
		// mouse position back into a world point with the same camera.
		Engine.Tap(Camera.main.WorldToScreenPoint(center));
		return true;
	}

	/// <summary>
	/// Prints the scene name and the names of buttons that are active, enabled and interactable.
	/// Non-empty texts on enabled Text components are printed on a second line, in quotes.
	/// </summary>
	static void Show()
	{
		var live = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
		var buttons = live.Where(g => g.GetComponent<Button>() is Button b && b.isActiveAndEnabled && b.interactable).Select(g => g.name);
		var texts = live.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.isActiveAndEnabled && t.text.Length > 0).Select(t => "\"" + t.text + "\"");
		Console.WriteLine("[" + Engine.ActiveSceneName + "] buttons: " + string.Join(", ", buttons));
		if (texts.Any()) Console.WriteLine("  on screen: " + string.Join(", ", texts));
	}
}
