// Stand-in for the Google Play Games Services plugin (GoogleGPGS, its agent's events, GooglePlayGames.BasicApi).
using System.Collections.Generic;
using UnityEngine;

public enum GoogleUILayout { WINDOW }

/// <summary>The plugin's event source; the stand-in service raises these on a later frame.</summary>
public static class GoogleGPGSAgent
{
	public delegate void OnInitializationCompleted_Delegate();
	public delegate void OnUserLoggedIn_Delegate();
	public delegate void OnUserFailedToLogIn_Delegate(string error);

	public static event OnInitializationCompleted_Delegate OnInitializationCompleted;
	public static event OnUserLoggedIn_Delegate OnUserLoggedIn;
#pragma warning disable 0414 // never raised: sign-in here always succeeds
	public static event OnUserFailedToLogIn_Delegate OnUserFailedToLogIn;
#pragma warning restore 0414

	internal static void RaiseInitializationCompleted() { OnInitializationCompleted_Delegate d = OnInitializationCompleted; if (d != null) d(); }
	internal static void RaiseUserLoggedIn() { OnUserLoggedIn_Delegate d = OnUserLoggedIn; if (d != null) d(); }
	internal static void ClearHandlers() { OnInitializationCompleted = null; OnUserLoggedIn = null; OnUserFailedToLogIn = null; }
}

/// <summary>The sign-in and scores service. Sign-in always succeeds, one frame after it is asked for.</summary>
public class GoogleGPGS
{
	private static readonly GoogleGPGS instance = new GoogleGPGS();
	private static bool loggedIn;
	private static bool loginPending;
	private static int generation; // completions scheduled before a Reset are dropped

	/// <summary>Best score held per leaderboard id, in the order they first arrived.</summary>
	public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
	/// <summary>Unlocked achievement ids, in the order they were unlocked.</summary>
	public static readonly List<string> Achievements = new List<string>();

	public static GoogleGPGS Instance() { return instance; }

	/// <summary>Tests: signed out, nothing held, no pending completions, agent handlers cleared.</summary>
	public static void Reset()
	{
		loggedIn = false;
		loginPending = false;
		generation++;
		Scores.Clear();
		Achievements.Clear();
		GoogleGPGSAgent.ClearHandlers();
	}

	public void Init(string appId, string secondId, GoogleUILayout layout, bool option1, bool option2, bool option3)
	{
		Engine.Report("GPGS: init " + appId);
		int g = generation;
		Engine.Later(() => { if (g == generation) GoogleGPGSAgent.RaiseInitializationCompleted(); });
	}

	public bool IsUserLoggedIn() { return loggedIn; }

	/// <summary>Next frame: signed in, then OnUserLoggedIn. Calls made while one is pending join it.</summary>
	public void Login()
	{
		if (loginPending) return;
		loginPending = true;
		int g = generation;
		Engine.Later(() =>
		{
			if (g != generation) return;
			loginPending = false;
			loggedIn = true;
			Engine.Report("GPGS: signed in");
			GoogleGPGSAgent.RaiseUserLoggedIn();
		});
	}

	public void SubmitScore(string id, long score)
	{
		Engine.Report("GPGS: score " + score + " -> " + id);
		long held;
		if (!Scores.TryGetValue(id, out held) || score > held) Scores[id] = score;
	}

	public void UnlockAchievement(string id)
	{
		Engine.Report("GPGS: achievement unlocked " + id);
		if (!Achievements.Contains(id)) Achievements.Add(id);
	}

	public void ShowAllLeaderboards()
	{
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, long> kv in Scores) parts.Add(kv.Key + " " + kv.Value);
		Engine.Report("GPGS: leaderboards: " + (parts.Count == 0 ? "(none)" : string.Join(", ", parts)));
	}

	public void ShowAchievements()
	{
		Engine.Report("GPGS: achievements: " + (Achievements.Count == 0 ? "(none)" : string.Join(", ", Achievements)));
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>Placeholder so that `using GooglePlayGames.BasicApi;` resolves; nothing in it is used.</summary>
	public static class BasicApiPlaceholder { }
}
