using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts and restarts the game as a player would, each test in a fresh data folder.
public static class Play
{
	// A first start on a new device: no saved progress.
	public static void Fresh()
	{
		Engine.dataPath = Path.Combine(Path.GetTempPath(), "tennis-tests", Guid.NewGuid().ToString("N"));
		Restart();
	}

	// Quits and starts the program again on the same device.
	public static void Restart()
	{
		Engine.Reset();
		Engine.echo = false;
		Global.musicaLoop = null;
		Global.analytics = null;
		Global.tournament = null;
		Global.player1 = Global.player2 = null;
		Global.level = 1;
		CameraEvents.isGameStarted = false;
		GoogleGPGS.Reset();
		FB.Reset();
		TwitterBridge.Posts.Clear();
		Global.mScores = new DGScores();
		Global.mSocial = new ZennoZa();
		DataStore.Load();
		Scenes.Register();
		Engine.LoadScene("menu_main");
		Engine.Run(1f);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Assert.True(Program.Run(c), c);
	}

	public static bool Reported(string text)
	{
		return Engine.Reports.Exists(r => r.Contains(text));
	}

	// What `look` prints.
	public static string Look()
	{
		StringWriter shown = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(shown);
		Program.Look();
		Console.SetOut(console);
		return shown.ToString();
	}

	// The tournament's own playRound, as a match ends.
	public static void Round(Tournament t, bool won)
	{
		typeof(Tournament).GetMethod("playRound", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t, new object[] { won });
	}
}
