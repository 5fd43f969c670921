using UnityEngine;
using UnityEngine.UI;

public class PlayerView : SelectView 
{
	public GameObject finger;											// dedo
	public Image flag;													// bandera
	public Text playerName;												// nombre del jugador
	public GameObject gameCamera;										// camara principal del juego
	public GameObject lights;											// luces de la pista
	private int player;													// Id del participante motrado por la vista
	private int dir;													// direccion de la animacion
	private Vector3 initialPosition;									// posición inicial de la animación del dedo
	private bool alreadyPressed = false;								// indica si el usuario ya ha accionado un comando
	public GameObject Loader;

	// Use this for initialization
	protected override void Start () 
	{
		// Controlamos la musica
		if (Global.musicaLoop != null && !Global.musicaLoop.isPlaying)
			Global.musicaLoop.Play ();
		// Hacemos un Fade in de la pantalla
		fadeIn ();
		base.Start();
		// The stored index is applied before initialPosition is captured. The slide animations
		// always return the finger to that captured position.
		setPlayerSkin(player);
		setName(player);
		initialPosition = finger.transform.position;
		finger.GetComponent<Animation>().Play("idle");
	}
	
	// Seleccionamos el siguiente jugador a la derecha
	protected override void onNext()
	{
		player = SetPlayer(player + 1);
	}
	
	// Seleccionamos el siguiente jugador a la izquerda
	protected override void onPrevious()
	{
		player = SetPlayer(player - 1);
	}
	
	/// <summary>
	/// Wraps the index so the carousel cycles. With 8 participants, 8 becomes 0 and -1 becomes 7.
	/// dir is taken from the unwrapped value, so a wrap still animates in the pressed direction.
	/// </summary>
	private int SetPlayer(int newPlayer)
	{
		int numPlayer = Global.participants.Count;
		dir = (newPlayer < player) ? -1 : 1;			//calculamos si mueve a la derecha o a la izquierda
		if (newPlayer >= numPlayer)
		{
			newPlayer = 0;
		}
		if (newPlayer < 0)
		{
			newPlayer = numPlayer - 1;
		}
		// The finger slides one unit out towards dir. onAnimationEnd then swaps the skin and name
		// while it is off to the side.
		iTween.MoveTo(finger, iTween.Hash("x", initialPosition.x + dir , "time", 0.4, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "onAnimationEnd", "onCompleteTarget", this.gameObject));	// lanzamos la animacion del dedo
		player = newPlayer;
		return player;
	}
	
	protected override void onAnimationEnd()
	{
		base.onAnimationEnd();
		setPlayerSkin(player);
		setName(player);
		Vector3 tmpPosition = finger.transform.position;
		// This sets the absolute x to -dir, not an offset from initialPosition, so the finger
		// comes back in from the opposite side.
		tmpPosition.x = -dir;
		finger.transform.position = tmpPosition;														//corregimos la posición del dedo para que vuelva a entrar
		iTween.MoveTo(finger, iTween.Hash("x", initialPosition.x, "time", 0.66+0.02, "easetype", iTween.EaseType.easeInOutSine));		// Creamos la animación para que entre por el otro lado
	}
	
	private void setName(int newPlayer)
	{
		Participant p = Global.getParticipant(newPlayer);
		playerName.text = p.name;
		SetLockedStatus(p.isLocked);
	}
	
	private void setPlayerSkin(int a_participantId)
	{
		Participant p = Global.getParticipant(a_participantId);
		string textureName = "PlayerSkin/textura_" + p.alias;	
		Renderer rendererFinger = finger.transform.FindChild("dedo_enemigo").GetComponent<Renderer>();
		rendererFinger.sharedMaterial.mainTexture = Resources.Load<Texture>(textureName);
		flag.sprite = Resources.Load<Sprite>("GUI/players/"+p.country);
	}
	
	// Accion que carga la siguiente pantalla con el jugador seleccionado
	protected override void onSelect()
	{
		// alreadyPressed keeps a second tap during the 0.5 s fade from starting another tournament
		// and scene change. It is never cleared in this view.
		if (!alreadyPressed)
		{
			// player1 and the saved player must be set before the Tournament is built: opponent
			// drawing excludes Global.player1, and the user's slot takes the saved player.
			Global.player1 = Global.getParticipant(player);
			DataStore.setSavedPlayer(player);
			Global.tournament = new Tournament(Global.level);
			
			DataStore.setSavedTournament(Global.tournament);
			DataStore.markAsPlayed( player );
			
			bool hasPlayedWithEverybody = true;
			for (int i=0; i<Global.participants.Count; ++i)
			{
				if (!DataStore.hasPlayedWith(i))
					hasPlayedWithEverybody = false;
			}
			if (hasPlayedWithEverybody)
				SocialUtil.reportChameleon();
			
			alreadyPressed = true;
			fadeOut();
			// The scene change waits 0.5 s, just past the 0.4 s fade to an opaque loader.
			Invoke("gotoMenu_tournament",0.5f);
		}
	}
	
	public void onBack()
	{
		if ( ! alreadyPressed )
		{
			fadeOut();
			Invoke( "gotoMenu_selectlocation", 0.5f );
			alreadyPressed=true;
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
	
	#region Fades
	public void fadeIn ()
	{
		iTween.ValueTo (gameObject, 
		                iTween.Hash (
			"from", 1.0f,
			"to"  , 0.0f,
			"time", 0.4f,
			"onupdate", "changeLoaderAlpha"
		)
		);
	}
	
	public void fadeOut ()
	{
		iTween.ValueTo (gameObject, 
		                iTween.Hash (
			"from", 0.0f,
			"to"  , 1.0f,
			"time", 0.4f,
			"onupdate", "changeLoaderAlpha"
		)
		);
	}
	
	/// <summary>
	/// Starts from the loader's current alpha, so a fade can be retargeted midway without a jump.
	/// </summary>
	public void fadeTo ( float value )
	{
		iTween.ValueTo (gameObject, 
		                iTween.Hash (
			"from", Loader.GetComponent<CanvasGroup>().alpha,
			"to"  , value,
			"time", 0.5f,
			"onupdate", "changeLoaderAlpha"
		)
		);
	}
	
	
	/// <summary>
	/// Loader stays active only while its alpha is above 0, and is switched off when fully
	/// transparent.
	/// </summary>
	public void changeLoaderAlpha ( float value )
	{
		Debug.Log ("changeLoaderAlpha -> "+value.ToString ());
		CanvasGroup cg = Loader.GetComponent<CanvasGroup> ();
		
		if( value > 0.0f ){
			Loader.SetActive(true);
		}else{
			Loader.SetActive(false);
		}
		
		cg.alpha = value;
	}
	#endregion
	
	void Update () {
		
		// In Unity, the device back button also reports KeyCode.Escape.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// User pressed escape -> back to previous menu
			onBack ();
		}
		
	}
	
}
