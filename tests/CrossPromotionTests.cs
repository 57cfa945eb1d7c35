/*
 * Checks the cross-promotion panel end to end: a list of items is served once over local HTTP, the
 * player is started with its address, and frames are stepped until the panel's container fills.
 * The tests then read the grouped rows, click items and buttons and match the lines written to the
 * engine log. They also cover a failed load and a start with no address.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrossPromotionTests
{
	/// <summary>
	/// The test expects the first entry left out and the rest grouped by type, sorted within a
	/// type: Two (sort 1) shows before One (sort 2), and Three (type 2) forms a group alone.
	/// </summary>
	const string Items = @"{""items"": [
		{""bundle"": ""org.example.adventure"", ""title"": ""This game"", ""subtitle"": """", ""iconImage"": """", ""type"": 1, ""sort"": 0, ""attr"": """", ""appid"": ""100""},
		{""bundle"": ""com.other.one"", ""title"": ""One"", ""subtitle"": ""the first"", ""iconImage"": """", ""type"": 1, ""sort"": 2, ""attr"": """", ""appid"": ""111""},
		{""bundle"": ""com.other.two"", ""title"": ""Two"", ""subtitle"": ""the second"", ""iconImage"": """", ""type"": 1, ""sort"": 1, ""attr"": """", ""appid"": ""222""},
		{""bundle"": ""com.other.three"", ""title"": ""Three"", ""subtitle"": ""a book"", ""iconImage"": """", ""type"": 2, ""sort"": 1, ""attr"": """", ""appid"": ""333""}]}";

	/// <summary>
	/// Port 0 makes the system pick a free port, which is released again for the caller to bind.
	/// </summary>
	static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Serves the items list once, on this machine.</summary>
	static string Serve(string body)
	{
		// HttpListener prefixes must end with a slash.
		string url = "http://127.0.0.1:" + FreePort() + "/items/";
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		listener.BeginGetContext(result =>
		{
			var context = listener.EndGetContext(result);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
			// One request is answered, then the listener stops.
			listener.Stop();
		}, null);
		return url;
	}

	static Transform Container { get { return GameObject.Find("sharePanel/container").transform; } }

	static void RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		// The response arrives on another thread, so frames are stepped against wall time, for up
		// to ten seconds.
		while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
		{
			Engine.Frame();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	[Fact]
	public void ItemsAreGroupedByTypeWithoutTheGamesOwn()
	{
		Player.Start(Serve(Items));
		RunUntil(() => Container.childCount > 0);

		Assert.Equal(2, Container.childCount);
		var first = Container.GetChild(0).Cast<Transform>().Select(t => t.name + ": " + t.Find("title").GetComponent<Text>().text + ", " + t.Find("subtitle").GetComponent<Text>().text);
		Assert.Equal(new[] { "com.other.two: Two, the second", "com.other.one: One, the first" }, first);
		Assert.Equal("com.other.three", Assert.Single(Container.GetChild(1).Cast<Transform>()).name);

		Player.Click("com.other.two");
		Assert.Single(Player.Lines("Application.OpenURL: market://details?id=com.other.two"));
	}

	[Fact]
	public void OnIPhoneAnItemOpensItsAppStorePage()
	{
		Player.Start(Serve(Items), RuntimePlatform.IPhonePlayer);
		RunUntil(() => Container.childCount > 0);

		Player.Click("com.other.three");
		Assert.Single(Player.Lines("Application.OpenURL: itms-apps://itunes.apple.com/app/id333"));
	}

	[Fact]
	public void AFailedLoadShowsTheNoInternetPanel()
	{
		// Nothing listens on this port, so the request fails.
		Player.Start("http://127.0.0.1:" + FreePort() + "/items/");
		RunUntil(() => Container.childCount > 0);
		Assert.Equal("noInternetPanel(Clone)", Container.GetChild(0).name);
	}

	[Fact]
	public void WithNoUrlNothingLoadsAndShareSendsTheStoreLink()
	{
		Player.Start();
		Engine.Run(1f);
		Assert.Equal(0, Container.childCount);

		Player.Click("shareButton");
		Assert.Contains("https://play.google.com/store/apps/details?id=" + Scenes.BundleId, Assert.Single(Player.Lines("GeneralSharing.ShareMessage")));
	}
}
