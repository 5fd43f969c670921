// Stand-in for the Facebook SDK (FB, FBResult): init and login succeed a frame later; posts are printed and kept.
using System.Collections.Generic;
using UnityEngine;

public class FBResult
{
	public FBResult(string error) { Error = error; }
	/// <summary>Null when the call succeeded.</summary>
	public string Error { get; private set; }
}

public static class FB
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	private static int generation; // completions scheduled before a Reset are dropped

	public static bool IsLoggedIn { get; private set; }
	/// <summary>Every post made, as printed after "Facebook post: ".</summary>
	public static readonly List<string> Posts = new List<string>();

	/// <summary>Tests: logged out, nothing recorded, pending completions dropped.</summary>
	public static void Reset() { IsLoggedIn = false; Posts.Clear(); generation++; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		int g = generation;
		Engine.Later(() => { if (g == generation && onInitComplete != null) onInitComplete(); });
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		int g = generation;
		Engine.Later(() =>
		{
			if (g != generation) return;
			IsLoggedIn = true;
			Engine.Report("Facebook: logged in");
			if (callback != null) callback(new FBResult(null));
		});
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
		string picture, string mediaSource, string actionName, string actionLink, string reference,
		Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		string post = linkDescription + " | " + picture;
		Posts.Add(post);
		Engine.Report("Facebook post: " + post);
		if (callback != null) callback(new FBResult(null));
	}
}
