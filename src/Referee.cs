/*
 * Keeps score for a match made of sets, each decided by one game's 0-15-30-40 score, where the
 * first to two sets wins. takeAction receives each call (In, Out, Fault, Let) for a participant,
 * awards points through addPoint, shows and voices the call, and schedules the next serve.
 * addPoint and processScoreState move the Score values and detect a set win, which goes to winSet;
 * winSet either starts a new set or ends the match through gameGui.win. Scores, set counts, fault
 * and let state and the achievement flags are fields shared by all of these.
 */
using System;
using UnityEngine;

/// <summary>
/// Each dictionary type closes the generic EditableDictionary over concrete types and is marked
/// Serializable so Unity can store it on the component.
/// </summary>
[Serializable]
public class AudioPuntosDictionary : EditableDictionary< string, AudioClip > {}

[Serializable]
public class AudioScoreDictionary : EditableDictionary< Score, AudioClip > {}

[Serializable]
public class AudioActionDictionary : EditableDictionary< RefereeAction, AudioClip > {}

public class Referee : MonoBehaviour 
{
	public GameGUI gameGui;
	public Ball ball;
	
	public Camera cam;
	public GameObject opponent;
	
    /// <summary>
    /// Decides whose score sayScore reads first; winSet swaps it after each set that does not end
    /// the match.
    /// </summary>
    public Participant servePlayer;
    /// <summary>
    /// Faults in the current point; the second one gives the point to the other player. addPoint
    /// and startNewSet reset it to 0.
    /// </summary>
    public int serveFaults;
    public bool serveRightSide;
	
    public AudioActionDictionary actionAudios;

	GameObject speedTracker;							// Velocimentro
	Escenario scenario;									
	Audience audience;									// publico
	
	/// <summary>
	/// Sets won by each side; reaching 2 ends the match and stops further serves.
	/// </summary>
	int player1SetPoints;
    int player2SetPoints;
    Score player1Score;
    Score player2Score;
    
    float maxSpeed;                                     // velocidad maxima de la bola
    
    // Diccionario de audios de las puntuaciones.
    public AudioPuntosDictionary puntosDic;
    
    // Audio para cuando el usuario gana el partido.
    public AudioClip youWinClip;
    
    // Audio para cuando el usuario pierde el partido.
    public AudioClip youLoseClip;
    
    // Property que empieza por true que indica si se puede querer, es decir,
    // cuando el primer fault se ha dado y el segundo no.
    public bool canLet = true;   
    
    // Indica si el jugador no ha perdido ni un punto en todo el partido.
    bool perfectMatch = true;
    
    // Indica que ningún span del primer set se ha marcado en fault o out.
    bool perfectAceSet = true;
	
	// Use this for initialization
	void Start () {
		startNewMatch();
		speedTracker = GameObject.Find("Tennis_Speedtracker");
		audience = GameObject.Find ("Audience").GetComponent<Audience>();
		scenario = GameObject.Find ("Field").GetComponent<Escenario>();
		audience.ball = ball;
	}
	
	/// <summary>
	/// The point, if any, always goes to the player other than a_player. Example: Fault, Fault
	/// gives serveFaults 2, so the point is awarded.
	/// </summary>
	public void takeAction(RefereeAction a_action, Participant a_player, bool isAce)
	{
        // Any In that is not an ace spoils the perfect-ace flag for this set.
        if (a_action == RefereeAction.In && !isAce)
        {
            perfectAceSet = false;
        }
		// The ball is locked on every call, and the serve Invoke below reopens play 3 s later,
		// unless the point ended the match.
		ball.lockBall();
		
		if (a_action == RefereeAction.Out || a_action == RefereeAction.In)
		{
			addPoint(getOtherPlayer(a_player));
		}
        if (a_action == RefereeAction.Fault)
        {
            serveFaults++;
            canLet = false;
            if (serveFaults == 2)
            {
                addPoint(getOtherPlayer(a_player));
            }
        }
        // A Let is free only while canLet is true. After a fault, or after an earlier let in the
        // same point, it counts as a fault. Example: Let, Let, Fault gives serveFaults 1 then 2,
        // and the point is awarded.
        if (a_action == RefereeAction.Let)
        {
            if(!canLet)
            {
                serveFaults++;
                if (serveFaults == 2)
                {
                    addPoint(getOtherPlayer(a_player));
                }
            }
            canLet = false;
        }
		
        switch (a_action)
        {
            case RefereeAction.Out:
                gameGui.ShowState("OUT");
                break;
            case RefereeAction.In:
                gameGui.ShowState("IN");
                break;
            case RefereeAction.Let:
                gameGui.ShowState("LET");
                break;
            case RefereeAction.Fault:
                gameGui.ShowState("FAULT");
                break;
        }
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(actionAudios[a_action]);
		
        // Once either side has two sets the match is over, so no next serve is scheduled.
        if (player1SetPoints < 2 && player2SetPoints < 2)
        {
            Invoke("serve", 3f);
        }
	}
	
