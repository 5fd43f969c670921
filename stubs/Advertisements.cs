// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is printed and finishes on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>Prints the ad now; the result callback gets Finished at the start of the next frame.</summary>
		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Engine.Report("Ads: showing ad");
			Action<ShowResult> cb = options != null ? options.resultCallback : null;
			if (cb != null) Engine.Later(() => cb(ShowResult.Finished));
		}
	}
}
