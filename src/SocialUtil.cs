/*
 * Turns match and tournament results into share texts for Global.mSocial, and passes achievement
 * and ranking reports to Global.mScores using the matching DGScores constants. No state is kept;
 * every method reads the Global objects when it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialUtil
{
	public enum Network
	{
		Facebook,
		Twitter
	}
	
	public static void postMatch(Network net, int playerPoints, int opponentPoints)
	{
		string title = "Fingertip Tennis";
		// Won or lost comes from comparing points, and a tie reads as lost. Example: 2 against 1
		// gives "won".
		string description = "I " + (playerPoints > opponentPoints ? "won" : "lost" ) + " a match in Fingertip Tennis";
		// Reads Global.player2, so the current opponent must already be set.
		string caption = "I " + (playerPoints > opponentPoints ? "won" : "lost" ) + " against " + Global.player2.name + ". Will you join me?";
		post (net, title, description, caption);
	}
	
	public static void postTournament(Network net, Level level)
	{
		string title = "Fingertip Tennis";
		string description = "I won a tournament in Fingertip Tennis";
		string caption = "I won a tournament in " + level.name + ". Will you join me?";
		post(net, title, description, caption);
	}
	
	public static void postAchievement(Network net, string achievementTitle)
	{
		if (net == Network.Facebook)
		{
			Global.mSocial.postFacebook(achievementTitle);
		} 
		else if (net == Network.Twitter)
		{
			Global.mSocial.postTwitter(achievementTitle);
		}
	}
	
	public static void post(Network net, string title, string caption, string description)
	{
		if (net == Network.Facebook)
		{
			Global.mSocial.postFacebook(description);
		}
		else if (net == Network.Twitter)
		{
			Global.mSocial.postTwitter(description);
		}
	}
	
	/// <summary>
	/// Each report method forwards one fixed DGScores achievement id; what happens on repeated
	/// reports is up to mScores.
	/// </summary>
	public static void reportPerfectionist()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_THE_PERFECTIONIST);
	}
	
	public static void reportProfessional()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_THE_PROFESSIONAL);
	}
	
	public static void reportNoHands()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_NO_HANDS_NO_MATCH);
	}
	
	public static void reportChameleon()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_CHAMALEON);
	}
	
	public static void reportFirstTournament()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_MY_FIRST_TOURNAMENT);

	}
	
	public static void reportSecondTournament()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_MY_SECOND_TOURNAMENT);
	}
	
	public static void reportThirdTournament()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_MY_THIRD_TOURNAMENT);
	}
	
	public static void reportFourthTournament()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_MY_FOURTH_TOURNAMENT);
	}
	
	public static void reportFifthTournament()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_MY_FIFTH_TOURNAMENT);
	}
	
	public static void reportFingerMaster()
	{
        Global.mScores.reportAchievement(DGScores.LOGRO_FINGER_MASTER);
	}
	
	/// <summary>
	/// The two score reports differ only in the ranking id they target.
	/// </summary>
	public static void reportScoreMatches(long score)
	{
        Global.mScores.reportScore(score,DGScores.RANKING_PARTIDOS);
	}

	public static void reportScoreTournaments(long score)
	{
		Global.mScores.reportScore(score,DGScores.RANKING_TORNEOS);
	}

	public static void showAchievements ()
	{
		Global.mScores.showAchievements();
	}

	public static void showRankings ()
	{
		Global.mScores.showRanking();
	}
	
	private static void initFacebook()
	{
	}
}
