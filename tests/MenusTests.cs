/*
 * Drives the menu scenes end to end through Play's scripted commands, then checks the live views,
 * DataStore, Global and the engine reports after each step. Most tests start on a new device and
 * walk from tournament choice to player choice to the tournament screen, so each command depends
 * on the scene the one before it loaded. Tournament rounds are advanced with Play.Round instead of
 * played matches. Reopen then reloads the tournament screen to show the state a finished match
 * would leave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 9-18 and 3: tournament choice, player choice, purchase popup, tournament screen, continue.
public class MenusTests
{
	/// <summary>
	/// Looked up on every read rather than cached, because each scene load replaces the view
	/// objects and a stored reference would go stale.
	/// </summary>
	static LevelView Levels { get { return Object.FindObjectOfType<LevelView>(); } }
	static PlayerView Players { get { return Object.FindObjectOfType<PlayerView>(); } }
	static TournamentView Board { get { return Object.FindObjectOfType<TournamentView>(); } }
	/// <summary>
	/// Null until a player is selected; the locked-player test relies on it staying null.
	/// </summary>
	static Tournament T { get { return Global.tournament; } }

	/// <summary>
	/// With n of zero or less no command runs, so ToPlayers(1) and Pick(0) stay on the first entry.
	/// </summary>
	static void Times(int n, string command) { for (int i = 0; i < n; i++) Play.Do(command); }

	// A new device: the tournament choice, then tournament `level`'s player choice.
	static void ToPlayers(int level = 1)
	{
		Play.Fresh();
		Play.Do("call onPlay", "wait 1");
		// The choice opens on the first tournament, so level 1 needs no Next and level 3 needs
		// two.
		Times(level - 1, "call Next");
		// The wait lets the player choice scene finish loading before callers send commands to it.
		Play.Do("call Select", "wait 1");
	}

	// Browses to player `index` and selects it.
	static void Pick(int index)
	{
		// Browsing starts from the first player, so Pick(4) presses Next four times and lands on
		// index 4.
		Times(index, "call Next");
		Play.Do("call Select", "wait 1");
	}

	// Reopens the tournament screen, as after a match.
	static void Reopen()
	{
		Application.LoadLevel("menu_tournament");
		// Loading the scene directly skips the menus; running two seconds lets its start-up code
		// and animator settle before anything is checked.
		Engine.Run(2f);
	}

	static string Sprite(Image i) { return i.sprite.name; }

	[Fact]
	public void TournamentChoiceWrapsBothWaysWithNameStarsAndLock()
	{
		Play.Fresh();
		// Two stars are stored for level 2 before the menu opens, so the second tournament's star
		// row reads two on and one off.
		DataStore.setLevelStars(2, 2);
		Play.Do("call onPlay", "wait 1");
		Assert.Equal("Sunset Open", Levels.tournamentName.text);
		Play.Do("call Next");
		Assert.Equal("Green Park Cup", Levels.tournamentName.text);
		Assert.Contains("Image Star: star_on\nImage Star: star_on\nImage Star: star_off\n", Play.Look());
		Assert.Equal("SELECT", Levels.button_select.GetComponentInChildren<Text>().text);
		Assert.Equal("nivel2", Levels.escenario.transform.FindChild("Floor").GetComponent<Renderer>().material.mainTexture.name);
		// From the second tournament, four more presses pass the fifth and wrap to the first.
		Times(4, "call Next");
		Assert.Equal("Sunset Open", Levels.tournamentName.text);
		// Previous from the first tournament wraps to the last one.
		Play.Do("call Previous");
		Assert.Equal("Grand Final", Levels.tournamentName.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TournamentSelectSavesLevelAndBackReturnsToMenu()
	{
		Play.Fresh();
		// Both the back button and the escape key return from the tournament choice to the main
		// menu.
		Play.Do("call onPlay", "wait 1", "call onBack");
		Assert.Equal("menu_main", Application.loadedLevelName);
		Play.Do("call onPlay", "wait 1", "key escape");
		Assert.Equal("menu_main", Application.loadedLevelName);
		// Selecting the second tournament stores level 2 both in DataStore and in Global.level.
		Play.Do("call onPlay", "wait 1", "call Next", "call Select");
		Assert.Equal("menu_selectplayer", Application.loadedLevelName);
		Assert.Equal(2, DataStore.getSavedLevel());
		Assert.Equal(2, Global.level);
	}

	[Fact]
	public void PlayerChoiceWrapsBothWaysWithNameSkinFlagAndLock()
	{
		ToPlayers();
		Assert.Equal("Catrina Vega", Players.playerName.text);
		Assert.Equal("SELECT", Players.button_select.GetComponentInChildren<Text>().text);
		Assert.Equal("esp", Sprite(Players.flag));
		// The second player is locked, so its button offers the upgrade instead of SELECT.
		Play.Do("call Next");
		Assert.Equal("Pablo Ruedas", Players.playerName.text);
		Assert.Equal("textura_pablito", Players.finger.transform.FindChild("dedo_enemigo").GetComponent<Renderer>().sharedMaterial.mainTexture.name);
		Assert.Equal("GO PREMIUM", Players.button_select.GetComponentInChildren<Text>().text);
		// Two steps back from index 1 wrap past the first player to the last one, and Next from
		// the last wraps to the first.
		Times(2, "call Previous");
		Assert.Equal("Jonas Schulz", Players.playerName.text);
		Assert.Equal("ger", Sprite(Players.flag));
		Play.Do("call Next");
		Assert.Equal("Catrina Vega", Players.playerName.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SelectingOpenPlayerBuildsSavesMarksPlayedAndOpensTournament()
	{
		ToPlayers(2);
		// Level 2 with the fifth player: the user always sits at participants[0] of an
		// eight-player bracket, and the bracket is saved at once.
		Pick(4);
		Assert.Equal("menu_tournament", Application.loadedLevelName);
		Assert.Equal("wozniacki", Global.player1.alias);
		Assert.Same(Global.player1, T.participants[0]);
		Assert.True(Global.player1.isUser);
		Assert.Equal(8, T.participants.Length);
		Assert.Equal(T.participants.Select(p => p.alias), DataStore.getSavedTournament().participants.Select(p => p.alias));
		Assert.Equal(2, T.level);
		Assert.True(DataStore.hasPlayedWith(4));
		// Only one player has been played so far, so the achievement is not reported yet.
		Assert.False(Play.Reported(DGScores.LOGRO_CHAMALEON));

		// Once every player has been played: the chameleon achievement.
		for (int i = 0; i < 12; i++) if (i != 8) DataStore.markAsPlayed(i);
		// Escape leaves the tournament screen for the main menu; the commands then reopen the
		// tournament choice and pick the first tournament again.
		Play.Do("key escape", "call gotoMenu_selectlocation", "wait 1", "call Select", "wait 1");
		Pick(8);
		// Index 8 is the one player not marked above, so playing with it completes the set.
		Assert.Equal("arazenka", T.participants[0].alias);
		Assert.True(Play.Reported("GPGS: achievement unlocked " + DGScores.LOGRO_CHAMALEON));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LockedPlayerOpensPurchasePopupBuyOpensStoreBackReturns()
	{
		ToPlayers();
		// Select on a locked player opens the purchase popup instead of loading another scene.
		Play.Do("call Next", "call Select");
		Canvas popup = Players.popup.GetComponent<Canvas>();
		Assert.True(popup.enabled);
		// The main canvas stops taking touches while the popup is shown.
		Assert.False(Players.canvas.GetComponent<GraphicRaycaster>().enabled);
		Assert.Equal("menu_selectplayer", Application.loadedLevelName);
		Assert.Null(Global.tournament);
		// Buy reports opening the store page; hide closes the popup and gives touches back to the
		// canvas.
		Play.Do("call onBtBuy", "call hide");
		Assert.True(Play.Reported("Open URL: https://play.google.com/store/apps/details?id=com.briretec.fingertip"));
		Assert.False(popup.enabled);
		Assert.True(Players.canvas.GetComponent<GraphicRaycaster>().enabled);
		// The full version shakes a locked element instead, and it settles back level.
		Players.ShakeObject(Players.transform);
		Engine.Frame();
		Assert.NotEqual(0f, Players.transform.eulerAngles.z);
		Engine.Run(1f);
		Assert.Equal(0f, Players.transform.eulerAngles.z);
		// Back from the player choice returns to the tournament choice scene.
		Play.Do("call onBack");
		Assert.Equal("menu_selectlocation", Application.loadedLevelName);
	}

	[Fact]
	public void TournamentStartShowsOpponentsLeftAndChoosesThisRoundsOpponent()
	{
		ToPlayers();
		Pick(0);
		// In round one the opponent is participants[1].
		Assert.Same(T.participants[1], Global.player2);
		Assert.Equal(Global.player2.name, Board.opponentText.text);
		Assert.Equal("Catrina Vega", Board.playerText.text);
		// One cloned photo is shown for each opponent still waiting after this round, which is
		// participants from index 2 onward.
		Image[] photos = Board.anchor.GetComponentsInChildren<Image>().Where(i => i.name == "Photo(Clone)").ToArray();
		// Names are compared sorted because the photos' order is not checked.
		Assert.Equal(T.participants.Skip(2).Select(p => p.name).OrderBy(n => n), photos.Select(i => i.GetComponentInChildren<Text>().text).OrderBy(n => n));
		// Each photo's sprite is named after that participant's alias.
		Assert.All(photos, i => Assert.Equal(T.participants.Single(p => p.name == i.GetComponentInChildren<Text>().text).alias, Sprite(i)));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AfterWonRoundShowsBeatenOpponent()
	{
		ToPlayers();
		Pick(0);
		Participant beaten = Global.player2;
		// A won round makes the next opponent participants[2], shows the beaten one and sets the
		// animator's Next flag.
		Play.Round(T, true);
		Reopen();
		Assert.Equal(beaten.name, Board.lastOpponentText.text);
		Assert.True(Board.GetComponent<Animator>().GetBool("Next"));
		Assert.Same(T.participants[2], Global.player2);
		Assert.Empty(Engine.Errors);
	}

	// The final won, the app left before CONTINUE: the banner shows in the next run.
	[Fact]
	public void WonTournamentShowsBannerCountsSavesAndReports()
	{
		ToPlayers();
		Pick(0);
		// Seven won rounds finish the bracket, since each tournament has seven rounds.
		for (int i = 0; i < 7; i++) Play.Round(T, true);
		string finalist = T.getLastOpponent().name;
		DataStore.Save();
		// Clearing the participants' marks before Restart stands for a new process reading the
		// saved game.
		Global.resetParticipants();
		Play.Restart();
		Play.Do("call onPlay", "call onContinue", "wait 1");
		Assert.Empty(Engine.Errors);
		Assert.Equal(finalist, Board.opponentText.text);
		Assert.Equal("YOU WON!", Board.bannerText.text);
		Assert.True(Board.winnerBanner.gameObject.activeInHierarchy);
		Assert.Equal("EXIT", Board.buttonText.text);
		// The win is reported as a score of 1 on the tournaments ranking.
		Assert.True(Play.Reported("GPGS: score 1 -> " + DGScores.RANKING_TORNEOS));
		// The two-second wait gives the banner time to show before the Twitter button is pressed.
		Play.Do("wait 2", "call onBtTwitter");
		Assert.True(Board.btTwitter.activeSelf);
		Assert.Contains(TwitterBridge.Posts, p => p.StartsWith("I won a tournament in Sunset Open"));
		// A further restart shows the win counted and the saved game cleared.
		Play.Restart();
		Assert.Equal(1, DataStore.torneosGanados);
		Assert.False(DataStore.isSaved());
	}

	[Fact]
	public void ShareTournamentResultOnlyOnceOver()
	{
		ToPlayers();
		Pick(0);
		// Share buttons post nothing while the tournament is still running.
		Play.Do("call onBtFacebook", "call onBtTwitter");
		Assert.Empty(FB.Posts);
		Assert.Empty(TwitterBridge.Posts);
		// A lost round ends the tournament; the banner text stays empty for a loss, but sharing
		// now posts the loss message.
		Play.Round(T, false);
		Reopen();
		Assert.Equal("", Board.bannerText.text);
		Play.Do("call onBtFacebook", "call onBtTwitter", "wait 1");
		Assert.Contains(FB.Posts, p => p.StartsWith("I lost a tournament in Sunset Open. Will you join me?"));
		Assert.Contains(TwitterBridge.Posts, p => p.StartsWith("I lost a tournament in Sunset Open. Will you join me?"));
		Assert.Equal(0, DataStore.torneosGanados);
	}

	[Fact]
	public void SelectPlaysMatchOrLeavesOnceOverAndBackSaves()
	{
		ToPlayers();
		Pick(0);
		// An empty "game" scene is registered so onSelect has a scene to load.
		Engine.RegisterScene("game", () => { });
		Play.Do("call onSelect");
		Assert.Equal("game", Application.loadedLevelName);

		Application.LoadLevel("menu_tournament");
		// Escape from the tournament screen goes to the main menu and keeps the saved tournament.
		Play.Do("wait 1", "key escape");
		Assert.Equal("menu_main", Application.loadedLevelName);
		Assert.NotNull(DataStore.getSavedTournament());

		Play.Round(T, false);
		Reopen();
		// Once the tournament is lost, Select leads to the main menu instead of a match.
		Play.Do("call onSelect");
		Assert.Equal("menu_main", Application.loadedLevelName);
	}

	[Fact]
	public void ContinueAfterRestartBringsBackPlayerLevelAndRound()
	{
		ToPlayers(3);
		Pick(8);
		// One won round leaves currentRound at 2, which must survive the restart.
		Play.Round(T, true);
		string[] bracket = T.participants.Select(p => p.alias).ToArray();
		Play.Do("key escape");
		Global.resetParticipants(); // a new process: nobody is marked yet
		Play.Restart();
		// Continue rebuilds the saved bracket and marks its first participant as the user again.
		Play.Do("call onPlay", "call onContinue", "wait 1");
		Assert.Equal("menu_tournament", Application.loadedLevelName);
		Assert.Equal("arazenka", Global.player1.alias);
		Assert.Equal(3, Global.level);
		Assert.Equal(2, T.currentRound);
		Assert.Equal(bracket, T.participants.Select(p => p.alias));
		Assert.True(Global.player1.isUser);
		// Rounds 2 to 7 are the six still to play; winning them all makes the user the winner.
		for (int i = 2; i <= 7; i++) Play.Round(T, true);
		Assert.Same(Global.player1, T.getWinner());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BracketDrawsFameBandsWithoutRepeatsOrUserAndPlaysRounds()
	{
		Play.Fresh();
		// Sixty draws cycle each of the twelve players five times as the user.
		for (int n = 0; n < 60; n++)
		{
			DataStore.setSavedPlayer(n % 12);
			Global.player1 = Global.getParticipant(n % 12);
			Tournament t = new Tournament(1);
			Assert.Equal(7, t.rounds);
			Assert.Same(Global.player1, t.participants[0]);
			Assert.True(t.participants[0].isUser);
			// Opponents at indices 1 to 7 come in fixed fame bands: two of fame 1, three of fame
			// 2, two of fame 3.
			Assert.Equal(new[] { 1, 1, 2, 2, 2, 3, 3 }, t.participants.Skip(1).Select(p => p.fame));
			Assert.Equal(8, t.participants.Select(p => p.name).Distinct().Count());
			Assert.Single(t.participants, p => p.isUser);
		}
		// Reuses the user left by the last draw, player 59 % 12 = 11.
		Tournament won = new Tournament(1);
		// Opponents are captured before any round; each won round then makes the next of them the
		// last opponent and leaves one fewer.
		Participant[] opponents = won.getOpponentsLeft();
		Assert.Equal(7, opponents.Length);
		Assert.Null(won.getLastOpponent());
		for (int round = 1; round <= 7; round++)
		{
			Assert.Null(won.getWinner());
			Play.Round(won, true);
			Assert.Same(opponents[round - 1], won.getLastOpponent());
			Assert.Equal(7 - round, won.getOpponentsLeft().Length);
		}
		// After seven wins currentRound is 8, one past the last round.
		Assert.Equal(8, won.currentRound);
		Assert.Same(Global.player1, won.getWinner());

		Tournament lost = new Tournament(1);
		Play.Round(lost, true);
		Play.Round(lost, true);
		// Round r's opponent is participants[r], so losing round 3 makes participants[3] the
		// winner.
		Participant third = lost.participants[3];
		Play.Round(lost, false);
		Assert.Same(third, lost.getWinner());
	}
}
