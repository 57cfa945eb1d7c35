/*
 * Runs a typed session through Program.Main, with console input replaced by the script and output
 * discarded, then checks the scene, the last subtitle and the quick-save file; the console streams
 * are restored even if Main throws.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void ATypedSessionStartsTheGameFromTheMenu()
	{
		Player.Start();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		try
		{
			Console.SetIn(new StringReader("click gamePlayButton\nwait 21.2\ntap shkaf_az\nwait 2\nquit\n"));
			Console.SetOut(TextWriter.Null);
			Program.Main(new[] { "--data", Player.Data });
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}

		Assert.Equal(Scenes.Game, Engine.ActiveSceneName);
		Assert.Equal("Vaxitov 5", Player.Get<GameCanvas>("HUD").subtitleLabel.text);
		Assert.True(File.Exists(Path.Combine(Player.Data, "Saved Games", "QuickSave.sav")));
	}
}
