/*
 * Wraps Google Play Games Services for leaderboards and achievements. Creating one starts the
 * plugin, and once it is initialised the user is logged in if needed. showRanking and
 * showAchievements open their screen directly when logged in. Otherwise they start a login and
 * subscribe a handler that removes itself and opens the screen after success. Scores and
 * achievements are sent only while logged in and are dropped otherwise.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class DGScores {

	// IDs para Google Play Games Services ScoreBoards
	public static string RANKING_PARTIDOS = "YOUR_LEADERBOARD_ID_PARTIDOS";
	public static string RANKING_TORNEOS = "YOUR_LEADERBOARD_ID_TORNEOS";
	
	// IDs para Google Play Games Services Achievements
	public static string LOGRO_THE_PERFECTIONIST = "YOUR_ACHIEVEMENT_ID_THE_PERFECTIONIST";
	public static string LOGRO_THE_PROFESSIONAL = "YOUR_ACHIEVEMENT_ID_THE_PROFESSIONAL";
	public static string LOGRO_NO_HANDS_NO_MATCH = "YOUR_ACHIEVEMENT_ID_NO_HANDS_NO_MATCH";
	public static string LOGRO_CHAMALEON = "YOUR_ACHIEVEMENT_ID_CHAMALEON";
	public static string LOGRO_MY_FIRST_TOURNAMENT = "YOUR_ACHIEVEMENT_ID_MY_FIRST_TOURNAMENT";
	public static string LOGRO_MY_SECOND_TOURNAMENT = "YOUR_ACHIEVEMENT_ID_MY_SECOND_TOURNAMENT";
	public static string LOGRO_MY_THIRD_TOURNAMENT = "YOUR_ACHIEVEMENT_ID_MY_THIRD_TOURNAMENT";
	public static string LOGRO_MY_FOURTH_TOURNAMENT = "YOUR_ACHIEVEMENT_ID_MY_FOURTH_TOURNAMENT";
	public static string LOGRO_MY_FIFTH_TOURNAMENT = "YOUR_ACHIEVEMENT_ID_MY_FIFTH_TOURNAMENT";
	public static string LOGRO_FINGER_MASTER = "YOUR_ACHIEVEMENT_ID_FINGER_MASTER";
	
	/// <summary>
	/// Set only in the two login-success handlers; the other methods check IsUserLoggedIn instead.
	/// </summary>
	public bool loggedIn;
	private GameCenterPlatform GCP;
	
	public DGScores ()
	{
		GoogleGPGSAgent.OnInitializationCompleted += new GoogleGPGSAgent.OnInitializationCompleted_Delegate (OnInitializationCompleted);
		// Initialisation starts here, so constructing a DGScores begins sign-in through
		// OnInitializationCompleted.
		GoogleGPGS.Instance ().Init ("YOUR_GOOGLE_PLAY_GAMES_APP_ID", string.Empty, GoogleUILayout.WINDOW, true, false, true);
	}
	
	private void OnInitializationCompleted ()
	{
		if (!GoogleGPGS.Instance ().IsUserLoggedIn ())
				GoogleGPGS.Instance ().Login ();
	}

	private void OnUserLoggedInRanking ()
	{
		Debug.Log ("OnUserLoggedInRanking() -> LOGIN GOOGLE PlAY GAMES SERVICES");
		loggedIn = true;
		// Unsubscribes itself, so the leaderboard opens only after the login it was requested for.
		GoogleGPGSAgent.OnUserLoggedIn -= OnUserLoggedInRanking;
		
		GoogleGPGS.Instance ().ShowAllLeaderboards ();
	}
	
	private void OnUserLoggedInAchievements ()
	{
		Debug.Log ("OnUserLoggedInRanking() -> LOGIN GOOGLE PlAY GAMES SERVICES");
		loggedIn = true;
		GoogleGPGSAgent.OnUserLoggedIn -= OnUserLoggedInAchievements;
		
		GoogleGPGS.Instance ().ShowAchievements ();
	}

	
	private void OnUserFailedToLogin (string e)
	{
		Debug.Log ("OnUserFailedToLogin() -> ERROR EN LOGIN " + e);
		// A failed login logs the error and starts another login at once, and this handler stays
		// subscribed.
		GoogleGPGS.Instance ().Login ();
	}

	public void showRanking ()
	{
		if (!GoogleGPGS.Instance ().IsUserLoggedIn ()) {
			Debug.Log ("EL USUARIO NO ESTA IDENTIFICADO EN GOOGLE PLAY GAMES SERVICES");
			GoogleGPGS.Instance ().Login ();
			GoogleGPGSAgent.OnUserFailedToLogIn += new GoogleGPGSAgent.OnUserFailedToLogIn_Delegate (OnUserFailedToLogin);
			GoogleGPGSAgent.OnUserLoggedIn += new GoogleGPGSAgent.OnUserLoggedIn_Delegate (OnUserLoggedInRanking);
		} else {
			Debug.Log ("EL USUARIO SI ESTA IDENTIFICADO EN GOOGLE PLAY GAMES SERVICES");
			GoogleGPGS.Instance ().ShowAllLeaderboards ();
		}
	}
	
	public void showAchievements ()
	{
		if (!GoogleGPGS.Instance ().IsUserLoggedIn ()) {
			Debug.Log ("EL USUARIO NO ESTA IDENTIFICADO EN GOOGLE PLAY GAMES SERVICES");
			GoogleGPGSAgent.OnUserFailedToLogIn += new GoogleGPGSAgent.OnUserFailedToLogIn_Delegate (OnUserFailedToLogin);
			GoogleGPGS.Instance ().Login ();
			GoogleGPGSAgent.OnUserLoggedIn += new GoogleGPGSAgent.OnUserLoggedIn_Delegate (OnUserLoggedInAchievements);
		} else {
			Debug.Log ("EL USUARIO SI ESTA IDENTIFICADO EN GOOGLE PLAY GAMES SERVICES");
			GoogleGPGS.Instance ().ShowAchievements ();
		}
	}
	
	public void reportScore (long scoreToReport, string rankingId)
	{		
		
		// Skipped when not logged in; nothing is queued for later.
		if (GoogleGPGS.Instance ().IsUserLoggedIn ()) {
			GoogleGPGS.Instance ().SubmitScore (rankingId, scoreToReport);
		}
		
	}
	
	public void reportAchievement (string logroID)
	{
		
		Debug.Log ("\t reportAchievement(" + logroID + ")");
		
		if (GoogleGPGS.Instance().IsUserLoggedIn()) {
			GoogleGPGS.Instance().UnlockAchievement(logroID);
		}
		
	}

	
}
