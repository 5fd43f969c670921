// Stand-in for the Google Analytics V3 plugin component: each call prints one line.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	// The tracker lives for the whole run, across scene changes.
	void Awake() { DontDestroyOnLoad(gameObject); }
	public void StartSession() { Engine.Report("Analytics: session started"); }
	public void LogScreen(string title) { Engine.Report("Analytics: screen " + title); }
	public void DispatchHits() { Engine.Report("Analytics: hits dispatched"); }
}
