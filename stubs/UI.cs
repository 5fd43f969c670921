// Stand-in for Unity's UI (UnityEngine.UI), RectTransform and event system (UnityEngine.EventSystems).
// Written for this project from the game's calls; the example reads texts and taps buttons itself.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 offsetMin;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		internal override void CopyLocal(Transform t)
		{
			base.CopyLocal(t);
			RectTransform r = t as RectTransform;
			if (r == null) return;
			anchoredPosition = r.anchoredPosition; sizeDelta = r.sizeDelta; offsetMin = r.offsetMin; pivot = r.pivot;
		}
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class Canvas : Behaviour, UI.IRectComponent { }
}

namespace UnityEngine.UI
{
	// Components that need a RectTransform on their object, as Unity's UI components do.
	internal interface IRectComponent { }

	public class Graphic : Behaviour, IRectComponent
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour, IRectComponent { }

	public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }

	public class PhysicsRaycaster : Behaviour { }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
	}
}
