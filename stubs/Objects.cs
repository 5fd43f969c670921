// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and the yield instructions. Written for this project from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// Destroy takes effect at once here and sends no OnDestroy message, only OnDisable; Unity
		/// defers the destruction until after the current frame's update loop and calls OnDestroy
		/// on each destroyed MonoBehaviour.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (IsNull(o)) return;
			if (o is GameObject go) go.DestroyTree();
			else if (o is Component c) c.gameObject.RemoveComponent(c);
			else o.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// Called on a child object, this marks the child's whole root here; Unity only honours
			// DontDestroyOnLoad for root GameObjects or components on them, and otherwise logs a
			// warning and leaves the object alone.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return go.Clone();
			// Anything other than a GameObject comes back as the same instance here, and null
			// comes back as null; Unity throws on null, clones the whole GameObject when given a
			// Component and returns the copied component, and copies other objects.
			return original;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			GameObject go = o as GameObject;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			if (found.Length == 0) return null;
			return found[0];
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject g in Engine.SceneObjects())
				if (g.activeInHierarchy) found.AddRange(g.GetComponents<T>());
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool dontDestroy;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool wasActive = activeInHierarchy;
			if (!value) foreach (GameObject g in Tree()) if (g.activeInHierarchy) g.OnDeactivate();
			activeSelfValue = value;
			if (!wasActive && activeInHierarchy) Engine.Activate(ActiveTree());
		}

		void OnDeactivate()
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awake && mb.enabled) Engine.Call(mb, "OnDisable");
				if (mb != null) Engine.StopCoroutines(mb, null);
			}
		}

		internal List<GameObject> ActiveTree()
		{
			List<GameObject> active = new List<GameObject>();
			foreach (GameObject g in Tree())
				if (g.activeInHierarchy) active.Add(g);
			return active;
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree()) yield return g;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				RectTransform rt = new RectTransform();
				rt.CopyFrom(transform);
				components[components.IndexOf(transform)] = rt;
				rt.gameObject = this;
				transform = rt;
				return rt;
			}
			if (typeof(UI.IRectComponent).IsAssignableFrom(type) && !(transform is RectTransform)) AddComponent(typeof(RectTransform));
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!isAsset && !Engine.building && activeInHierarchy) Engine.Activate(new[] { this }, c);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awake && mb.enabled && activeInHierarchy) Engine.Call(mb, "OnDisable");
			components.Remove(c);
			c.destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found) return found;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			if (found.Length == 0) return default(T);
			return found[0];
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject g in ActiveTree()) found.AddRange(g.GetComponents<T>());
			return found.ToArray();
		}

		public void SendMessage(string method, object value)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(mb, method, value);
		}

		/// <summary>
		/// Only an exact object name matches here; Unity's Find also accepts a path with '/'
		/// separators.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.SceneObjects())
				if (g.activeInHierarchy && g.name == name) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined just gives an empty array in this stub, unlike Unity, which
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjects())
				if (g.activeInHierarchy && g.tag == tag) found.Add(g);
			return found.ToArray();
		}

		internal void DestroyTree()
		{
			if (transform.parent != null && !transform.parent.gameObject.destroyed) transform.parent.children.Remove(transform);
			foreach (GameObject g in Tree().ToArray())
			{
				if (g.activeInHierarchy) g.OnDeactivate();
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
		}

		// Clones this object and its children; references among the cloned objects point at the clones.
		internal GameObject Clone()
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool was = Engine.building;
			Engine.building = true;
			GameObject clone = CloneInto(null, map);
			Engine.building = was;
			clone.name = name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
			if (!was && clone.activeInHierarchy) Engine.Activate(clone.ActiveTree());
			return clone;
		}

		GameObject CloneInto(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(name);
			g.tag = tag; g.activeSelfValue = activeSelfValue;
			map[this] = g;
			if (transform is RectTransform) g.AddComponent(typeof(RectTransform));
			g.transform.CopyLocal(transform);
			if (parent != null) g.transform.SetParent(parent, false);
			map[transform] = g.transform;
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and unserialized ones included, and
				// the copies share any referenced lists or arrays; Unity's Instantiate copies only
				// serialized fields.
				Component copy = c.CloneComponent();
				copy.destroyed = false;
				copy.ResetState();
				g.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in transform.children) child.gameObject.CloneInto(g.transform, map);
			return g;
		}

		static void Remap(Component comp, Dictionary<Object, Object> map)
		{
			for (Type t = comp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					object v = f.GetValue(comp);
					if (v != null && map.TryGetValue((Object)v, out Object nv)) f.SetValue(comp, nv);
				}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		/// <summary>
		/// Only the getter is overridden, so setting a component's name stores it on the component
		/// and is never seen, because reading always gives the GameObject's name; in Unity, setting
		/// Component.name renames the GameObject.
		/// </summary>
		public override string name { get { return gameObject.name; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }
		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
		internal virtual void ResetState() { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awake && gameObject.activeInHierarchy) Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		internal override void ResetState() { awake = false; started = false; }

		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time); }
		public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method)
		{
			IEnumerator routine = (IEnumerator)Engine.FindMethod(GetType(), method, 0).Invoke(this, null);
			return Engine.StartCoroutine(this, routine, method);
		}
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, method); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal virtual void CopyLocal(Transform t)
		{
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
		}
		internal void CopyFrom(Transform t)
		{
			CopyLocal(t);
			parentValue = t.parentValue; children = t.children;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(t)] = this;
			foreach (Transform c in children) c.parentValue = this;
		}

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null)
			{
				p.children.Add(this);
				if (p.gameObject.isAsset != gameObject.isAsset) foreach (GameObject g in gameObject.Tree()) g.isAsset = p.gameObject.isAsset;
			}
			if (worldPositionStays) { position = pos; rotation = rot; }
		}
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public Transform FindChild(string name)
		{
			foreach (Transform c in children)
				if (c.name == name) return c;
			return null;
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentValue == null ? v : parentValue.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentValue == null ? p : parentValue.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRotation) * (v - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 point)
		{
			Vector3 dir = point - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir);
		}
		public void Translate(Vector3 delta) { position += rotation * delta; }
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal double waitUntil;
		internal bool done;
	}
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }

	// An operation that finishes on the frame after its scene activation is allowed.
	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation;
		internal int allowedFrame = -1;
		public bool isDone
		{
			get
			{
				if (!allowSceneActivation) return false;
				if (allowedFrame < 0) allowedFrame = Time.frameCount;
				return Time.frameCount > allowedFrame;
			}
		}
	}
}
