// The scenes as the engine's editor would hold them: each builder creates a scene's objects and
// wires the scripts' fields. Only what the scripts look up or are wired to is built.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Each scene name maps to the builder that creates it, so this must run before any LoadScene;
	/// Program.Main loads "menu_main" right after. The match part also registers level assets and
	/// the audience prefab.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("menu_main", MenuMain);
		RegisterMenus();
		RegisterMatch();
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's local position, rotation and
	/// scale as they are rather than adjusting them to hold its world pose, so callers can set
	/// local values afterwards.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	/// <summary>
	/// Obj's params array takes the single type, and the matching component is returned instead of
	/// its GameObject.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The Image sits beside the Button, and the label is a child Text named "Text";
	/// TournamentScreen reads that child back through GetComponentInChildren&lt;Text&gt;. Several
	/// callers pass an empty label.
	/// </summary>
	static Button Btn(string name, Transform parent, string label)
	{
		Button b = Obj(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		Label("Text", b.transform, label);
		return b;
	}

	static Canvas Canvas(string name)
	{
		// A Canvas brings a RectTransform with it, which GetComponent finds; the 720 by 1280 size
		// is the screen every scene lays out against.
		Canvas c = Add<Canvas>(name);
		c.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
		// The GraphicRaycaster lets this canvas's graphics receive pointer events.
		c.gameObject.AddComponent<GraphicRaycaster>();
		return c;
	}

	static GameObject Loader(Transform parent)
	{
		GameObject loader = Obj("Loader", parent, typeof(Image), typeof(CanvasGroup));
		return loader;
	}

	static ScreenManager Manager()
	{
		// Each scene gets its own ScreenManager, sharing an object with the EventSystem that UI
		// input needs.
		return Obj("ScreenManager", null, typeof(EventSystem), typeof(ScreenManager)).GetComponent<ScreenManager>();
	}

	static AudioClip Clip(string name)
	{
		// The clip carries only a name; every sound in these scenes is made this way.
		return new AudioClip { name = name };
	}

	static GameObject MainCamera(string name = "Main Camera")
	{
		GameObject cam = Obj(name, null, typeof(Camera));
		// The MainCamera tag is what Camera.main looks for, and Program.Swipe relies on
		// Camera.main.
		cam.tag = "MainCamera";
		return cam;
	}

	static void MenuMain()
	{
		GameObject cam = MainCamera();
		cam.transform.position = new Vector3(0, 1, -4);
		cam.AddComponent<CameraWaggle>();

		// The loop survives into the match (DontDestroyOnLoad), where GameGUI fades it out.
		AudioSource music = Add<AudioSource>("MusicaLoop");
		music.tag = "Music";
		music.clip = Clip("menu_music");
		music.loop = true;

		Canvas canvas = Canvas("Canvas");
		canvas.gameObject.AddComponent<Animator>();
		GameObject buttons = Obj("Buttons", canvas.transform, typeof(RectTransform));
		// The "Ad" tag marks this container as one of the ad containers that keep Global.adSize
		// free at the bottom of the screen.
		buttons.tag = "Ad";
		Btn("Play", buttons.transform, "PLAY");

		GameObject analytics = Engine.Asset(Obj("GAv3", null, typeof(GoogleAnalyticsV3)));
		GameObject credits = Obj("Creditos", canvas.transform, typeof(RectTransform));
		Label("Text", credits.transform, "A game by the studio");
		// The credits start hidden, 500 units below their anchor.
		credits.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -500);
		credits.SetActive(false);

		Menu menu = Add<Menu>("Menu");
		menu.canvas = canvas;
		// Only the GoogleAnalyticsV3 component reaches the menu; its object is built outside the
		// canvas.
		menu.analytics = analytics.GetComponent<GoogleAnalyticsV3>();
		menu.screenManager = Manager();
		menu.Creditos = credits;
		menu.Loader = Loader(canvas.transform);
		// The Sound, Facebook and Twitter buttons share the Ad container with Play, so they move
		// with it.
		menu.button_options = Btn("Sound", buttons.transform, "");
		menu.btFacebook = Btn("Facebook", buttons.transform, "");
		menu.btTwitter = Btn("Twitter", buttons.transform, "");
		menu.musicaLoop = music;
	}

	#region Menus: tournament choice, player choice, tournament screen
	static void RegisterMenus()
	{
		Engine.RegisterScene("menu_selectlocation", SelectLocation);
		Engine.RegisterScene("menu_selectplayer", SelectPlayer);
		Engine.RegisterScene("menu_tournament", TournamentScreen);
	}

	// SelectView's parts, shared by both choices: buttons, cameras, viewport, manager and purchase popup.
	static T Choice<T>(out Canvas canvas) where T : SelectView
	{
		// The out canvas lets each caller add its own labels and loader beside these shared parts.
		canvas = Canvas("Canvas");
		T view = Add<T>(typeof(T).Name);
		view.canvas = canvas;
		GameObject buttons = Obj("Buttons", canvas.transform, typeof(RectTransform));
		buttons.tag = "Ad";
		view.button_previous = Btn("Previous", buttons.transform, "<");
		view.button_next = Btn("Next", buttons.transform, ">");
		view.button_back = Btn("Back", buttons.transform, "BACK");
		view.button_select = Btn("Select", buttons.transform, "SELECT");
		view.camScreen = MainCamera().GetComponent<Camera>();
		view.camWindow = Add<Camera>("WindowCamera");
		// The window camera renders into a 72 by 128 pixel rect, a tenth of the 720 by 1280 canvas
		// on each side.
		view.camWindow.pixelRect = new Rect(0, 0, 72, 128);
		view.camWindow.transform.position = new Vector3(0, 1, -3);
		view.viewport = Obj("Viewport", canvas.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		// The viewport is 600 by 500 and sits 100 units above its anchor.
		view.viewport.sizeDelta = new Vector2(600, 500);
		view.viewport.anchoredPosition = new Vector2(0, 100);
		view.screenManager = Manager();

		Canvas popup = Add<Canvas>("Popup");
		// While this canvas is disabled, Program.Visible reports none of the popup's graphics, so
		// `look` lists nothing from it.
		popup.enabled = false;
		view.popup = popup.gameObject.AddComponent<Popup>();
		view.popup.ownerCanvas = canvas;
		Label("Call", popup.transform, "Unlock every player and tournament with the full version!");
		Btn("Buy", popup.transform, "BUY");
		Btn("Cancel", popup.transform, "CANCEL");
		GameObject overlay = Obj("Overlay", null, typeof(Camera), typeof(UnityStandardAssets.ImageEffects.BlurOptimized), typeof(UnityStandardAssets.ImageEffects.ScreenOverlay));
		// GetComponents<MonoBehaviour> returns only the two image effects; the Camera is not a
		// MonoBehaviour, so it stays enabled while both effects are off.
		foreach (MonoBehaviour effect in overlay.GetComponents<MonoBehaviour>()) effect.enabled = false;
		return view;
	}

	// A finger model: its animations and the skinned child the views paint.
	static GameObject Finger(string name, Transform parent)
	{
		GameObject finger = Obj(name, parent, typeof(Animation));
		// The skinned child is named "dedo_enemigo"; the views reach the model through it.
		Obj("dedo_enemigo", finger.transform, typeof(SkinnedMeshRenderer));
		return finger;
	}

	static void SelectLocation()
	{
		LevelView view = Choice<LevelView>(out Canvas canvas);
		view.tournamentName = Label("Name", canvas.transform, "");
		GameObject stars = Obj("Stars", canvas.transform, typeof(RectTransform));
		for (int i = 0; i < 3; i++) Add<Image>("Star", stars.transform);
		Transform stage = Obj("Stage").transform;
		GameObject[] courts = new GameObject[2];
		// Two courts side by side: index 0 at x 0 and index 1 at x 1.9, each with floor, stands
		// and net renderers.
		for (int i = 0; i < 2; i++)
		{
			courts[i] = Obj(i == 0 ? "Escenario" : "EscenarioCambio", stage);
			courts[i].transform.position = new Vector3(i * 1.9f, 0, 0);
			foreach (string part in new[] { "Floor", "Stands", "Net" }) Obj(part, courts[i].transform, typeof(MeshRenderer));
		}
		view.escenario = courts[0];
		view.escenarioCambio = courts[1];
		// The window camera's target is the stage that holds both courts, not a single court.
		view.camWindow.gameObject.AddComponent<CircleCamera>().target = stage;
		view.Loader = Loader(canvas.transform);
	}

	static void SelectPlayer()
	{
		PlayerView view = Choice<PlayerView>(out Canvas canvas);
		view.playerName = Label("Name", canvas.transform, "");
		view.flag = Add<Image>("Flag", canvas.transform);
		view.finger = Finger("Finger", null);
		// The finger has no parent here, so the window camera follows it wherever it is placed.
		view.camWindow.gameObject.AddComponent<LookAt>().target = view.finger.transform;
		view.Loader = Loader(canvas.transform);
	}

	static void TournamentScreen()
	{
		MainCamera();
		Transform canvas = Canvas("Canvas").transform;
		TournamentView view = Obj("Tournament", null, typeof(Animator), typeof(TournamentView)).GetComponent<TournamentView>();
		// The Animator starts disabled while the rest of the screen is wired.
		view.GetComponent<Animator>().enabled = false;
		view.cuadroJugador = Obj("CuadroJugador", canvas, typeof(RectTransform), typeof(CanvasGroup));
		// The player's finger sits inside its frame, and the view plays it through the Animation
		// from Finger.
		view.DedoJugador = Finger("DedoJugador", view.cuadroJugador.transform);
		view.player = view.DedoJugador.GetComponent<Animation>();
		view.playerText = Label("PlayerName", view.cuadroJugador.transform, "");
		view.cuadroOponente = Obj("CuadroOponente", canvas, typeof(RectTransform), typeof(CanvasGroup));
		view.anchor = Obj("Portraits", view.cuadroOponente.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		// The opponent's finger hangs under the Portraits anchor, not directly under its frame.
		view.DedoOponente = Finger("DedoOponente", view.anchor);
		view.opponent = view.DedoOponente.GetComponent<Animation>();
		view.opponentText = Label("OpponentName", view.cuadroOponente.transform, "");
		view.lastOpponent = Finger("LastOpponent", canvas).GetComponent<Animation>();
		view.lastOpponentText = Label("LastOpponentName", canvas, "");
		// The photo is built outside the canvas with its own PhotoName label; the view gets only
		// its RectTransform.
		GameObject photo = Engine.Asset(Obj("Photo", null, typeof(Image)));
		Label("PhotoName", photo.transform, "");
		view.photo = photo.GetComponent<RectTransform>();
		view.winnerBanner = Obj("WinnerBanner", canvas, typeof(Image)).GetComponent<RectTransform>();
		view.bannerText = Label("BannerText", view.winnerBanner, "");
		view.winnerBanner.gameObject.SetActive(false);
		Button select = Btn("Select", canvas, "PLAY");
		select.tag = "Ad";
		// buttonText is the "Text" child that Btn created, so the label "PLAY" can be changed
		// through it.
		view.buttonText = select.GetComponentInChildren<Text>();
		view.btFacebook = Btn("Facebook", canvas, "").gameObject;
		view.btTwitter = Btn("Twitter", canvas, "").gameObject;
		view.btFacebook.SetActive(false);
		view.btTwitter.SetActive(false);
		view.Loading = Label("Loading", canvas, "LOADING...");
		view.Loader = Loader(canvas);
	}
	#endregion

	#region Match: game and field
	static void RegisterMatch()
	{
		Engine.RegisterScene("game", MatchGame);
		Engine.RegisterScene("field", MatchField);
		// Each court's surface bounces a little differently; the ball's own material is 0.8.
		float[] bounce = { 0.72f, 0.66f, 0.7f, 0.76f, 0.74f };
		string[] props = { "Umbrella", "Chair", "Towels", "Banner" };
		for (int n = 1; n <= 5; n++)
		{
			// The path "Materials/nivel" + n is the one Level.loadMaterial asks Resources for.
			Engine.RegisterAsset("Materials/nivel" + n, new PhysicMaterial("nivel" + n) { bounciness = bounce[n - 1] });
			GameObject set = new GameObject("nivel" + n);
			// The prop count is 2 + n % 3: levels 1 to 5 get 3, 4, 2, 3 and 4 props, never more
			// than the four names. Props alternate between x -2.5 and 2.5, with z running from
			// -1.5 upwards in steps of 1.
			for (int i = 0; i < 2 + n % 3; i++) Obj(props[i], set.transform).transform.localPosition = new Vector3(i % 2 == 0 ? -2.5f : 2.5f, 0.1f, i - 1.5f);
			// The path "Props/nivel" + n is the one Level.loadProps asks Resources for.
			Engine.RegisterAsset("Props/nivel" + n, set);
		}
		// The registered object comes back, and only then does it get the AudienceFinger script.
		Engine.RegisterAsset("Prefabs/AudienceFinger", new GameObject("AudienceFinger", typeof(MeshRenderer))).AddComponent<AudienceFinger>();
	}

	// What the field scene wires to the game scene's objects (the field loads after them).
	static GameObject matchBall, matchReferee;

	static GameObject Box(string name, Transform parent, float x, float y, float z, float w, float h, float d, bool trigger = true)
	{
		// Positions are local to the parent, and boxes are triggers unless the caller passes
		// false.
		GameObject g = Obj(name, parent, typeof(BoxCollider));
		g.transform.localPosition = new Vector3(x, y, z);
		BoxCollider box = g.GetComponent<BoxCollider>();
		box.size = new Vector3(w, h, d);
		box.isTrigger = trigger;
		return g;
	}

	static AnimationCurve Curve(params float[] tv)
	{
		// The arguments are (time, value) pairs; integer division drops an unpaired trailing
		// value. Curve(-1, -20, 0.2f, 66, 0.8f, 35) gives three keys.
		Keyframe[] keys = new Keyframe[tv.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
		return new AnimationCurve(keys);
	}

	static Animation Clips(GameObject g, params string[] names)
	{
		Animation a = g.AddComponent<Animation>();
		// Each clip is empty and is added under its own name, so Play with that name finds it.
		foreach (string n in names) a.AddClip(new AnimationClip { name = n }, n);
		return a;
	}

	// The court of DESIGN.md: the floor's top at y 0.1, the net at z 0, the player's half at z > 0.
	static void MatchField()
	{
		Transform field = Obj("Field", null, typeof(Escenario)).transform;
		// Centred at y 0.05 and 0.1 high, the floor's top is at y 0.1; it spans x -6 to 6 and z
		// -10 to 10.
		Box("campo", field, 0, 0.05f, 0, 12, 0.1f, 20, false).AddComponent<MeshRenderer>();
		// The net spans y 0.1 to 0.4 and x -1.3 to 1.3.
		Box("Net", field, 0, 0.25f, 0, 2.6f, 0.3f, 0.02f, false).AddComponent<MeshRenderer>();
		GameObject tracker = Obj("Tennis_Speedtracker", field, typeof(MeshRenderer));
		tracker.transform.localPosition = new Vector3(1.8f, 0.1f, 0);
		Add<TextMesh>("Speed", tracker.transform);
		// The four service boxes each span 1 by 1.6: saque1 and saque2 cover z -1.6 to 0 on the
		// opponent's side, saque3 and saque4 cover z 0 to 1.6 on the player's side, and x splits
		// at 0.
		Box("saque1", field, -0.5f, 0.1f, -0.8f, 1, 0.02f, 1.6f);
		Box("saque2", field, 0.5f, 0.1f, -0.8f, 1, 0.02f, 1.6f);
		Box("saque3", field, -0.5f, 0.1f, 0.8f, 1, 0.02f, 1.6f);
		Box("saque4", field, 0.5f, 0.1f, 0.8f, 1, 0.02f, 1.6f);
		// fondo1 spans z -3.0 to -1.6 and fondo2 spans z 1.6 to 3.0, each 2 wide.
		Box("fondo1", field, 0, 0.1f, -2.3f, 2, 0.02f, 1.4f);
		Box("fondo2", field, 0, 0.1f, 2.3f, 2, 0.02f, 1.4f);
		for (int s = -1; s <= 1; s += 2)
		{
			// The Out walls at x ±6.5 and z ±10.5 are each 1 thick, so they cover 6 to 7 and 10 to
			// 11 on each side, just outside the floor.
			Box("Out", field, 6.5f * s, 0, 0, 1, 4, 22).tag = "Out";
			Box("Out", field, 0, 0, 10.5f * s, 14, 4, 1).tag = "Out";
		}
		// SpikeArea covers y 0.1 to 4.1 and z 0 to 1.2, the player's side next to the net.
		Box("SpikeArea", field, 0, 2.1f, 0.6f, 3, 4, 1.2f).tag = "SpikeArea";
		Limit limit = Box("Limit", field, 0, 6, 0, 11, 12, 18).AddComponent<Limit>();
		// matchBall and matchReferee are set by MatchGame, so the game scene has to be built
		// before this one.
		limit.limited = matchBall.transform;
		limit.referee = matchReferee.GetComponent<Referee>();
		Audience audience = Obj("Audience", field, typeof(AudioSource), typeof(AudioSource), typeof(Audience)).GetComponent<Audience>();
		// The first AudioSource added plays the background and the second plays the applause.
		audience.sonidoFondo = audience.GetComponents<AudioSource>()[0];
		audience.sonidoAplausos = audience.GetComponents<AudioSource>()[1];
		audience.applauseAudios = new List<AudioClip> { Clip("applause1"), Clip("applause2") };
		audience.restAudio = Clip("crowd");
	}

	static Image Photo(string name, Transform parent, bool framed)
	{
		Image photo = Add<Image>(name, parent);
		Label("Name", photo.transform, "");
		// Only framed photos get an inner "Photo" image.
		if (framed) Add<Image>("Photo", photo.transform);
		return photo;
	}

	static GameObject Sign(string name, Transform parent)
	{
		GameObject points = Label("Points", Obj(name, parent, typeof(RectTransform)).transform, "0").gameObject;
		Add<Image>("Set1", points.transform);
		Add<Image>("Set2", points.transform);
		// The outer object is returned because Program.Points and Program.Sets look up its
		// "Points" child. Sets counts the images under it whose sprite is "led_on", so it gives at
		// most 2.
		return points.transform.parent.gameObject;
	}

	static void MatchGame()
	{
		Canvas canvas = Canvas("Canvas");
		canvas.gameObject.AddComponent<Animator>();
		GameGUI gui = Add<GameGUI>("GameGUI");
		gui.canvas = canvas;
		gui.screenManager = Manager();
		gui.big_photo_player = Photo("BigPhotoPlayer", canvas.transform, false);
		gui.big_photo_opponent = Photo("BigPhotoOpponent", canvas.transform, false);
		gui.state = Label("State", canvas.transform, "");
		gui.wins = Label("Wins", canvas.transform, "");
		gui.continueWin = Btn("ContinueWin", canvas.transform, "CONTINUE");
		gui.continueButton = Btn("Continue", canvas.transform, "RESUME");
		gui.exit = Btn("Exit", canvas.transform, "EXIT");
		gui.continueButton.gameObject.SetActive(false);
		gui.exit.gameObject.SetActive(false);
		gui.Loader = Loader(canvas.transform);
		Canvas hud = Canvas("HUD");
		// The HUD canvas becomes goCanvas, so it is switched off at the end along with the other
		// match objects.
		gui.goCanvas = hud.gameObject;
		gui.photo_player = Photo("PhotoPlayer", hud.transform, true);
		gui.photo_opponent = Photo("PhotoOpponent", hud.transform, true);
		gui.score_player = Sign("score_player", hud.transform);
		gui.score_opponent = Sign("score_opponent", hud.transform);
		GameObject tutorial = Label("Tutorial", hud.transform, "Swipe up from the ball to serve").gameObject;
		tutorial.SetActive(false);
		gui.GUICamera = Add<Camera>("GUICamera");
		gui.fingerTrail = Add<TrailRenderer>("FingerTrail");

		GameObject cam = gui.goMainCamera = MainCamera();
		cam.transform.position = new Vector3(0, 1.8f, 5.5f);
		// The camera at (0, 1.8, 5.5) looks along (0, -1.2, -5.5), towards (0, 0.6, 0) above the
		// net.
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1.2f, -5.5f));
		// Program.Swipe waits until this raycaster is enabled before it drags.
		cam.AddComponent<PhysicsRaycaster>();
		CameraEvents events = cam.AddComponent<CameraEvents>();
		events.damping = 2;
		AnimationClip intro = new AnimationClip { name = "intro", length = 2.5f };
		// The event sits at the clip's full 2.5 s length, so startGame fires once the intro ends.
		intro.AddEvent(new AnimationEvent { time = 2.5f, functionName = "startGame" });
		cam.AddComponent<Animation>().AddClip(intro, "intro");

		Ball ball = Obj("Ball", null, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(AudioSource), typeof(Ball)).GetComponent<Ball>();
		matchBall = gui.goBall = ball.gameObject;
		ball.transform.position = new Vector3(0.45f, 0.5f, 2.8f);
		// Program.IsPlayersBall reads a kinematic ball as hovering for the player's serve.
		ball.GetComponent<Rigidbody>().isKinematic = true;
		ball.GetComponent<SphereCollider>().radius = 0.034f;
		// The ball's bounciness of 0.8 is set apart from each court's material.
		ball.GetComponent<SphereCollider>().material = new PhysicMaterial("ball") { bounciness = 0.8f };
		ball.GetComponent<AudioSource>().clip = Clip("bounce");
		ball.cam = cam.GetComponent<Camera>();
		ball.FingerTouchArea = Obj("FingerTouchArea");
		ball.Trail = Add<ParticleSystem>("Trail", ball.transform);
		ball.predictionLine = Add<LineRenderer>("PredictionLine");
		events.target = ball.transform;

		// Speeds and angles by swipe length (a fraction of the screen's diagonal; 300 px is 0.2):
		// a 300 px swipe lobs into the opponent's half from anywhere behind z 1, and serves into the
		// box when aimed at it (64 px to the side: Player clamps a straight serve to the box's inner
		// corner at the service line, whose line runs just outside the box); 1200 px goes long.
		// Between the net and z 1 the near curves take over.
		Player player = Obj("Player", null, typeof(AudioSource), typeof(AudioSource), typeof(Player)).GetComponent<Player>();
		gui.goPlayer = player.gameObject;
		// The player stands on the floor's top at y 0.1, 0.3 behind the ball in z.
		player.transform.position = new Vector3(0.45f, 0.1f, 3.1f);
		// At 0.2 (about 300 px) the far curve gives speed 7.2 and the near one 5.5, both at angle
		// 66, and a serve at 28. At 0.8 (about 1200 px) the far curve gives 10 at 35.
		player.farSpeedCurve = Curve(-1, 2, 0, 4, 0.2f, 7.2f, 0.8f, 10, 1.5f, 11);
		player.nearSpeedCurve = Curve(-1, 2, 0, 3, 0.2f, 5.5f, 0.8f, 9, 1.5f, 10);
		player.farAngleCurve = Curve(-1, -20, 0.2f, 66, 0.8f, 35);
		player.nearAngleCurve = Curve(-1, -20, 0.2f, 66, 0.8f, 45);
		player.serveAngleCurve = Curve(-1, -20, 0.2f, 28, 0.8f, 30);
		player.nearLimit = 0;
		player.farLimit = 1;
		player.cam = ball.cam;
		player.ball = ball;
		player.Tutorial = tutorial;
		player.tutorialSpeed = new Vector3(-1.52f, 2.15f, -10.1f);
		player.TutorialBall = Obj("TutorialBall", null, typeof(Rigidbody), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		player.TutorialBall.gameObject.SetActive(false);
		player.hitAudios = new List<AudioClip> { Clip("hit1"), Clip("hit2") };
		player.hitChicos = new List<AudioClip> { Clip("grunt_man") };
		player.hitChicas = new List<AudioClip> { Clip("grunt_woman") };
		// The first AudioSource plays serve sounds and the second plays hit sounds.
		player.sonidosSaque = player.GetComponents<AudioSource>()[0];
		player.sonidosGolpe = player.GetComponents<AudioSource>()[1];

		Opponent opponent = Obj("Opponent", null, typeof(Opponent)).GetComponent<Opponent>();
		gui.goOpponent = opponent.gameObject;
		// The opponent mirrors the ball across the net at z -2.8.
		opponent.transform.position = new Vector3(0, 0.1f, -2.8f);
		opponent.ball = ball;
		// The clip names must match the ones Opponent.win and Opponent.lose play.
		Clips(opponent.gameObject, "OpponentIntro", "win", "lose");
		Add<SkinnedMeshRenderer>("Model", opponent.transform);

		Referee referee = Obj("Referee", null, typeof(AudioSource), typeof(AudioSource), typeof(Referee)).GetComponent<Referee>();
		matchReferee = gui.goReferee = referee.gameObject;
		// A single referee goes to GameGUI, the ball and the camera events.
		gui.referee = ball.referee = events.referee = referee;
		ball.player = player;
		ball.opponent = opponent;
		referee.gameGui = gui;
		referee.ball = ball;
		referee.cam = ball.cam;
		referee.opponent = opponent.gameObject;
		referee.actionAudios = new AudioActionDictionary();
		// The keys are the four actions, each with a clip named by its lowercase name.
		foreach (RefereeAction a in new[] { RefereeAction.In, RefereeAction.Out, RefereeAction.Fault, RefereeAction.Let }) referee.actionAudios[a] = Clip(a.ToString().ToLower());
		referee.puntosDic = new AudioPuntosDictionary { { "deuce", Clip("deuce") }, { "advantage", Clip("advantage") } };
		// There are sixteen calls, "0-0" to "40-40", in addition to deuce and advantage.
		foreach (string a in new[] { "0", "15", "30", "40" })
			foreach (string b in new[] { "0", "15", "30", "40" }) referee.puntosDic[a + "-" + b] = Clip(a + "-" + b);
		referee.youWinClip = Clip("you_win");
		referee.youLoseClip = Clip("you_lose");

		iTweenPath path = Add<iTweenPath>("WinPath");
		path.pathName = "winpath";
		// The win path starts at the main camera's position and ends at (0.5, 0.25, -1), on the
		// opponent's side.
		path.nodes = new List<Vector3> { new Vector3(0, 1.8f, 5.5f), new Vector3(2, 1.5f, 1), new Vector3(1.5f, 0.8f, -1), new Vector3(0.5f, 0.25f, -1) };
		// All six match objects start inactive, the camera included, so Camera.main finds no
		// camera until it is activated; Program.Swipe waits on that.
		foreach (GameObject g in new[] { gui.goPlayer, gui.goBall, gui.goMainCamera, gui.goCanvas, gui.goOpponent, gui.goReferee }) g.SetActive(false);
	}
	#endregion
}
