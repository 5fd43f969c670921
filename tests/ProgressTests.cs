/*
 * Checks DataStore's progress across restarts, the stars and achievements awarded as tournament
 * rounds are won, and the reporting of scores and posts to the social services. NewTournament
 * stores the level and player first, because the tournament's user comes from Global.player1 read
 * back from the store. Win sets currentRound directly and plays one won round, so a test can jump
 * to any round without the earlier ones. Unlocked counts exact report lines, so a test can tell
 * one unlock from a repeated one.
 */
using UnityEngine;
using Xunit;

// Jobs 26-27: saved progress, scores, achievements and sharing.
public class ProgressTests
{
	/// <summary>
	/// Aliases of the players unlocked on a first run; all others start locked.
	/// </summary>
	static readonly string[] Free = { "wozniacki", "arazenka", "catrina" };

	static Tournament NewTournament(int level, string alias)
	{
		DataStore.setSavedLevel(level);
		DataStore.setSavedPlayer(Global.getParticipantIndex(alias));
		Global.player1 = DataStore.getSavedPlayer();
		return new Tournament(level);
	}

	static void Win(Tournament t, int fromRound)
	{
		t.currentRound = fromRound;
		Play.Round(t, true);
	}

	/// <summary>
	/// Exact equality keeps one id from matching a longer id that starts with it.
	/// </summary>
	static int Unlocked(string id) { return Engine.Reports.FindAll(r => r == "GPGS: achievement unlocked " + id).Count; }