	public Participant getOtherPlayer(Participant a_player)
	{
		// Compares by reference against the two Global players; anything other than player1 maps
		// to player1.
		return (a_player == Global.player1 ? Global.player2 : Global.player1);
	}
	
	public void addPoint(Participant a_player)
	{
		serveFaults = 0;
        canLet = true;
        // Serving side alternates on every point; startNewSet puts it back on the right.
        serveRightSide = !serveRightSide;

		if(a_player == Global.player1)
		{
			// Adds one to the enum value; processScoreState then resolves deuce and set wins from
			// the result.
			player1Score = player1Score + 1;
		} else {         
			player2Score = player2Score + 1;
		}
		
		// Must run before the scoreboard and voice updates: a set win inside it resets both scores
		// to Zero, so those updates then show 0-0.
		processScoreState();
		if (a_player == Global.player1)
		{
			// The celebration scene plays only when this point did not end the match.
			if (player1SetPoints < 2)
			{
				Invoke ("playerWinScene", 1);
			}
		} else {
			if (player2SetPoints < 2)
			{
				Invoke ("opponentWinScene", 1);
			}
		}
		updateScoreSign();
		sayScore ();
	}
	
	
	private void sayScore()
	{
		Score servePlayerScore, otherPlayerScore;
		
		if (servePlayer == Global.player1)
		{
			servePlayerScore = player1Score;
			otherPlayerScore = player2Score;
		} 
		else 
		{
			servePlayerScore = player2Score;
			otherPlayerScore = player1Score;
		}
		
        string key = string.Empty;
        // Builds the key with the server's score first. Example: server Thirty, receiver Fifteen
        // gives "30-15".
        if (servePlayerScore == Score.Fifteen) key+= "15-";
        else if (servePlayerScore == Score.Thirty) key+= "30-";
        else if (servePlayerScore == Score.Forty) key+= "40-";
        else if (servePlayerScore == Score.Zero) key+= "0-";
        if (otherPlayerScore == Score.Zero) key+= "0";
        else if (otherPlayerScore == Score.Fifteen) key+= "15";
        else if (otherPlayerScore == Score.Thirty) key+= "30";
        else if (otherPlayerScore == Score.Forty) key+= "40";
        // Equal Forty overrides the key with "deuce", and any AD with "advantage".
        if (servePlayerScore == otherPlayerScore && servePlayerScore == Score.Forty)
            key = "deuce";
        else if (servePlayerScore == Score.AD || otherPlayerScore == Score.AD)
            key = "advantage";
        AudioSource[] audioSources = GetComponents<AudioSource>();
        // Keys with no clip in puntosDic stay silent; the first AudioSource is used for these
        // calls.
        if (puntosDic.ContainsKey(key))
        {
            audioSources[0].clip = puntosDic[key];
            audioSources[0].PlayDelayed(1.5f);
        }
	}
	
	private void opponentWinScene()
	{
		cam.GetComponent<CameraEvents>().lookOpponent(2f);
		opponent.GetComponent<Opponent>().win();
        audience.Applause();
	}

	private void playerWinScene()
	{
		cam.GetComponent<CameraEvents>().lookOpponent(2f);
		opponent.GetComponent<Opponent>().lose();		
        audience.Applause();
	}

	
	private void processScoreState ()
	{
		// Both at AD means deuce again, so both drop back to Forty.
		if (player1Score == Score.AD && player2Score == Score.AD)
		{
			player1Score = Score.Forty;
			player2Score = Score.Forty;
		}
		
        // Any point for player2 ends both the perfect-set and the perfect-match runs.
        if (player2Score != Score.Zero)
        {
            perfectAceSet = false;
            perfectMatch = false;
        }
        
		if (isWin (player1Score, player2Score)) {
			winSet (Global.player1);		
		} else if (isWin (player2Score, player1Score)) {
			winSet (Global.player2);
		}
		
	}
	
