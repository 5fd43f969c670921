/*
 * Main menu that sets up shared music, analytics and ads each time it is enabled, then restores
 * the audio settings and fades its loader out. Its buttons start or continue play, toggle sound,
 * slide the credits panel in and out, and open the social, ranking and achievement screens. Scene
 * changes go through screenManager after a 0.5 s delay, so the 0.4 s loader fade completes before
 * the new scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;

public class Menu : View {
	public Button button_options;
	public Canvas canvas;
	public GoogleAnalyticsV3 analytics;
	public ScreenManager screenManager;
	public GameObject Creditos;
    public GameObject Loader;
    public Button btFacebook;
    public Button btTwitter;
	public AudioSource musicaLoop;

	private void OnEnable(){		
		// The first menu to be enabled supplies the shared music source, and later enables keep
		// using that one.
		if(Global.musicaLoop == null){
			Global.musicaLoop = musicaLoop;
		}
        if (!Global.musicaLoop.isPlaying)
        {
            Global.musicaLoop.Play();
        }

        fadeInMenu();

        // Only one Music-tagged object is kept: a second copy, if present, is destroyed, and the
        // first one survives scene loads.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Music");
        if (objs.Length > 1)
        {
            Destroy(objs[1]);
        }
        DontDestroyOnLoad(objs[0]);


		updateAudioSettings();
		
		// The analytics object is instantiated once, named GAv3, and has its session started;
		// later enables reuse Global.analytics.
		if (Global.analytics == null) {
			GameObject obj = (GameObject) Instantiate(analytics.gameObject, Vector3.zero, Quaternion.identity);
			obj.name = "GAv3";		
			Global.analytics = obj.GetComponent<GoogleAnalyticsV3>();
			Global.analytics.StartSession();			
		}

        // Ads are shown only when the build is neither the full version nor a test build.
        if (Global.fullVersion == false && Global.test == false) {
            Global.showAds(this);
		}

        Vector2 sizeDelta = canvas.GetComponent<RectTransform>().sizeDelta;
        Debug.Log(sizeDelta);
        // This halves the canvas height and keeps its width, so 800 x 600 becomes 800 x 300;
        // because it scales the current size, each enable halves the height again.
        sizeDelta.Scale(new Vector2(1f, 0.5f));
        canvas.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        Debug.Log(sizeDelta);
        Debug.Log(canvas.GetComponent<RectTransform>().sizeDelta);
	}


    #region eventosLoad

    #region LoaderInicio
    public void fadeInMenu()
    {

        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.4f, "onupdate", "changeLoaderAlpha"));

    }
    public void fadeOutMenu()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.4f, "onupdate", "changeLoaderAlpha"));
    }

    public void fadeToMenu(float value)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", Loader.GetComponent<CanvasGroup>().alpha, "to", value, "time", 0.5f, "onupdate", "changeLoaderAlpha"));
    }
    public void changeLoaderAlpha(float value)
    {
        Debug.Log("changeLoaderAlpha -> " + value);
        CanvasGroup cg = Loader.GetComponent<CanvasGroup>();
        if (value > 0f)
        {
            Loader.SetActive(true);
        }
        else
        {

            Loader.SetActive(false);
        }

        cg.alpha = value;
    }
    #endregion

    #endregion
    #region metodosBasicos
    #region Botones
    public void onPlay() {
        
        // With a saved game, the canvas animator fires its Continue trigger instead of leaving the
        // scene.
        if (DataStore.isSaved())
        {
            canvas.GetComponent<Animator>().SetTrigger("Continue");
            
        }
        else
        {
            fadeOutMenu();
            Invoke("gotoMenu_selectlocation", 0.5f);			
		}
    }



    public void gotoMenu_selectlocation()
    {
        screenManager.changeLevel("menu_selectlocation");
        
    }

    public void gotoMenu_tournament()
    {
        screenManager.changeLevel("menu_tournament");
        
    }

    public void onContinue () {
        Global.player1 = DataStore.getSavedPlayer ();
        Global.tournament = DataStore.getSavedTournament();
        Global.level = DataStore.getSavedLevel();

        // If no tournament was saved, a new one is built for the saved level.
        if (Global.tournament == null)
        {
            Global.tournament = new Tournament(Global.level);
        }

        fadeOutMenu();
        Invoke("gotoMenu_tournament", 0.5f);		
	}

	public void changeAudioSettings(){
		// The mute flag is flipped and saved before it is applied, so the setting persists.
		DataStore.setMuted (!DataStore.isMuted ());
		DataStore.Save ();
		updateAudioSettings ();
	}
	
	private void updateAudioSettings(){
		// Muting sets the global listener volume to 0 (otherwise 1) and swaps the button sprite to
		// match.
		AudioListener.volume = DataStore.isMuted () ? 0f : 1f;
		Image button_options_image = button_options.GetComponentInChildren<Image> ();
		button_options_image.sprite = Resources.Load<Sprite>(DataStore.isMuted () ? "GUI/boton_sonido_on" : "GUI/boton_sonido_off");
	}

	public void showCredits(){
        // The loader dims to half alpha behind the credits, which slide from y -500 up to 0.
        fadeToMenu(0.5f);
		iTween.ValueTo(gameObject, iTween.Hash("easetype", "easeOutBack", "from", -500f, "to", 0f, "time", 0.5f, "onupdate", "changeCreditsAnchoredPosition"));
	}
	
	public void hideCredits(){
        fadeToMenu(0f);
		iTween.ValueTo(gameObject, iTween.Hash("easetype", "easeInBack", "from", 0f, "to", -500f, "time", 0.5f, "onupdate", "changeCreditsAnchoredPosition"));
	}

	public void changeCreditsAnchoredPosition(float positiony){
		// The panel is hidden only when the tween reaches -500 exactly, which is the end of
		// hideCredits; x is left unchanged.
		if(positiony>-500f){
			Creditos.SetActive(true);
		}else{
			Creditos.SetActive(false);
		}
		RectTransform rectTransform = Creditos.GetComponent<RectTransform> ();
		rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, positiony);
	}
    #endregion
    #region SocialesMarketing
    public void onBtFacebook()
    {
        // Posts a fixed promotional message through Global.mSocial; onBtTwitter does the same for
        // Twitter.
        Global.mSocial.postFacebook("Let your fingers play with Fingertip Tennis.");
    }

    public void onBtTwitter()
    {
        Global.mSocial.postTwitter("Let your fingers play with Fingertip Tennis.");
    }

    public void onBtRanking()
    {
        Global.mScores.showRanking();
    }

    public void onBtLogros()
    {
        Global.mScores.showAchievements();
    }


    public void OnBtMoreGames()
    {
        Application.OpenURL("http://m.studio.example");
    }
    #endregion
    #endregion

    void Update(){
		if(Input.GetKeyUp(KeyCode.Escape)){
            #region ControlAds
         
            // Pressing Escape on the main menu quits the application.
            Application.Quit();
            #endregion
        }
    }
}
