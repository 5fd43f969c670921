using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectView : View 
{
	public Button button_next;
	public Button button_previous;
	public Button button_back;
	public Button button_select;
	public Camera camWindow;
	public Camera camScreen;
	public Canvas canvas;
	public RectTransform viewport;
	public Popup popup;
	public ScreenManager screenManager;
	bool movementLocked;											// indica si las animaciones están bloqueadas
	bool locked;													// indica si el elemento está bloqueado
	
	// Use this for initialization
	protected virtual void Start () 
	{
		CreateViewport(canvas, viewport, camWindow);
	}
	
	#region Animaciones
	public void ShakeObject(Transform tr)
	{
		StartCoroutine(UpdateShake(tr));
	}
	
	private IEnumerator UpdateShake(Transform tr)
	{
		float shakeButtonTtl = 0.5f;
		float shakeButtonA = 0.0f;
		
		while(shakeButtonTtl > 0)
		{
			Vector3 currentEulerAngles = tr.eulerAngles;
			
			shakeButtonTtl -= Time.deltaTime;
			if(shakeButtonTtl > 0)
			{
				shakeButtonA += 0.5f;
				currentEulerAngles.z = Mathf.Cos(shakeButtonA) * 2.0f; 
			}
			else
			{
				currentEulerAngles.z = 0.0f;
			}
			
			tr.eulerAngles = currentEulerAngles;
			yield return null;
		}
	}
	#endregion
	
	#region Viewport
	// Calculamos la distancia en píxeles del viewport para mostrar los jugadores
	private void CreateViewport (Canvas c, RectTransform vp, Camera cam)
	{
		RectTransform rtCanvas = vp.parent.GetComponent<RectTransform>();
		
		Rect viewRect = new Rect ();
		Rect contentRect = new Rect ();
		viewRect.position = vp.anchoredPosition;
		viewRect.size = vp.rect.size;
		contentRect.position = rtCanvas.anchoredPosition;
		contentRect.size = rtCanvas.rect.size;	
		
		// Example: an 80 px camera over an 800-wide canvas (offsetMin 0) gives aspect 0.1. A
		// 200-wide viewport at x 0 then yields x = (400 - 100 + 0) * 0.1 * 10 = 300 and w = 200.
		Vector2 aspectRatio = new Vector2 (cam.pixelRect.size.x / contentRect.size.x, cam.pixelRect.size.y / contentRect.size.y);
		
		
		//	Necesitamos tener en cuenta que el anchor del elemento viewport es la posición X
		// Y de SU padre, por tanto debemos calcular la posición del centro de la window y de restarlos.
		float x = ( (contentRect.size.x + rtCanvas.offsetMin.x) / 2 - viewRect.size.x / 2 + viewRect.xMin) * aspectRatio.x * 10;
		float y = ( (contentRect.size.y + rtCanvas.offsetMin.y) / 2 - viewRect.size.y / 2 + viewRect.yMin) * aspectRatio.y * 10;
		float w = viewRect.width * aspectRatio.x * 10;
		float h = viewRect.height * aspectRatio.y * 10;
		
		cam.pixelRect = new Rect (x, y, w, h);
	}
	#endregion
	
	/// <summary>
	/// locked decides what Select does. A locked element opens the purchase popup in the free
	/// version and shakes in the full version.
	/// </summary>
	protected void SetLockedStatus(bool elementLocked)
	{
		Image img = button_select.GetComponentInChildren<Image>();
		Text txt = button_select.GetComponentInChildren<Text>();
		locked = elementLocked;
		
		if (elementLocked)
		{
			img.sprite = Resources.Load<Sprite>("GUI/buynow_button");
			if(!Global.fullVersion)
			{
				txt.text = "GO PREMIUM";
			} else {
				txt.text = "LOCKED";		
			}
		} else {
			img.sprite = Resources.Load<Sprite>("GUI/button");
			txt.text = "SELECT";
		}
	}
		
	#region Button events
	public void Next()
	{
		// movementLocked blocks Next and Previous until onAnimationEnd runs. Overrides must reach
		// the base onAnimationEnd, or the buttons stay blocked.
		if (movementLocked) return;		// protecion de animaciones
		movementLocked = true;
		onNext();
	}
	
	// Seleccionamos el siguiente jugador a la izquerda
	public void Previous()
	{
		if (movementLocked) return;		// protecion de animaciones
		movementLocked = true;
		onPrevious();
	}
	
	/// <summary>
	/// Only unlocked elements reach onSelect.
	/// </summary>
	public void Select()
	{
		if (locked)
		{
			// Mostramos popup
			if (!Global.fullVersion)
			{
				popup.show();
			} else {
				ShakeObject(transform);
			}
		} else {
			onSelect();
		}
	}
	#endregion
	
	#region Custom events
	// Este evento son los elementos que se deben reescribir para hacer el "override"
	protected virtual void onNext()
	{}
	
	protected virtual void onPrevious()
	{}
	
	/// <summary>
	/// This is the only place movementLocked is cleared.
	/// </summary>
	protected virtual void onAnimationEnd()
	{
		movementLocked = false;
	}
	
	protected virtual void onSelect(){}
	#endregion
}
