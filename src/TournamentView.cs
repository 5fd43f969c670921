/*
 * Runs the tournament bracket screen shown between matches. Start reads Global.tournament and
 * picks one of three layouts: the final result when a winner exists, the bracket of remaining
 * opponents in round 1, or the opponent just beaten in a later round. It then skins both finger
 * models from Global.player1 and Global.player2. Motion comes from legacy Animation clips, an
 * Animator driven by the "Next" and "Win" bools, and iTween tweens whose onupdate callbacks are
 * method names on this object. onSelect either returns to the menu or loads the game after a fade,
 * and Escape always returns to the menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TournamentView : View 
{
    public Animation opponent;
    public Animation lastOpponent;
    public Animation player;
    public RectTransform winnerBanner;
    public RectTransform anchor;
    public RectTransform photo;
    public Text bannerText;
    public Text buttonText;
    public Text playerText;
    public Text opponentText;
    public Text lastOpponentText;
    public GameObject Loader;
    /// <summary>
    /// Set only by showFinal; it switches onSelect from loading the next match to leaving for the
    /// menu.
    /// </summary>
    private bool exitToMenu;
    public GameObject DedoJugador, DedoOponente;
    public GameObject cuadroJugador, cuadroOponente;
    public GameObject btFacebook, btTwitter;
    public Text Loading;

    /// <summary>
    /// Stays null until showFinal runs, so the share buttons do nothing before a result exists.
    /// </summary>
    private Participant _winner;


    void Start()
    {
        // Restarts the shared looping music if an earlier scene left it stopped.
        if (Global.musicaLoop != null)
        {
            if (!Global.musicaLoop.isPlaying)
                Global.musicaLoop.Play();
        }

        // The loading label stays hidden until onSelect starts loading the next match.
        this.Loading.enabled = false;

        fadeIn();

        Tournament tournament = Global.tournament; // cached properties (they are not that quick) 

        // This allows testing this view without starting the tournament from Main scene 
		if ( tournament == null )
		{
			Global.tournament = tournament = new Tournament(1);
		}

        Participant winner = tournament.getWinner();
        if (winner != null)
        {
            // Player2 is who the user faced last: their final opponent when the user won, or the
            // participant who beat them.
            Global.player2 = winner.isUser ? tournament.getLastOpponent() : winner;
            showFinal(winner);
        }
        else if(tournament.currentRound == 1)
        {
            // Both branches pick this round's opponent first. Round 1 shows the opponents left;
            // a later round shows the opponent just beaten.
            tournament.setOpponentForThisRound(); // force round 1
            showBeginning();
        }
        else
        {
            tournament.setOpponentForThisRound();
            showNext();
        }

        string skin = Global.player1.skinName;
        // Both finger models need a child named "dedo_enemigo"; the skin is a texture loaded by
        // name from Resources.
        Renderer rendPlayer = player.transform.FindChild("dedo_enemigo").GetComponent<Renderer>();
        rendPlayer.material.mainTexture = (Texture)Resources.Load(skin);
        playerText.text = Global.player1.name;

        skin = Global.player2.skinName;
        Renderer rendOpponent = opponent.transform.FindChild("dedo_enemigo").GetComponent<Renderer>();
        rendOpponent.material.mainTexture = (Texture)Resources.Load(skin);
        opponentText.text = Global.player2.name;

        
    }


    IEnumerator animateFingers()
    {
        // The two waits add up to 6 seconds, and the opponent's sequence starts 0.3 seconds after
        // the player's. Each queued clip waits for the ones before it, so the full sequence plays
        // in order and ends in idle.
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(5);
        float crossFade = 0.3f;
        player.CrossFade("pegar jump");
        player.CrossFadeQueued("pegar jump", crossFade);
        player.CrossFadeQueued("pegar jump", crossFade);
        player.CrossFadeQueued("pegar jump", crossFade);
        player.CrossFadeQueued("hit_left", crossFade);
        player.CrossFadeQueued("hit_right", crossFade);
        player.CrossFadeQueued("lose", crossFade);
        player.CrossFadeQueued("pegar jump", crossFade);
        player.CrossFadeQueued("idle", crossFade);
        yield return new WaitForSeconds(.3f);
        opponent.CrossFade("pegar jump");
        opponent.CrossFadeQueued("pegar jump", crossFade);
        opponent.CrossFadeQueued("pegar jump", crossFade);
        opponent.CrossFadeQueued("hit_right", crossFade);
        opponent.CrossFadeQueued("pegar jump", crossFade);
        opponent.CrossFadeQueued("pegar jump", crossFade);
        opponent.CrossFadeQueued("idle", crossFade);
    }

    void showBeginning()
    {
        createParticipantPhotos();

        this.GetComponent<Animator>().enabled = true;

        StartCoroutine(animateFingers());
    }

    private GameObject[] createParticipantPhotos()
    {
        // Index 0 gets no new portrait and result[0] stays null, because the opponent portrait
        // already in the scene stands for the first entry.
        Participant[] participants = Global.tournament.getOpponentsLeft();
        GameObject[] result = new GameObject[participants.Length];

        Vector3 firstPosition = opponent.transform.localPosition; // original setting in scene is first portrait

        for (int i = participants.Length - 1; i > 0; i--)
        {
            Participant p = participants[i];
            GameObject go = (GameObject)Instantiate(photo.gameObject, Vector3.zero, Quaternion.Euler(0, 0, 0));
            result[i] = go;
            go.transform.SetParent(anchor.transform, false); // false so it conserves the original values
            // Each portrait is stacked 110 units above the one before: i = 1 sits at the original
            // y and i = 3 sits 220 higher. Every copy is also shrunk to 0.45 of its size.
            go.transform.localPosition = new Vector3(firstPosition.x, firstPosition.y + ((i - 1) * 110), firstPosition.z);
            go.transform.localScale *= 0.45f;
            go.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>(("GUI/players/" + p.alias));
            go.GetComponentInChildren<Text>().text = p.name;
        }

        return result;
    }


    void showNext()
    {
        // setup data to show
        Participant p = Global.tournament.getLastOpponent();
        string skin = p.skinName;
        // Shows the opponent the user just beat, with its own skin and name.
        Renderer rend = lastOpponent.transform.FindChild("dedo_enemigo").GetComponent<Renderer>();
        rend.material.mainTexture = (Texture)Resources.Load(skin);
        lastOpponentText.text = p.name;

        // animate
        this.GetComponent<Animator>().enabled = true;
        this.GetComponent<Animator>().SetBool("Next", true);
        // Plays the user as winner over the beaten opponent, which also sets the Animator's "Win"
        // bool alongside "Next".
        animateFinal(player, lastOpponent);
        StartCoroutine(animateFingers());
    }

    private void animateFinal(Animation winnerFinger, Animation loserFinger)
    {
        this.GetComponent<Animator>().enabled = true;
        this.GetComponent<Animator>().SetBool("Win", true);
        winnerFinger.CrossFade("pegar jump", 0.3f);
        winnerFinger.CrossFadeQueued("wait", .5f);
        loserFinger.CrossFade("lose", 0.3f);
        // shake_head loops at a very low speed and is queued after "lose", so the losing finger
        // ends in a slow, endless head shake.
        loserFinger["shake_head"].wrapMode = WrapMode.Loop;
        loserFinger["shake_head"].speed = 0.005f;
        loserFinger.CrossFadeQueued("shake_head", 0.1f);
    }


    void showFinal(Participant winner)
    {
        _winner = winner;

        // exitToMenu makes the main button leave for the menu, because no match follows the final
        // result.
        bannerText.rectTransform.parent.gameObject.SetActive(false);
        buttonText.text = "EXIT"; 
        exitToMenu = true;

        // show banner, fill with text and setup buttons
        winnerBanner.gameObject.SetActive(true);
        // The banner drops in from y 500 after 0.5 seconds and rotates upright after 1.2 seconds.
        iTween.MoveFrom(winnerBanner.gameObject, iTween.Hash("y", 500f, "time", 1f, "easetype", iTween.EaseType.easeInOutBack, "delay", .5f));
        iTween.RotateTo(winnerBanner.gameObject, iTween.Hash("x", 0, "time", 1f, "easetype", iTween.EaseType.easeOutBack, "delay", 1.2f));
        // setup animation of characters
        if (winner.isUser)
        {

            // palillos transparentes

            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", .5f, "onupdate", "changeAlphaCuadroJugador", "delay", 1.5f));

            // The winner's frame fades from 1.5 to 2.0 seconds, and at 1.6 seconds the winning
            // finger is moved onto the banner.
            Invoke("mueveJugadorAWin", 1.6f);

            animateFinal(player, opponent);
            bannerText.text = "YOU WON!";
            // update data to continue saved game
            DataStore.torneosGanados = DataStore.torneosGanados + 1;
            // Clears the saved run before Save, so the stored state keeps the new win count but
            // not the finished tournament.
            DataStore.resetSavedGame();
            DataStore.Save();
            SocialUtil.reportScoreTournaments(DataStore.torneosGanados);
        }
        else
        {

            // palillos transparentes
            iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", .5f, "onupdate", "changeAlphaCuadroOponente", "delay", 1.5f));

            Invoke("mueveOponenteAWin", 1.6f);

            animateFinal(opponent, player);
        }
    }

    void showSocialButtons()
    {
        btFacebook.SetActive(true);
        btTwitter.SetActive(true);
        // Started by name so the coroutine can also be stopped by name.
        StartCoroutine("moveOutButtons");
    }

    IEnumerator moveOutButtons()
    {
        // Only the Twitter button's y is checked; both buttons move 5 units per fixed step
        // together. Starting from y 0, they stop after 10 steps at -50.
        while (btTwitter.GetComponent<RectTransform>().anchoredPosition.y > -50)
        {
            btTwitter.GetComponent<RectTransform>().anchoredPosition = new Vector2(btTwitter.GetComponent<RectTransform>().anchoredPosition.x,
                btTwitter.GetComponent<RectTransform>().anchoredPosition.y - 5);
            btFacebook.GetComponent<RectTransform>().anchoredPosition = new Vector2(btFacebook.GetComponent<RectTransform>().anchoredPosition.x,
                btFacebook.GetComponent<RectTransform>().anchoredPosition.y - 5);
            yield return new WaitForFixedUpdate();
        }
    }

    public void onBtFacebook()
    {
        if ( this._winner != null )
        {
            // Global.level is 1-based and picks the tournament name used in the message.
            string trophyName =  Global.tournamentNames[Global.level - 1] ;
            string wonLostStr = string.Empty;
            if (_winner.isUser)
            {
                wonLostStr = "won"; 
            }
            else
            {
                wonLostStr = "lost";
            }

            string message = "I "+wonLostStr+" a tournament in " + trophyName + ". Will you join me?"; 
            Debug.Log(message);
            Global.mSocial.postFacebook(message); 
        }
        
    }

    public void onBtTwitter()
    {
        if (this._winner != null)
        {
            string trophyName = Global.tournamentNames[Global.level - 1];
            string wonLostStr = string.Empty;
            if (_winner.isUser)
            {
                wonLostStr = "won";
            }
            else
            {
                wonLostStr = "lost";
            }

            string message = "I " + wonLostStr + " a tournament in " + trophyName + ". Will you join me?";
            Debug.Log(message);
            Global.mSocial.postTwitter(message); 
        }
    }



    private void changeAlphaCuadroJugador(float value)
    {
        cuadroJugador.GetComponent<CanvasGroup>().alpha = value;
    }

    private void mueveJugadorAWin()
    {
        showSocialButtons();

        // Setting parent directly keeps the finger's world position, so the local tween to
        // (0,-60,50) starts from where it stood.
        DedoJugador.transform.parent = this.winnerBanner.transform;
        cuadroJugador.SetActive(false);
        iTween.MoveTo(DedoJugador, iTween.Hash("x", 0f, "y", -60f, "z", 50f, "time", 1f, "easetype", iTween.EaseType.easeInOutBack, "delay", 0f, "movetopath", false, "islocal", true));
    }

    private void changeAlphaCuadroOponente(float value)
    {
        cuadroOponente.GetComponent<CanvasGroup>().alpha = value;
    }

    private void mueveOponenteAWin()
    {
        showSocialButtons();

        // Mirrors mueveJugadorAWin for a loss, moving the opponent's finger onto the banner
        // instead.
        DedoOponente.transform.parent = this.winnerBanner.transform;
        cuadroOponente.SetActive(false);
        iTween.MoveTo(DedoOponente, iTween.Hash("x", 0f, "y", -60f, "z", 50f, "time", 1f, "easetype", iTween.EaseType.easeInOutBack, "delay", 0f, "movetopath", false, "islocal", true));
    }


    public void onSelect()
    {
        if (exitToMenu)
        {
            fadeOut();
            Invoke("gotoMenu_main", .5f);
        }
        else
        {
            // Stops the menu music before the match. The 0.4 second fade ends before the scene
            // loads at 0.5 seconds.
            Destroy(GameObject.Find("MenuMusic"));
            this.Loading.enabled = true;
            fadeOut();
            Invoke("gotoGame", .5f);
        }
    }


    public void gotoMenu_main()
    {
        // LoadLevel does not return early, so the tournament is still stored and saved here before
        // the scene switch takes effect.
        Application.LoadLevel("menu_main");
        
        if ( Global.tournament != null )        
        {
            DataStore.setSavedTournament(Global.tournament);
            DataStore.Save();
        }
    }

    public void gotoGame()
    {
        Application.LoadLevel("game");
    }

    public void fadeIn()
    {
        
        // Fades the Loader overlay from opaque to clear over 0.4 seconds; fadeOut runs the same
        // fade in reverse.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", .4f, "onupdate", "changeLoaderAlpha"));
    }

    public void fadeOut()
    {
        
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", .4f, "onupdate", "changeLoaderAlpha"));
    }

    public void fadeTo(float value)
    {
        // Starts from the overlay's current alpha, so the fade continues without a jump.
        iTween.ValueTo(gameObject, iTween.Hash("from", Loader.GetComponent<CanvasGroup>().alpha, "to", value, "time", .5f, "onupdate", "changeLoaderAlpha"));
    }

    public void changeLoaderAlpha(float value)
    {
        CanvasGroup cg = Loader.GetComponent<CanvasGroup>();
        // The overlay is deactivated only at exactly 0, so it stays active for any visible alpha.
        if (value > 0)
            Loader.SetActive(true);
        else
            Loader.SetActive(false);
        cg.alpha = value;
    }

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape skips the fade and goes straight to the menu, saving the tournament on the
			// way.
			gotoMenu_main();
		}
	}
}
