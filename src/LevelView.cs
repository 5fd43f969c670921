/*
 * Level-selection screen that cycles through five levels by sliding two stage objects past each
 * other, and shows each level's tournament name, stars and lock state from DataStore. onNext and
 * onPrevious call setLevel, which skins the incoming stage and starts both slides. When the
 * outgoing slide ends, onAnimationEnd refreshes the UI and swaps the two stage references, so
 * escenario always names the visible stage. Scene changes wait 0.5 s so that the 0.4 s loader fade
 * finishes first.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelView : SelectView {
	public Text tournamentName;
	public GameObject escenario;
	public GameObject escenarioCambio;
    public GameObject Loader;
	private int level = 1;

	protected override void Start(){
        if (Global.musicaLoop != null && !Global.musicaLoop.isPlaying)
        {
            Global.musicaLoop.Play();
        }
        fadeIn();
		base.Start();
		setLevelSkin (level);
		UpdateLevelView();
        // Entering this screen clears any saved game in DataStore.
        DataStore.resetSavedGame();
	}

	protected override void onNext(){
		level = setLevel (level + 1);
	}
	
	protected override void onPrevious(){
		level = setLevel (level - 1);
	}
	
	private int setLevel(int newLevel){
		// The direction is chosen before wrapping, so pressing next on level 5 (newLevel 6) still
		// slides left even though the level wraps to 1.
		float x = ( newLevel > level ) ? -1.9f : 1.9f;
		
		if (newLevel > 5){
			newLevel = 1;
		}else if (newLevel < 1) {
			newLevel = 5;
		}
		
		setLevelSkin (newLevel);
		
		// The incoming stage is parked on the opposite side, at -x, so it slides in to 0 while the
		// old stage leaves toward x.
		Vector3 p = escenarioCambio.transform.position;
		p.x = -x;
		escenarioCambio.transform.position = p;
		
		// Only this tween reports completion, so onAnimationEnd runs once per switch.
		iTween.MoveTo(escenario, iTween.Hash("x", x, "time", 0.2, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "onAnimationEnd", "onCompleteTarget", gameObject));
		iTween.MoveTo(escenarioCambio, iTween.Hash("x", 0, "time", 0.2, "easetype", iTween.EaseType.easeOutQuad));
		
		return newLevel;
	}
	
	protected override void onAnimationEnd(){
		base.onAnimationEnd ();
		UpdateLevelView();
		
		//Swap levels
		GameObject temp = escenarioCambio;
		escenarioCambio = escenario;
		escenario = temp;
	}
	
	private void UpdateLevelView(){		
		// level stays between 1 and 5, so the name index runs from 0 to 4.
		tournamentName.text = Global.tournamentNames [level -1];		
		int levelStars = DataStore.getLevelStars(level);
		SetStars (levelStars);
		
		bool isLocked = DataStore.isLevelLocked (level);
		SetLockedStatus (isLocked);
		
	}
	
	private void SetStars(int levelStars){
		Image[] stars = GameObject.Find ("Stars").GetComponentsInChildren<Image> ();
		for (int i = 0; i < stars.Length; i++) {
			// The first levelStars images are lit: 2 stars over three images gives on, on, off.
			if (levelStars > i) {
				stars[i].sprite = Resources.Load<Sprite> ("GUI/star_on");
			}else {
				stars[i].sprite = Resources.Load<Sprite> ("GUI/star_off");
			}
		}
	}

	private void setLevelSkin(int a_level){
		string skin = "nivel" + a_level;
		// Only the off-screen stage gets the new texture, which is the resource named nivel plus
		// the level number; the child named Net keeps its material.
		foreach(Transform child in escenarioCambio.transform) {
			if (child.name != "Net"){
				child.GetComponent<Renderer> ().material.mainTexture = (Texture)Resources.Load (skin);
			}
		}
	}


    protected override void onSelect(){		
		Global.level = level;
        DataStore.setSavedLevel(level);
        fadeOut();
        Invoke("gotoMenu_selectplayer", 0.5f);
    }

	public void onBack(){
        fadeOut();
        Invoke("gotoMenu_main", 0.5f);		
	}

    public void gotoMenu_selectplayer(){
        screenManager.changeLevel("menu_selectplayer");
    }
    public void gotoMenu_main()
    {
        screenManager.changeLevel("menu_main");
    }
    public void fadeIn()
    {

        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.4f, "onupdate", "changeLoaderAlpha"));  
    }
    public void fadeOut()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.4f, "onupdate", "changeLoaderAlpha"));
    }
    public void fadeTo(float value)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", Loader.GetComponent<CanvasGroup>().alpha, "to", value, "time", 0.5f, "onupdate", "changeLoaderAlpha"));
    }
    public void changeLoaderAlpha(float value){
        Debug.Log ("changeLoaderAlpha -> "+value);
        CanvasGroup cg = Loader.GetComponent<CanvasGroup> ();
        // The loader is deactivated once it is fully transparent and reactivated for any alpha
        // above zero.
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

	void Update(){
		if(Input.GetKeyUp(KeyCode.Escape)){
			onBack ();
		}
	}
}
