using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;

/// <summary>
/// Static state shared by every screen: the version, the levels, the participants, the current
/// match and tournament, and the music, analytics, scores and social services.
/// </summary>
public class Global
{
	// The free version: nothing switches it.
	public static readonly bool fullVersion = false;
	public static bool test = false;
	// Height of the ad banner, kept free at the bottom of each screen's ad containers.
	public static float adSize = 100f;

	public static int level = 1;
	public static string[] tournamentNames = { "Sunset Open", "Green Park Cup", "Red Clay Masters", "Harbour Indoor", "Grand Final" };
	public static List<Level> levels = new List<Level> {
		new Level(1, tournamentNames[0]), new Level(2, tournamentNames[1]), new Level(3, tournamentNames[2]),
		new Level(4, tournamentNames[3]), new Level(5, tournamentNames[4])
	};

	// The order is stored in saved games by index: new participants go at the end.
	public static List<Participant> participants = new List<Participant> {
		new Participant("catrina",   "Catrina Vega",    0.30f, 0.35f, 0.20f, 0.30f, 1, "esp", Participant.MUJER),
		new Participant("pablito",   "Pablo Ruedas",    0.35f, 0.30f, 0.25f, 0.35f, 1, "arg", Participant.HOMBRE),
		new Participant("moreau",    "Lucie Moreau",    0.30f, 0.30f, 0.30f, 0.25f, 1, "fra", Participant.MUJER),
		new Participant("okafor",    "Tunde Okafor",    0.40f, 0.25f, 0.30f, 0.40f, 1, "nga", Participant.HOMBRE),
		new Participant("wozniacki", "Karin Wozniacki", 0.55f, 0.60f, 0.45f, 0.50f, 2, "den", Participant.MUJER),
		new Participant("lindqvist", "Erik Lindqvist", 0.50f, 0.55f, 0.50f, 0.60f, 2, "swe", Participant.HOMBRE),
		new Participant("tanaka",    "Yui Tanaka",      0.60f, 0.55f, 0.40f, 0.45f, 2, "jpn", Participant.MUJER),
		new Participant("costa",     "Rui Costa",       0.50f, 0.50f, 0.55f, 0.55f, 2, "por", Participant.HOMBRE),
		new Participant("arazenka",  "Vika Arazenka",   0.75f, 0.70f, 0.65f, 0.80f, 3, "blr", Participant.MUJER),
		new Participant("brennan",   "Sean Brennan",    0.80f, 0.75f, 0.70f, 0.75f, 3, "irl", Participant.HOMBRE),
		new Participant("novak",     "Petra Novak",     0.70f, 0.80f, 0.75f, 0.70f, 3, "cze", Participant.MUJER),
		new Participant("schulz",    "Jonas Schulz",    0.85f, 0.70f, 0.80f, 0.85f, 3, "ger", Participant.HOMBRE)
	};

	public static Participant player1;
	public static Participant player2;
	public static Tournament tournament;
	public static AudioSource musicaLoop;
	public static GoogleAnalyticsV3 analytics;
	public static DGScores mScores = new DGScores();
	public static ZennoZa mSocial = new ZennoZa();

	static Global()
	{
		// The saved progress is read once, after the participants exist.
		DataStore.Load();
	}

	public static Participant getParticipant(int index)
	{
		return participants[index];
	}

	public static int getParticipantIndex(string alias)
	{
		return participants.FindIndex(p => p.alias == alias);
	}

	public static void resetParticipants()
	{
		foreach (Participant p in participants)
		{
			p.isUser = false;
			p.kickedOutInRound = Participant.NOT_KICKED;
		}
	}

	public static void showAds(MonoBehaviour caller)
	{
		Debug.Log("showAds -> " + caller.name);
		Advertisement.Show(null, new ShowOptions());
	}
}
