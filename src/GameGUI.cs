/*
 * Runs the match screen. It loads the "field" scene additively, waits for that scene's Escenario,
 * then sets up the player photos, the score LEDs and the pause menu. In the free version an
 * interstitial ad plays first, and its callback starts the same initAll path. Most tweens ignore
 * timescale because the code sets Time.timeScale to 0 for pauses and ads and slows it during the
 * end zoom. win records the result in the tournament and DataStore, after which Escape, Continue
 * and the share buttons act as end-of-match controls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class GameGUI : View {
	public GameObject Loader;
	public Referee referee;

	public Canvas canvas;
	public Image photo_player;
	public Image photo_opponent;
	public Image big_photo_player;
	public Image big_photo_opponent;
	public Text  wins;
	public Button continueWin;
	public Text state;
	public Button continueButton, exit;
	public Camera GUICamera;
	public TrailRenderer fingerTrail;
	
	public ScreenManager screenManager;
	
	public GameObject goPlayer, goBall, goMainCamera, goCanvas, goOpponent, goReferee;
	
	public GameObject score_player;
	public GameObject score_opponent;
	
	/// <summary>
	/// Stays null while the match runs. Once win sets it, Escape and app resume switch to
	/// end-of-match behaviour and the share buttons become active.
	/// </summary>
	private Participant _playerWon = null;
	
	private Vector2 _continueButtonPosition;
	private Vector2 _exitButtonPosition;

	private bool isPaused;

	#region Initialization
	/// <summary>
	/// True while an ad is on screen; enableTouches checks it so input stays off under the ad.
	/// </summary>
	private static bool isShowingAd = false;
	protected override void  Awake(){
		
		Application.LoadLevelAdditive ("field");
		
		CanvasGroup cg = Loader.GetComponent<CanvasGroup>();
		// The loader starts fully opaque with touches off, and initAll fades it out once the scene
		// is ready.
		cg.alpha = 1.0f;
		Loader.SetActive(true);
		disableTouches ();
		if(Global.fullVersion == false)
			Invoke("ShowIntersticial", 1.5f);
		else{
			initAll();
		}
	}
	
	public void initAll(){
		// Polls every 0.5 s until Escenario.Start in the additively loaded scene has published
		// goinstance.
		if (Escenario.goinstance == null) {
			Invoke("initAll", 0.5f);
			return;
		}
		// Leaves any open pause menu first, which also resets Time.timeScale to 1.
		if(isPaused)
			togglePause();
		fadeIn();
		GameObject escenario = Escenario.goinstance;
		escenario.SetActive(true);
		goPlayer.SetActive(true);
		goBall.SetActive(true);
		goMainCamera.SetActive(true);
		goCanvas.SetActive(true);
		goOpponent.SetActive(true);
		goReferee.SetActive(true);

		disableTouches ();

		if(Global.musicaLoop != null && Global.musicaLoop.isPlaying){
			StartCoroutine(fadeOutMusic());
		}

		base.Awake();
		
		initGUI();
		
		Global.analytics.LogScreen("Game_Level_"+ Global.tournament.currentRound);
	}
	
	private IEnumerator fadeOutMusic(){
		// Lowers the volume by 0.01 per frame, about 100 frames from full volume. It then stops
		// the track and restores volume 1 so the next play is audible.
		while (Global.musicaLoop.volume > 0.0f ) {
			Global.musicaLoop.volume -= 0.01f;
			yield return 0;
		}
		Global.musicaLoop.Stop();
		Global.musicaLoop.volume = 1f;
		referee.Applausos();
	}
	
	private void initGUI () {
		Text text;
		Image img;
		text = photo_player.rectTransform.GetComponentInChildren<Text>();
		text.text = Global.player1.name;
		img = photo_player.rectTransform.FindChild("Photo").GetComponent<Image>();
		img.sprite = Resources.Load<Sprite>("GUI/players/"+Global.player1.alias);
		
		text = photo_opponent.GetComponentInChildren<Text>();
		text.text = Global.player2.name;
		img = photo_opponent.rectTransform.FindChild("Photo").GetComponent<Image>();
		img.sprite = Resources.Load<Sprite>("GUI/players/"+Global.player2.alias);
		
		text = big_photo_player.GetComponentInChildren<Text>();
		text.text = Global.player1.name;
		big_photo_player.sprite = Resources.Load<Sprite>("GUI/players/"+Global.player1.alias);
		
		text = big_photo_opponent.GetComponentInChildren<Text>();
		text.text = Global.player2.name;
		big_photo_opponent.sprite = Resources.Load<Sprite>("GUI/players/"+Global.player2.alias);
		
		state.gameObject.SetActive(false);
		
		// These are the pause buttons' target heights. Both buttons start parked at y 640, the
		// height toggleMenuPause slides them back to on resume.
		_continueButtonPosition = new Vector2(0f, 213);
		_exitButtonPosition = new Vector2(0f, 130);
		continueButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 640f);
		exit.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 640f);
	}
	
	private void ShowIntersticial(){
		isShowingAd = true;
		// Time stays frozen while the ad plays. The callback restores time unless the pause menu
		// is open, then continues into initAll whatever the ad result.
		Time.timeScale = 0f;
		ShowOptions so = new ShowOptions();
		so.resultCallback = (ShowResult result) => 
		{
			if(!isPaused){
				Time.timeScale = 1f;				
			}

			isShowingAd = false;
			Debug.Log("AD CALLBACK" + result.ToString());
			initAll();
		};
		Advertisement.Show(null, so);
		
	}

	#endregion
	
	
	public static void disableTouches(){
		if(Camera.main != null){
			Debug.Log ("DISABLE TOUCH");
			Camera.main.GetComponent<PhysicsRaycaster>().enabled = false;
		}
	}
	public static void enableTouches(){
		if(Camera.main != null){
			Debug.Log ("ENABLE TOUCH");
			// Touch input stays off during an ad and until CameraEvents reports the game started.
			if(isShowingAd) return;
			if(!CameraEvents.isGameStarted)return;

			Camera.main.GetComponent<PhysicsRaycaster>().enabled = true;
		}
	}
	
	void Update(){
		if(SystemInfo.deviceType == DeviceType.Handheld){
			if(Input.touchCount > 0){
				// Moves the trail to the first touch, or to the mouse while the button is held on
				// desktop. The point is converted through GUICamera and pushed 1 unit along z.
				Vector3 fingerPos = GUICamera.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0));
				fingerTrail.transform.position = fingerPos + new Vector3(0,0,1);
			}
		}else if(SystemInfo.deviceType == DeviceType.Desktop){
			if(Input.GetMouseButton(0)){
				Vector3 fingerPos = GUICamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
				fingerTrail.transform.position = fingerPos + new Vector3(0,0,1);
			}
		}

		if(Input.GetKeyUp(KeyCode.Escape)){
			// Escape pauses a running match; when already paused, or after the match ended, it
			// goes to the main menu.
			if(!isPaused && _playerWon == null){
				togglePause();
			}else{
				gotoMenu_main();
			}
		}
	}

	#region End game
	public void win(Participant a_player){
		state.gameObject.SetActive(false);
		// The canvas animator runs on unscaled time because winZoom slows Time.timeScale toward
		// zero.
		canvas.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
		canvas.GetComponent<Animator>().SetBool("Won", true);
		
		GameObject opponent = GameObject.Find("Opponent");
		
		SkinnedMeshRenderer meshRenderer = opponent.GetComponentInChildren<SkinnedMeshRenderer>();
		meshRenderer.material.mainTexture = Resources.Load<Texture>(Global.player1.skinName);
		
		_playerWon = a_player;
		// The winner is compared with Global.player1 by reference.
		if(_playerWon == Global.player1){
			wins.text = "You Win!";
			referee.PlayYouWin();
			opponent.GetComponent<Opponent>().win();
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 1.5f, "to", 0.5f, "time", 1.5f, "easetype", iTween.EaseType.easeOutBack, "onupdate", "setBloom", "onupdatetarget", gameObject, "ignoretimescale", true));
			
			
			if(Global.tournament != null){
				Global.tournament.playRound(true);
			}
			// Only wins increase partidosGanados. Both outcomes save, which also stores the
			// tournament round just played.
			DataStore.partidosGanados ++;
			DataStore.Save();
			SocialUtil.reportScoreMatches (DataStore.partidosGanados);

			if(Global.musicaLoop != null){
				// The track jumps to 63 s and starts silent after 0.75 s, the same delay after
				// which startMusicaFade raises the volume.
				Global.musicaLoop.time = 63.0f;
				Global.musicaLoop.volume = 0.0f;
				Invoke("startMusicaFade", 0.75f);
				Global.musicaLoop.PlayDelayed(0.75f);
			}
		}else{
			wins.text = "You Lose";
			referee.PlayYouLose();
			opponent.GetComponent<Opponent>().lose();
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 1f, "to", 0f, "time", 2.0f, "easetype", iTween.EaseType.easeOutBack, "onupdate", "setSaturation", "onupdatetarget", gameObject,"ignoretimescale",true));
			if(Global.tournament != null){
				Global.tournament.playRound(false);
			}
			DataStore.Save();
		}
		
		winZoom();
		// Launch Applauses SFX
		Object.FindObjectOfType<Audience>().Applause();
	}
	
	private void startMusicaFade(){
		StartCoroutine (fadeMusicaIn());
	}

	private IEnumerator fadeMusicaIn(){
		// Raises the volume by 0.15 per frame, so from 0 it takes 7 frames to pass 1.0.
		while (Global.musicaLoop.volume <1.0f ) {
			Global.musicaLoop.volume += 0.15f;
			yield return 0;
		}
	}
	
	public void onContinueWin(){
		// Only a user win continues to the tournament menu; a loss goes through onExit. Time is
		// restored first so the fade and the 0.5 s Invoke advance.
		if(_playerWon.isUser){
			Time.timeScale = 1f;
			fadeOut();
			Invoke("gotoMenu_tournament", 0.5f);
		}else{
			onExit();
		}
	}
	
	public void gotoMenu_tournament(){
		screenManager.changeLevel("menu_tournament");
	}
	
	private void winZoom(){
		Camera cam = Camera.main;
		GameObject opponent = GameObject.Find("Opponent");
		// The end point is 2.4 units from a spot 0.6 above the opponent, on the current camera's
		// side, at a fixed height of 0.25. The look target is shifted 0.2 on x only after that
		// point is computed.
		Vector3 target = opponent.transform.position;
		target.y += .6f;
		Vector3 dir = (cam.transform.position - target).normalized;
		Vector3 camPos = target + 2.4f * dir;
		camPos.y = .25f;
		target.x += .2f;
		
		// The first and fourth nodes of "winpath" are replaced with the camera's current and final
		// positions, so that path needs at least four nodes.
		Vector3[] path = iTweenPath.GetPath("winpath");
		path[0] = cam.transform.position;
		path[3] = camPos;
		
		iTween.MoveTo(cam.gameObject,iTween.Hash("position",camPos,"time",2.5f,"easetype",iTween.EaseType.easeOutSine,"path",path,"ignoretimescale",true,"onupdate","updateZoom","onupdateparams",iTween.Hash("self",cam.gameObject,"target",target),"onupdatetarget",gameObject));
	}
	
	
	void updateZoom(Hashtable args){
		GameObject self = (GameObject)args["self"];
		Vector3 target = (Vector3)args["target"];
		self.transform.LookAt(target);
		
		// Each tween update cuts timeScale by 0.02 while it is above 0.05. From 1.0 that takes
		// about 48 updates and ends near 0.04.
		if(Time.timeScale > 0.05f){
			Time.timeScale -= 0.02f;
		}
 	}
	
	private void stopTime(){
		Time.timeScale = 0f;
	}
	#endregion
	
	
	#region Menu Pause
	public void togglePause(){
			toggleMenuPause();
	}
	
	private void toggleMenuPause(){
		if(!isPaused){
			disableTouches();
			Time.timeScale = 0f;
			continueButton.gameObject.SetActive(true);
			exit.gameObject.SetActive(true);
			
			// Stopping tweens on this object also cancels any loader fade running on it. A
			// half-finished slide then restarts from the buttons' current height.
			iTween.Stop(continueButton.gameObject);
			iTween.Stop(exit.gameObject);
			iTween.Stop(gameObject);
			// These slides ignore timescale because Time.timeScale was just set to 0.
			iTween.ValueTo(gameObject,iTween.Hash("from",continueButton.GetComponent<RectTransform>().anchoredPosition.y,"to", _continueButtonPosition.y,"time",0.6f,"easetype",iTween.EaseType.easeOutBack,"onupdate","changeContinueButtonY","ignoretimescale",true));
			iTween.ValueTo(gameObject,iTween.Hash("from",exit.GetComponent<RectTransform>().anchoredPosition.y,"to", _exitButtonPosition.y,"time",0.6f,"easetype",iTween.EaseType.easeOutBack,"onupdate","changeExitButtonY","ignoretimescale",true));
			
			fingerTrail.enabled = false;
			
			isPaused = true;
		}else{
			enableTouches();
			Time.timeScale = 1f;
			
			iTween.Stop(continueButton.gameObject);
			iTween.Stop(exit.gameObject);
			iTween.Stop(gameObject);
			iTween.ValueTo(gameObject,iTween.Hash("from",continueButton.GetComponent<RectTransform>().anchoredPosition.y,"to", 640f,"time",0.6f,"easetype",iTween.EaseType.easeOutBack,"onupdate","changeContinueButtonY","ignoretimescale",true));
			// The buttons are deactivated and the finger trail re-enabled only when the exit
			// button's slide completes.
			iTween.ValueTo(gameObject,iTween.Hash("from",exit.GetComponent<RectTransform>().anchoredPosition.y,"to", 640f,"time",0.6f,"easetype",iTween.EaseType.easeOutBack,"onupdate","changeExitButtonY","ignoretimescale",true,"oncomplete","hideMenuPause"));
			
			isPaused = false;
		}
	}
	
	private void changeContinueButtonY(float newy){
		continueButton.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(continueButton.GetComponent<RectTransform>().anchoredPosition.x, newy);
	}
	private void changeExitButtonY(float newy){
		exit.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(exit.GetComponent<RectTransform>().anchoredPosition.x , newy);
	}
	
	private void hideMenuPause(){
		continueButton.gameObject.SetActive(false);
		exit.gameObject.SetActive(false);
		fingerTrail.enabled = true;
	}
	
	public void onExit(){
		// fadeOut does not ignore timescale and Invoke runs on scaled time, so time must run again
		// before leaving.
		Time.timeScale = 1f;
		fadeOut();
		Invoke("gotoMenu_main", 0.5f);
	}
	
	public void gotoMenu_main(){
		screenManager.changeLevel("menu_main");
	}
	#endregion
	
	public void ShowState(string a_state){
		state.gameObject.SetActive(true);
		state.text = a_state;
		// Scale is reset before ScaleFrom so the text grows from zero to full size. HideState
		// shrinks it back to zero after 1.5 s of scaled time but leaves it active.
		state.transform.localScale = Vector3.one;
		iTween.ScaleFrom(state.gameObject, iTween.Hash(
			"scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f, "ignoretimescale", true));
		Invoke("HideState", 1.5f);
	}
	private void HideState(){
		iTween.ScaleTo(state.gameObject, iTween.Hash(
			"scale", Vector3.zero, "easetype", iTween.EaseType.easeInBack, "time", 0.2f, "ignoretimescale", true));		
	}

	#region effect
	public void setBloom(float val){
	}
	public void setSaturation(float val){
	}
	#endregion

	#region Score
	public void setScores(string score1, string score2){
		Text sp1 = score_player.transform.FindChild("Points").GetComponent<Text>();
		Text sp2 = score_opponent.transform.FindChild("Points").GetComponent<Text>();
		
		sp1.text = score1;
		sp2.text = score2;
	}
	
	public void setSetPoints(int score1,int score2){
		
		setPlayerSets(1, score1);
		setPlayerSets(2, score2);
	}
	
	private void setPlayerSets(int a_player, int a_sets){
		
		GameObject go;
		if (a_player == 1) {
			go = score_player;
		} else {
			go = score_opponent;
		}
		Image[] ledPoints = go.transform.FindChild ("Points").GetComponentsInChildren<Image> ();
		
		for (int i=0; i<ledPoints.Length; i++) {
			// LEDs light from the first image, so 2 sets with 3 images gives on, on, off.
			if( a_sets > i ){
				ledPoints[i].sprite = Resources.Load<Sprite>( "GUI/led_on" );
			}else{
				ledPoints[i].sprite = Resources.Load<Sprite>( "GUI/led_off" );
			}
		}
	}
	#endregion
	#region Facebook
	public void onBtFacebook(){

		// Posts only after win has set the result, and the message names player2 as the opponent.
		if (_playerWon != null) {
			string wl;
			if (_playerWon.isUser) {
				wl = "won";
			} else {
				wl = "lost";
			}
			string msg = "I " + wl + " against " + Global.player2.name + ". Will you join me?";
			Global.mSocial.postFacebook(msg,ZennoZa.AvatarBaseURL+Global.player1.alias+".png");
		}
	}
	#endregion
	#region Twitter
	public void onBtTwitter(){
		if (_playerWon != null) {
			string wl;
			if(_playerWon.isUser){
				wl = "won";
			}else{
				wl = "lost";
			}
			string msg = "I " + wl + " against " + Global.player2.name  + ". Will you join me?";
			Global.mSocial.postTwitter (msg);
		}
	}
	#endregion
	
	
	#region Fade
	public void fadeIn(){
		iTween.ValueTo (gameObject, iTween.Hash(
			"from",1.0f,
			"to",0.0f,
			"time",0.4f,
			"onupdate","changeLoaderAlpha"
			)
		);
	}
	public void fadeOut(){
		iTween.ValueTo (gameObject, iTween.Hash(
				"from",0.0f,
				"to",1.0f,
				"time",0.4f,
				"onupdate","changeLoaderAlpha"
				)
			);
	}
	public void fadeTo(float value){
		iTween.ValueTo (gameObject, iTween.Hash(
			"from",Loader.GetComponent<CanvasGroup>().alpha,
			"to",value,
			"time",0.5f,
			"onupdate","changeLoaderAlpha"
			)
		);
	}
	
	public void changeLoaderAlpha(float value){
		CanvasGroup cg = Loader.GetComponent<CanvasGroup>();
		// The loader object is active exactly while its alpha is above zero.
		if(value > 0){
			Loader.SetActive(true);
		}else{
			Loader.SetActive(false); 
		}
		cg.alpha  = value; 
	}
	#endregion
	
	#region paused
	void OnApplicationPause(bool paused) {
		// When the app goes to background, an open pause menu is closed. On return, an unfinished
		// match that is not paused gets paused.
		if (paused) {
			if (isPaused) {
				togglePause ();
			}
		} else {
			if( !isPaused){
				if(_playerWon == null)
					togglePause ();
			}
		}
	}
	#endregion
}
