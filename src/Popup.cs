using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

public class Popup : MonoBehaviour {

	public Canvas ownerCanvas;
	
	Camera overlay;
	Canvas popup;
	BlurOptimized blur;
	ScreenOverlay screenOverlay;
	Text text;
	Vector3 buyPos;
	Vector3 cancelPos;
	GameObject buyBtn;
	GameObject cancelBtn;

	// Use this for initialization
	void Start () {
		// Canvas para este popup
		popup = GetComponent<Canvas> ();
		
		// Cameras que teneemos en la capa de overlay
		overlay = GameObject.Find ("Overlay").GetComponent<Camera> ();
		// The object named "Overlay" must carry BlurOptimized and ScreenOverlay, because show,
		// hide and blendOverlay drive both.
		blur = overlay.GetComponent<BlurOptimized> ();
		screenOverlay = overlay.GetComponent<ScreenOverlay> ();
		
		// Componentes del GUI
		text = transform.FindChild ("Call").GetComponent<Text> ();
		buyBtn = transform.FindChild ("Buy").gameObject;
		cancelBtn = transform.FindChild ("Cancel").gameObject;
		
		// Posiciones originales de los elementos de este popup
		buyPos = buyBtn.transform.localPosition;
		cancelPos = cancelBtn.transform.localPosition;
	}
	
	// Muestra el popup
	public void show()
	{
		popup.enabled = true;
		blur.enabled = true;
		screenOverlay.enabled = true;
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 0f, 
			"to", 1f, 
			"time", 0.2f,
			"easetype", iTween.EaseType.easeInSine,
			"onupdate", "blendOverlay",
			"onupdatetarget", this.gameObject
		));

		// Running tweens are stopped and positions reset before MoveFrom. This way the buttons
		// bounce in from x ±3 to their stored spots, even if hide's move-out was still playing.
		iTween.Stop (buyBtn);
		iTween.Stop (cancelBtn);
		reset ();
		iTween.MoveFrom(buyBtn, iTween.Hash(
			"x", -3,
			"time", 0.8f,
			"easetype", iTween.EaseType.easeOutBounce
		));
		iTween.MoveFrom (cancelBtn, iTween.Hash(
			"x", 3,
			"time", 0.8f,
			"easetype", iTween.EaseType.easeOutBounce
		));
		
		
		// Raycasts on the owner canvas are off while the popup shows, so the screen behind ignores
		// taps. hide turns them back on at once, before its fade ends.
		ownerCanvas.GetComponent<GraphicRaycaster> ().enabled = false;
	}

	// Oculta el popup
	public void hide()
	{
		GameObject buy = transform.FindChild("Buy").gameObject;
		GameObject cancel = transform.FindChild("Cancel").gameObject;
		iTween.ValueTo (this.gameObject, iTween.Hash (
			"from", 1f, 
			"to", 0f, 
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutSine,
			"onupdate", "blendOverlay",
			"onupdatetarget", this.gameObject,
			"oncomplete", "completeHide",
			"oncompletetarget", this.gameObject
		));
		
		iTween.MoveTo (buy, iTween.Hash(
			"x", -3,
			"time", 0.8f,
			"easetype", iTween.EaseType.easeOutBounce
		));
		iTween.MoveTo (cancel, iTween.Hash(
			"x", 3,
			"time", 0.8f,
			"easetype", iTween.EaseType.easeOutBounce
		));
		
		ownerCanvas.GetComponent<GraphicRaycaster> ().enabled = true;
	}

	// Completa la ocultacion del popup
	void completeHide()
	{
		// Ocultamos los componentes de la capa de overlay
		blur.enabled = false;
		// Zeroed so the next show starts from no blur, which matches blendOverlay at alpha 0.
		blur.blurIterations = 0;
		blur.downsample = 0;
		screenOverlay.enabled = false;
		popup.enabled = false;
	}

	// Vuelve a colocar los componentes en su posicion inicial
	void reset(){
		buyBtn.transform.localPosition = buyPos;
		cancelBtn.transform.localPosition = cancelPos;
		Color col = text.color;
		col.a = 0f;
		text.color = col;
	}

	public void onBtBuy()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.briretec.fingertip");
	}
	
	// Animación de blando del fondo y difuminado de el tetxo de popup
	void blendOverlay(float alpha)
	{
		// Example: alpha 0.5 gives 1 iteration and downsample 1 (the int cast truncates), blur
		// size 2, intensity 1.2 and text alpha 0.505.
		blur.blurIterations = (int)Mathf.Lerp (0, 2, alpha);
		blur.downsample = (int)Mathf.Lerp (0, 2, alpha);
		blur.blurSize = Mathf.Lerp (0, 4, alpha);
		screenOverlay.intensity = Mathf.Lerp (2f, 0.4f, alpha);
		Color col = text.color;
		col.a = Mathf.Lerp (0.01f, 1f, alpha);
		text.color = col;
	}
}
