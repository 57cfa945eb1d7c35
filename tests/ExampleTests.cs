using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
	const string Session = @"click gamePlayButton
wait 1.2
wait 20
tap shkaf_az
wait 6
tap triapka_az
wait 16
click InventoryBttn_GO
click tryapka_item
tap shkaf_az
wait 5
tap doorexit_az
wait 3
wait 25
click pauseButton
click resumeButton
click pauseButton
click exitButton
click gamePlayButton
click continueButton
wait 3
click exitButton
click pauseButton
click exitButton
click gamePlayButton
click newGameButton
wait 1.2
quit
";

	[Fact]
	public void ATypedSessionPlaysFromTheMenuToTheYardAndBack()
	{
		Player.Start();
		Engine.Echo = true;
		var output = new StringWriter();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		try
		{
			Console.SetIn(new StringReader(Session));
			Console.SetOut(output);
			Assert.Equal(0, Program.Main(new[] { "--data", Player.Data }));
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
			Engine.Echo = false;
		}
		string text = output.ToString();
		string[] steps = text.Split("> ");

		Assert.Contains("Appodeal: the ad plays", steps[2]);
		Assert.Contains("on screen: \"Borodach 0\"", steps[2]);
		Assert.Contains("buttons: InventoryBttn_GO, pauseButton", steps[3]);
		Assert.Contains("buttons: tryapka_item, closeInventoryButton", steps[8]);
		Assert.Contains("on screen: \"Borodach 30\"", steps[13]);
		Assert.Contains("GoogleAnalyticsV4.LogEvent: Adventure, TeleportToDvor", steps[13]);
		Assert.Contains("[Game] buttons: resumeButton, exitButton", steps[15]);
		Assert.Contains("[SharedMenu] buttons: gamePlayButton, shareButton", steps[18]);
		Assert.Contains("continueButton, newGameButton, cancelButton", steps[19]);
		Assert.DoesNotContain("Borodach 0", steps[21]);
		Assert.Contains("no button 'exitButton' can be pressed", steps[22]);
		Assert.Contains("on screen: \"Borodach 0\"", steps[27]);
	}
}