	private bool isWin(Score playerScore, Score opponentScore)
	{
		// Example: AD against Thirty wins, while AD against Forty does not.
		return playerScore == Score.Win || 
			(playerScore == Score.AD && opponentScore != Score.Forty);
	}
	
	private void winSet(Participant a_player)
	{
        ball.lockBall();
		if (a_player == Global.player1)
		{
			this.player1SetPoints++;
		} else {
			this.player2SetPoints++;
		}
		updateScoreSign ();


        // Perfectionist needs player1 to win a set in which every In was an ace and player2 scored
        // nothing.
        if (a_player == Global.player1 && perfectAceSet)
        {
            SocialUtil.reportPerfectionist();
        }
        DataStore.setFirstTime(false);

		if (player1SetPoints == 2 || player2SetPoints == 2)
		{
			//end match
            if (a_player == Global.player1 && perfectMatch)
            {
                SocialUtil.reportProfessional();
            }
			if (a_player == Global.player2)
            {
                SocialUtil.reportNoHands();
            }
            gameGui.win(a_player);
            // The ball is held locked here so takeAction's skipped serve leaves play closed.
            ball._locked = true;
		} else {
			// The serve passes to the other player for the new set.
			servePlayer = (servePlayer == Global.player1 ? Global.player2 : Global.player1);
			startNewSet();
		}
        
	}
	
	private string getScoreAsString(Participant a_player)
	{
		Score score;
		
		if (a_player == Global.player1)
		{
			score = player1Score;	
		} else {
			score = player2Score;
		}
		
		switch(score)
		{
		case Score.Zero:
			return "0";
		case Score.Fifteen:
			return "15";
		case Score.Thirty:
			return "30";
		case Score.Forty:
			return "40";
        case Score.AD:
            return "AD";
        case Score.Win:
            return "AD";
		default:
			return "0";
		}
	}
	
	
	private void updateScoreSign()
	{
		gameGui.setScores(getScoreAsString(Global.player1), getScoreAsString(Global.player2));
		gameGui.setSetPoints(player1SetPoints, player2SetPoints);
	}
	
	private void startNewSet()
	{
		player1Score = Score.Zero;
		player2Score = Score.Zero;
		// Each set restarts with the serve from the right, no faults and a fresh perfect-ace flag.
		serveRightSide = true;
		serveFaults=0;
        perfectAceSet = true;
		
		updateScoreSign();
	}
	
	private void startNewMatch()
	{
		startNewSet ();
		// player1 serves first; the intro animations then lead to introReady.
		servePlayer = Global.player1;
		// Reproducimos el ataque de la cámara
		cam.GetComponent<Animation>().Play("intro");
		opponent.GetComponent<Animation>().Play("OpponentIntro");
	}
	
	// Una vez terminado el sonido de introducción, sacamos la bola
	public void introReady()
	{
		// The first serve waits for the intro; later serves come from takeAction's delayed Invoke.
		serve ();
	}
	
	// visualizamos la bola
	private void serve()
	{
		// Props are reset before the ball is put back in play.
		scenario.resetProps ();
		ball.serve();
	}
	
	// Si es llamado en bucle los aplausos que tiene el público
	public void Applausos()
	{
		if (audience != null)
		{
			// Ejecutamos Applause en el controlador de audience
			audience.Applause();
		}
	}
	
	// Audio cuando ganas el partido
	public void PlayYouWin()
	{
		AudioSource[] audioSources = GetComponents<AudioSource>();
		// The second AudioSource holds the result clips, so the object needs at least two of them;
		// sayScore uses the first.
		audioSources[1].clip = youWinClip;
		audioSources[1].PlayDelayed(0.5f);
	}
	
	// Audio cuando pierdes el partido
	public void PlayYouLose()
	{
		AudioSource[] audioSources = GetComponents<AudioSource>();
		audioSources[1].clip = youLoseClip;
		audioSources[1].PlayDelayed(0.5f);
	}
}
