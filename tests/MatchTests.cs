/*
 * Drives a match through Play commands (call, swipe, wait, key) and Engine.RunUntil waits, then
 * checks the GUI texts, score, reports and saved data. The helpers at the top are shared by every
 * test: ToMatch and StartMatch reset and reach an open court, Swipe aims a serve at the box across
 * the court, and ToRally and PlayOut swipe in loops until a condition or the result.
 * BallStateCallsTheRules skips play and feeds serves, hits and bounces to a BallState built over
 * the scene's Referee.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Jobs 19-25: a match, from the serve to the result, and the rules of BallState and Referee.
public class MatchTests
{
	/// <summary>
	/// These lookups run on every access and are not cached, so after Fresh, Restart or a level
	/// load they return the objects of the scene loaded now.
	/// </summary>
	static GameGUI Gui { get { return Object.FindObjectOfType<GameGUI>(); } }
	static Referee Referee { get { return Object.FindObjectOfType<Referee>(); } }
	static Ball Ball { get { return Object.FindObjectOfType<Ball>(); } }
	static Participant P1 { get { return Global.player1; } }
	static Participant P2 { get { return Global.player2; } }
	/// <summary>
	/// The tests take this as the sign that input is open: false with no main camera, and false
	/// during the intro and the pause, as checked below.
	/// </summary>
	static bool Touches { get { return Camera.main != null && Camera.main.GetComponent<PhysicsRaycaster>().enabled; } }

	// A new player takes the first tournament and player, and selects the match on the tournament
	// screen; the seed makes the opponent's choices the same each run.
	static void ToMatch(int seed)
	{
		// Seeding after the reset means one seed gives the same Random values from the menu calls
		// onward.
		Play.Fresh();
		Random.InitState(seed);
		Play.Do("call onPlay", "call Select", "call Select", "call onSelect");
	}

	static void StartMatch(int seed = 3)
	{
		ToMatch(seed);
		// Fails the test if input does not open within the limit.
		Assert.True(Engine.RunUntil(() => Touches, 10));
	}

	static string Score()
	{
		// Points of the player first, then the opponent, e.g. "15-0" or "AD-40"; sets are read
		// apart with Program.Sets.
		return Program.Points(Gui.score_player) + "-" + Program.Points(Gui.score_opponent);
	}

	static void AddPoints(Participant p, int n)
	{
		// Each call is one point with no rally, so three calls take a side from 0 to 40.
		for (int i = 0; i < n; i++) Referee.addPoint(p);
	}

	/// <summary>
	/// The tests treat a kinematic ball as one waiting for the serve, and a moving one as in play.
	/// </summary>
	static bool Serving { get { return Ball.GetComponent<Rigidbody>().isKinematic; } }

	// A swipe of dy pixels; a serve goes toward the box across the court.
	static void Swipe(float dy)
	{
		// From the right side a 300 pixel serve is "swipe 64 300", from the left "swipe -64 300";
		// in a rally it is "swipe 0 300".
		Play.Do("swipe " + (Serving ? (Referee.serveRightSide ? 64 : -64) : 0) + " " + dy);
	}

	// Serves in until the opponent returns, and waits for its ball.
	static void ToRally()
	{
		while (Engine.RunUntil(() => Program.IsPlayersBall(Ball), 10) && Serving) Swipe(300);
	}

	// Swipes dy pixels at every ball until the result.
	static void PlayOut(float dy)
	{
		// At most 300 rounds; each waits up to 30 for the result or the player's ball, and swipes
		// only while no result is shown.
		for (int i = 0; i < 300 && Gui.wins.text == ""; i++)
			if (Engine.RunUntil(() => Gui.wins.text != "" || Program.IsPlayersBall(Ball), 30) && Gui.wins.text == "") Swipe(dy);
	}

	[Fact]
	public void MatchStartsOnTheChosenCourtAfterTheAdAndTheIntro()
	{
		ToMatch(3);
		Play.Do("wait 1.6");
		Assert.Equal("game", Application.loadedLevelName);
		// The reports are counted, so one ad more or fewer on the way in fails this.
		Assert.Equal(2, Engine.Reports.FindAll(r => r == "Ads: showing ad").Count);
		// Same, not Equal: the court's collider holds the very material loaded from Resources.
		Assert.Same(Resources.Load<PhysicMaterial>("Materials/nivel1"), GameObject.Find("campo").GetComponent<Collider>().material);
		Assert.Equal("nivel1", GameObject.Find("campo").GetComponent<Renderer>().sharedMaterial.mainTexture.name);
		Assert.True(GameObject.Find("Field").transform.FindChild("nivel1(Clone)").childCount > 0);
		Assert.Equal(P1.name, Gui.photo_player.GetComponentInChildren<Text>().text);
		Assert.Equal(P2.name, Gui.photo_opponent.GetComponentInChildren<Text>().text);
		Assert.Equal(P2.alias, Gui.photo_opponent.transform.FindChild("Photo").GetComponent<Image>().sprite.name);
		Assert.True(Camera.main.GetComponent<Animation>().IsPlaying("intro"));
		// At 1.6 the intro still blocks input; three more seconds open it.
		Assert.False(Touches);
		Play.Do("wait 3");
		Assert.True(Touches);
		Assert.True(Play.Reported("Analytics: screen Game_Level_1"));
		// The menu's music loop came along, faded out, and the crowd applauded.
		Assert.False(Global.musicaLoop.isPlaying);
		Assert.True(Play.Reported("Sound: applause"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ServeAndRallyBySwipingWithTutorialAndSpeed()
	{
		StartMatch();
		Player player = Object.FindObjectOfType<Player>();
		Assert.True(player.Tutorial.activeSelf);
		// The hint restarts itself every 2 s while the serve waits; its ball still emits 5 a frame.
		Play.Do("wait 5");
		int emitted = player.TutorialBall.emitted;
		Engine.Frame();
		// The emission rate is measured over a single frame after the hint has restarted itself.
		Assert.Equal(5, player.TutorialBall.emitted - emitted);
		Play.Do("swipe 64 300");
		Assert.False(player.Tutorial.activeSelf);
		// The speed text must parse as an integer; a 300 pixel serve reads between 100 and 200.
		Assert.InRange(int.Parse(GameObject.Find("Tennis_Speedtracker").GetComponentInChildren<TextMesh>().text), 100, 200);
		Assert.Equal(CourtArea.OpponentServiceRight, Ball.getGameAreaBelowPoint(Ball.landingPoint));
		ToRally();
		Play.Do("swipe 0 300");
		Assert.Same(P2, Ball.getPlayerOnAreaBelowPoint(Ball.landingPoint));
		Assert.Empty(Engine.Errors);
	}

	// Now and then the opponent's return is a high ball that bounces up near the net: a swipe smashes it.
	[Fact]
	public void SmashAfterTheOpponentsHighBall()
	{
		StartMatch();
		bool smash = false;
		// With |= a smash seen once stays seen: a log line starting "NM ->" while the ball is in
		// the spike area and above 0.7.
		LogCallback hit = (m, s, t) => smash |= m.StartsWith("NM ->") && Ball.isInSpikeArea && Ball.transform.position.y > 0.7f;
		Application.logMessageReceived += hit;
		try
		{
			// Stops at the first smash, after 60 swipes, or when the player's ball does not come
			// within 10.
			for (int i = 0; i < 60 && !smash && Engine.RunUntil(() => Program.IsPlayersBall(Ball), 10); i++) Swipe(300);
		}
		finally
		{
			// Removing the handler in finally keeps it from firing in later tests even when a wait
			// throws.
			Application.logMessageReceived -= hit;
		}
		Assert.True(smash);
		Assert.Same(P2, Ball.getPlayerOnAreaBelowPoint(Ball.landingPoint));
	}

	[Fact]
	public void OpponentReturnsAndServesItsOwnSets()
	{
		StartMatch();
		ToRally();
		// The player serves this set: a ball in play on the player's side is the opponent's return.
		Assert.True(Program.IsPlayersBall(Ball) && !Serving);
		Assert.Same(P1, Referee.servePlayer);

		// A fresh match: three points and an out called on P2 end the first set 4-0 for P1, and
		// the serve passes to P2.
		StartMatch();
		AddPoints(P1, 3);
		Referee.takeAction(RefereeAction.Out, P2, false);
		Assert.Same(P2, Referee.servePlayer);
		Assert.True(Engine.RunUntil(() => Program.IsPlayersBall(Ball), 10));
		Assert.Equal(CourtArea.PlayerServiceRight, Ball.getGameAreaBelowPoint(Ball.transform.position));
		Play.Do("swipe 0 300");
		Assert.Same(P2, Ball.getPlayerOnAreaBelowPoint(Ball.landingPoint));
		Assert.False(Play.Reported("Sound: fault"));
	}

	[Fact]
	public void LineCallsFromTheBounces()
	{
		StartMatch();
		// A 1200 pixel swipe is too long; the second such serve is a double fault, giving 0-15.
		Play.Do("swipe 64 1200");
		Assert.Equal("FAULT", Gui.state.text);
		Play.Do("wait 3", "swipe 64 1200", "wait 1");
		Assert.Equal("0-15", Score());
		Assert.True(Play.Reported("Sound: 0-15 in 1.5 s"));
		// After a point the camera turns to the opponent and the crowd applauds.
		Assert.Equal(20f, Camera.main.fieldOfView);
		Assert.True(Play.Reported("Sound: applause"));
		ToRally();
		Assert.Equal(60f, Camera.main.fieldOfView);
		// Kept so the out can be shown to have changed the opponent's points.
		string lost = Program.Points(Gui.score_opponent);
		Play.Do("swipe 0 1200", "wait 1");
		Assert.Equal("OUT", Gui.state.text);
		Assert.NotEqual(lost, Program.Points(Gui.score_opponent));
		foreach (string call in new[] { "fault", "out" }) Assert.True(Play.Reported("Sound: " + call));
	}

	// The first serve of a match, swiped as the README says: it clips the net's top and drops into the box.
	[Fact]
	public void LetWhenTheServeClipsTheNetAndLandsInTheBox()
	{
		Play.Fresh();
		// The same menu calls as ToMatch but with no fixed seed, then the serve swiped at once.
		Play.Do("call onPlay", "call Select", "call Select", "call onSelect", "swipe 40 228");
		Assert.Equal("LET", Gui.state.text);
		Assert.True(Play.Reported("Sound: let"));
		Assert.Equal("0-0", Score());
		Assert.False(Referee.canLet);
	}

	[Fact]
	public void BallStateCallsTheRules()
	{
		StartMatch();
		// With the second argument true the box that counts is OpponentServiceRight; with false it
		// is OpponentServiceLeft.
		BallState s = new BallState(Referee);
		s.serve(P1, true);
		s.bounce(CourtArea.OpponentServiceRight);
		Assert.Same(P2, s.responsiblePlayer);
		// A second bounce deep on the receiver's side after a good serve is IN, and P1 scores.
		s.bounce(CourtArea.OpponentBack);
		Assert.Equal("IN", Gui.state.text);
		Assert.Equal("15-0", Score());

		s.serve(P1, false);
		s.bounce(CourtArea.Net);
		s.bounce(CourtArea.OpponentServiceLeft);
		Assert.Equal("LET", Gui.state.text);
		s.serve(P1, false);
		s.bounce(CourtArea.OpponentServiceRight);
		// Wrong box for this serve: a first fault, so the score holds at 15-0.
		Assert.Equal("FAULT", Gui.state.text);
		Assert.Equal("15-0", Score());
		s.serve(P1, false);
		s.bounce(CourtArea.Net);
		// The next serve clips the net and drops on the server's own side: the second fault, so P2
		// scores.
		s.bounce(CourtArea.PlayerServiceLeft);
		Assert.Equal("15-15", Score());

		s.serve(P2, true);
		// P2 serves, P1's return hits the net and falls in PlayerBack: OUT against P1, 15-30.
		s.hit(P1);
		s.bounce(CourtArea.Net);
		s.bounce(CourtArea.PlayerBack);
		Assert.Equal("OUT", Gui.state.text);
		Assert.Equal("15-30", Score());

		s.hit(P2);
		s.bounce(CourtArea.PlayerServiceLeft);
		// Sixteen stay calls stand for the ball resting after its one bounce on P1's side; it is
		// judged IN for P2.
		for (int i = 0; i < 16; i++) s.stay();
		Assert.Equal("IN", Gui.state.text);
		Assert.Equal("15-40", Score());
		// A good serve that comes to rest in the box without bouncing again is judged too.
		s.serve(P1, true);
		s.bounce(CourtArea.OpponentServiceRight);
		for (int i = 0; i < 16; i++) s.stay();
		Assert.Equal("30-40", Score());
		s.serve(P1, true);
		// A serve that never bounces is not judged, however long it rests.
		for (int i = 0; i < 50; i++) s.stay();
		Assert.Equal("30-40", Score());
	}

	[Fact]
	public void RefereeScoresDeuceAdvantageSetsAndMatch()
	{
		StartMatch();
		AddPoints(P1, 3);
		AddPoints(P2, 3);
		Engine.Frame();
		// A frame passes before the reads and report checks.
		Assert.Equal("40-40", Score());
		Assert.True(Play.Reported("Sound: deuce in 1.5 s"));
		AddPoints(P1, 1);
		Engine.Frame();
		Assert.Equal("AD-40", Score());
		Assert.True(Play.Reported("Sound: advantage in 1.5 s"));
		AddPoints(P2, 1);
		Assert.Equal("40-40", Score());
		AddPoints(P1, 2);
		// 40-40, AD-40, back to 40-40, then two points: the set is won, the score resets and P1
		// has one set.
		Assert.Equal("0-0", Score());
		Assert.Equal(1, Program.Sets(Gui.score_player));
		Assert.False(DataStore.isFirstTime());
		Assert.False(Play.Reported(DGScores.LOGRO_THE_PERFECTIONIST));

		// One fault scores nothing; the second gives P1 the point.
		Referee.takeAction(RefereeAction.Fault, P2, false);
		Assert.Equal("0-0", Score());
		Referee.takeAction(RefereeAction.Fault, P2, false);
		Assert.Equal("15-0", Score());
		AddPoints(P1, 3);
		// Two sets end the match.
		Assert.Equal(2, Program.Sets(Gui.score_player));
		Assert.Equal("You Win!", Gui.wins.text);
		Assert.True(Play.Reported(DGScores.LOGRO_THE_PERFECTIONIST));
		// P2 won points in this match, so the professional report is absent.
		Assert.False(Play.Reported(DGScores.LOGRO_THE_PROFESSIONAL));
	}

	[Fact]
	public void PerfectMatchIsReportedAsProfessional()
	{
		StartMatch();
		// Seven points and an out are two 4-0 sets with no point for P2.
		AddPoints(P1, 7);
		Referee.takeAction(RefereeAction.Out, P2, false);
		Assert.True(Play.Reported(DGScores.LOGRO_THE_PROFESSIONAL));
		Assert.Equal(2, Engine.Reports.FindAll(r => r.Contains(DGScores.LOGRO_THE_PERFECTIONIST)).Count);
		// No serve follows the match point: the ball stays locked and the round is recorded once.
		Engine.Run(90);
		// After 90 frames the ball is still locked and the round has advanced only once.
		Assert.True(Ball._locked);
		Assert.Equal(2, Global.tournament.currentRound);
	}

	[Fact]
	public void WinningBySwipesRecordsTheRoundAndContinuesToTheTournament()
	{
		StartMatch();
		PlayOut(300);
		Assert.Equal("You Win!", Gui.wins.text);
		Assert.Equal(2, Global.tournament.currentRound);
		Assert.Equal(1, DataStore.partidosGanados);
		Assert.True(Play.Reported("GPGS: score 1 -> " + DGScores.RANKING_PARTIDOS));
		// The two share calls put their messages in FB.Posts and TwitterBridge.Posts.
		Play.Do("call onBtFacebook", "call onBtTwitter", "wait 1");
		Assert.True(Play.Reported("Sound: menu_music in 0.75 s"));
		Assert.Contains(FB.Posts, x => x.Contains("I won against " + P2.name));
		Assert.Contains(TwitterBridge.Posts, x => x.StartsWith("I won against " + P2.name));
		Play.Do("call onContinueWin");
		Assert.Equal("menu_tournament", Application.loadedLevelName);
		// After a restart the win and the tournament round are read back from saved data.
		Play.Restart();
		Assert.Equal(1, DataStore.partidosGanados);
		Assert.Equal(2, DataStore.getSavedTournament().currentRound);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LosingByLongSwipesEndsInTheMenu()
	{
		StartMatch();
		PlayOut(1200);
		Assert.Equal("You Lose", Gui.wins.text);
		Assert.True(Play.Reported(DGScores.LOGRO_NO_HANDS_NO_MATCH));
		Assert.Equal(0, DataStore.partidosGanados);
		Play.Do("wait 3", "call onContinueWin");
		Assert.Equal("menu_main", Application.loadedLevelName);
	}

	[Fact]
	public void WonMatchLeftFromTheResultComesBackPlayed()
	{
		StartMatch();
		// Eight points are two 4-0 sets, a win; escape then leaves from the result screen.
		AddPoints(P1, 8);
		Play.Do("key escape", "wait 1");
		Assert.Equal("menu_main", Application.loadedLevelName);
		Play.Restart();
		Assert.Equal(2, DataStore.getSavedTournament().currentRound);
	}

	[Fact]
	public void PauseResumeAndExit()
	{
		StartMatch();
		Play.Do("key escape");
		// Escape pauses: time stops and input closes.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Gui.exit.gameObject.activeSelf);
		Assert.False(Touches);
		Play.Do("call togglePause");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Touches);
		Assert.False(Gui.exit.gameObject.activeSelf);
		Assert.True(Gui.fingerTrail.enabled);
		// An application pause and resume leaves the game paused.
		Play.Do("pause", "resume");
		Assert.Equal(0f, Time.timeScale);
		Play.Do("call onExit");
		Assert.Equal("menu_main", Application.loadedLevelName);
	}
}
