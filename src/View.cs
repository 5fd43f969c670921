/*
 * Base view whose Awake, in the free version, raises the bottom edge of each Ad-tagged container
 * by Global.adSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class View : MonoBehaviour
{
	protected virtual void Awake () {
		if (!Global.fullVersion) { 
			GameObject[] ads = GameObject.FindGameObjectsWithTag ("Ad");
			if (ads.Length > 0) {
				foreach (GameObject adContainer in ads) {
					var containerRectTransform = adContainer.GetComponent<RectTransform> ();
					Vector2 newMinPosition = containerRectTransform.offsetMin;
					// Only the bottom inset changes; the left offset is kept.
					newMinPosition.y = Global.adSize;
					containerRectTransform.offsetMin = newMinPosition;
				}
			}
		}
	}
}