	[Fact]
	public void DefaultsOnFirstRunAndSavedProgressComesBackInANewRun()
	{
		Play.Fresh();
		foreach (Participant p in Global.participants)
			Assert.Equal(System.Array.IndexOf(Free, p.alias) < 0, DataStore.isPlayerLocked(p.alias));
		// On a first run all five levels are open and have no stars.
		for (int lv = 1; lv <= 5; lv++)
		{
			Assert.False(DataStore.isLevelLocked(lv));
			Assert.Equal(0, DataStore.getLevelStars(lv));
		}

		Tournament t = NewTournament(3, "arazenka");
		t.currentRound = 4;
		DataStore.setSavedTournament(t);
		DataStore.markAsPlayed(8);
		DataStore.setLevelStars(2, 2);
		DataStore.partidosGanados = 5;
		DataStore.torneosGanados = 1;
		DataStore.setMuted(true);
		DataStore.Save();
		// Everything set here is written by Save and must come back after the restart.
		Play.Restart();

		Assert.True(DataStore.hasPlayedWith(8));
		Assert.False(DataStore.hasPlayedWith(0));
		Assert.Equal(2, DataStore.getLevelStars(2));
		Assert.Equal(5, DataStore.partidosGanados);
		Assert.Equal(1, DataStore.torneosGanados);
		Assert.True(DataStore.isMuted());
		Assert.True(DataStore.isSaved());
		Assert.Equal("arazenka", DataStore.getSavedPlayer().alias);
		Tournament back = DataStore.getSavedTournament();
		Assert.Equal(3, back.level);
		Assert.Equal(4, back.currentRound);
		// The bracket keeps its order, and its first participant is marked as the user again.
		Assert.Equal(System.Array.ConvertAll(t.participants, p => p.alias), System.Array.ConvertAll(back.participants, p => p.alias));
		Assert.True(back.participants[0].isUser);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DefaultsAreFreshAndANullSavedTournamentComesBackNull()
	{
		Play.Fresh();
		Assert.True(DataStore.isFirstTime());
		Assert.False(DataStore.isSaved());
		Assert.False(DataStore.isMuted());
		Assert.Equal(1, DataStore.getSavedLevel());
		Assert.Null(DataStore.getSavedTournament());
		Assert.Equal(0, DataStore.partidosGanados + DataStore.torneosGanados);
		Assert.False(PlayerPrefs.HasKey("save"));

		DataStore.setSavedTournament(NewTournament(2, "catrina"));
		DataStore.setFirstTime(false);
		// resetSavedGame drops the saved tournament, clears the saved flag and sets the level back
		// to 1, while the first-time flag stays false.
		DataStore.resetSavedGame();
		DataStore.Save();
		Play.Restart();
		Assert.Null(DataStore.getSavedTournament());
		Assert.False(DataStore.isSaved());
		Assert.False(DataStore.isFirstTime());
		Assert.Equal(1, DataStore.getSavedLevel());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StarsAfterRoundsSixSevenEightOnlyBetterKeptAchievementsOnce()
	{
		Play.Fresh();
		Tournament t = NewTournament(1, "catrina");
		// Winning round 4 earns no star; winning rounds 5, 6 and 7 gives one, two and three stars.
		Win(t, 4);
		Assert.Equal(0, DataStore.getLevelStars(1));
		Win(t, 5);
		Assert.Equal(1, DataStore.getLevelStars(1));
		Win(t, 6);
		Assert.Equal(2, DataStore.getLevelStars(1));
		Assert.Equal(0, Unlocked(DGScores.LOGRO_MY_FIRST_TOURNAMENT));
		Win(t, 7);
		Assert.Equal(3, DataStore.getLevelStars(1));
		Assert.Equal(1, Unlocked(DGScores.LOGRO_MY_FIRST_TOURNAMENT));
		// Later wins never lower the stars, and the first-tournament achievement is not reported
		// again.
		Win(t, 5);
		Win(t, 7);
		Assert.Equal(3, DataStore.getLevelStars(1));
		Assert.Equal(1, Unlocked(DGScores.LOGRO_MY_FIRST_TOURNAMENT));

		// With three stars on every level, winning the fifth tournament's final unlocks both its
		// own achievement and the master one.
		DataStore.setLevelStars(2, 3);
		DataStore.setLevelStars(3, 3);
		DataStore.setLevelStars(4, 3);
		Tournament last = NewTournament(5, "catrina");
		Win(last, 6);
		Assert.Equal(0, Unlocked(DGScores.LOGRO_FINGER_MASTER));
		Win(last, 7);
		Assert.Equal(1, Unlocked(DGScores.LOGRO_MY_FIFTH_TOURNAMENT));
		Assert.Equal(1, Unlocked(DGScores.LOGRO_FINGER_MASTER));
		Assert.Equal(0, Unlocked(DGScores.LOGRO_MY_SECOND_TOURNAMENT));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ScoresReachTheServiceOnlyWhenSignedInAndPostsReachFacebookAndTwitter()
	{
		Play.Fresh();
		GoogleGPGS.Reset();
		SocialUtil.reportScoreMatches(3);
		SocialUtil.reportPerfectionist();
		GoogleGPGS.Instance().Login();
		// Reports made before login are dropped; running the engine lets the login finish.
		Engine.Run(0.1f);
		Assert.Empty(GoogleGPGS.Scores);
		Assert.Empty(GoogleGPGS.Achievements);
		SocialUtil.reportScoreTournaments(2);
		SocialUtil.reportNoHands();
		// Scores are kept per leaderboard id.
		Assert.Equal(2, GoogleGPGS.Scores[DGScores.RANKING_TORNEOS]);
		Assert.Equal(new[] { DGScores.LOGRO_NO_HANDS_NO_MATCH }, GoogleGPGS.Achievements);

		Global.player2 = Global.getParticipant(5);
		SocialUtil.postMatch(SocialUtil.Network.Facebook, 6, 2);
		// Facebook posts only arrive after engine time runs.
		Assert.Empty(FB.Posts);
		Engine.Run(0.1f);
		SocialUtil.postTournament(SocialUtil.Network.Facebook, Global.levels[1]);
		SocialUtil.postMatch(SocialUtil.Network.Twitter, 1, 6);
		SocialUtil.postAchievement(SocialUtil.Network.Twitter, "The Professional");
		Assert.Equal(2, FB.Posts.Count);
		Assert.StartsWith("I won against Erik Lindqvist. Will you join me? |", FB.Posts[0]);
		Assert.StartsWith("I won a tournament in Green Park Cup. Will you join me? |", FB.Posts[1]);
		// Twitter posts arrive at once with the game link appended.
		Assert.Equal(new[] { "I lost against Erik Lindqvist. Will you join me? http://m.studio.example/fingertip",
			"The Professional http://m.studio.example/fingertip" }, TwitterBridge.Posts);
	}
}
