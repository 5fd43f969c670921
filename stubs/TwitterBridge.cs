// Stand-in for the native Twitter share bridge: always available; a tweet is printed and kept.
using System.Collections.Generic;
using UnityEngine;

public static class TwitterBridge
{
	/// <summary>Every tweet shown, in order.</summary>
	public static readonly List<string> Posts = new List<string>();

	public static bool isTweeterAvailable() { return true; }

	public static void showTwitterFeed(string message)
	{
		Posts.Add(message);
		Engine.Report("Twitter post: " + message);
	}
}
