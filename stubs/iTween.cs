// Stands in for the iTween animation plugin and iTweenPath. Written for this project from the game's calls:
// each call adds an iTween component to the target that plays one linear tween and then removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Every ease name the game uses. Easing is linear whatever the name (strings are accepted too).
	public enum EaseType { easeInSine, easeOutSine, easeInOutSine, easeOutQuad, easeInBack, easeOutBack, easeInOutBack, easeOutBounce }

	enum Kind { Value, Move, Scale, Rotate }

	Kind kind;
	Hashtable args;
	float duration = 1f, delayLeft, elapsed;
	bool unscaled, local, begun, finished;

	// ValueTo
	float fromValue, toValue;
	// MoveTo/MoveFrom/ScaleTo/ScaleFrom/RotateTo: start and end values and the axes that change.
	Vector3 startVec, endVec;
	bool ax, ay, az;
	bool startFixed;             // the From calls fix both ends when they are made
	Vector3[] path;              // MoveTo along a path: the points passed through, in order
	float[] pathLengths;         // cumulative length at each point

	// ---- the calls ----

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }

	// Removes every tween on the object; none of them completes.
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>())
		{
			t.finished = true;
			Destroy(t);
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
	{
		if (target == null) return;
		iTween t = target.AddComponent<iTween>();
		t.Configure(args ?? new Hashtable(), kind, from);
	}

	// ---- setting up ----

	void Configure(Hashtable a, Kind k, bool from)
	{
		args = a;
		kind = k;
		if (Has("time")) duration = Float("time");
		if (Has("delay")) delayLeft = Float("delay");
		unscaled = Has("ignoretimescale") && Convert.ToBoolean(Get("ignoretimescale"));
		local = Has("islocal") && Convert.ToBoolean(Get("islocal"));

		if (kind == Kind.Value)
		{
			fromValue = Has("from") ? Float("from") : 0f;
			toValue = Has("to") ? Float("to") : 0f;
			return;
		}

		if (kind == Kind.Move && Has("path")) { ax = ay = az = true; return; }
		bool whole = Has(VectorKey) && Get(VectorKey) is Vector3;
		ax = whole || Has("x"); ay = whole || Has("y"); az = whole || Has("z");

		if (from)
		{
			// The object jumps to the given values now and tweens back to where it is.
			endVec = Current();
			startVec = Target(endVec);
			startFixed = true;
			Write(startVec);
		}
	}

	// Done when the tween begins (after its delay): the start is where the object is then.
	void Begin()
	{
		if (kind == Kind.Value || startFixed) return;
		startVec = Current();
		if (kind == Kind.Move && Has("path"))
		{
			List<Vector3> points = new List<Vector3>();
			points.Add(startVec);
			points.AddRange((Vector3[])Get("path"));
			path = points.ToArray();
			pathLengths = new float[path.Length];
			for (int i = 1; i < path.Length; i++) pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
			endVec = path[path.Length - 1];
			return;
		}
		endVec = Target(startVec);
	}

	// The given values laid over the base: a whole vector, or the axes x/y/z that are given.
	Vector3 Target(Vector3 basis)
	{
		Vector3 v = basis;
		if (Has(VectorKey) && Get(VectorKey) is Vector3 whole) v = whole;
		if (Has("x")) v.x = Float("x");
		if (Has("y")) v.y = Float("y");
		if (Has("z")) v.z = Float("z");
		return v;
	}

	string VectorKey { get { return kind == Kind.Move ? "position" : "scale"; } }

	Vector3 Current()
	{
		switch (kind)
		{
			case Kind.Move: return local ? transform.localPosition : transform.position;
			case Kind.Scale: return transform.localScale;
			default: return transform.eulerAngles;
		}
	}

	// ---- playing ----

	void Update()
	{
		if (finished || !this) return;
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delayLeft > 0f)
		{
			delayLeft -= dt;
			if (delayLeft > 1e-5f) return;
			dt = Math.Max(0f, -delayLeft);
			delayLeft = 0f;
		}
		if (!begun) { begun = true; Begin(); }

		elapsed += dt;
		bool done = duration <= 0f || elapsed >= duration - 1e-5f;
		Step(done ? 1f : elapsed / duration);
		if (!done || finished || !this) return;

		finished = true;
		if (Has("oncomplete"))
		{
			GameObject target = TargetObject("oncompletetarget");
			if (target != null) target.SendMessage(Convert.ToString(Get("oncomplete")), null);
		}
		Destroy(this);
	}

	// Sets the value at t (0..1; 1 gives the exact end) and sends onupdate.
	void Step(float t)
	{
		object update;
		if (kind == Kind.Value)
		{
			float v = t >= 1f ? toValue : fromValue + (toValue - fromValue) * t;
			update = v;
		}
		else
		{
			Write(t >= 1f ? endVec : Interpolate(t));
			update = null;
		}
		if (Has("onupdateparams")) update = Get("onupdateparams");
		if (Has("onupdate"))
		{
			GameObject target = TargetObject("onupdatetarget");
			if (target != null) target.SendMessage(Convert.ToString(Get("onupdate")), update);
		}
	}

	Vector3 Interpolate(float t)
	{
		if (path != null) return PathPoint(t);
		if (kind == Kind.Rotate)
			return new Vector3(startVec.x + Angle(startVec.x, endVec.x) * t, startVec.y + Angle(startVec.y, endVec.y) * t, startVec.z + Angle(startVec.z, endVec.z) * t);
		return startVec + (endVec - startVec) * t;
	}

	// The shortest signed turn from a to b, in degrees.
	static float Angle(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// Straight lines through the path's points, at an even speed over the whole length.
	Vector3 PathPoint(float t)
	{
		float total = pathLengths[pathLengths.Length - 1];
		if (path.Length == 1) return path[0];
		if (total <= 0f) return path[path.Length - 1];
		float s = t * total;
		for (int i = 1; i < path.Length; i++)
		{
			if (s > pathLengths[i] && i < path.Length - 1) continue;
			float seg = pathLengths[i] - pathLengths[i - 1];
			float u = seg > 0f ? (s - pathLengths[i - 1]) / seg : 1f;
			return path[i - 1] + (path[i] - path[i - 1]) * Mathf.Clamp01(u);
		}
		return path[path.Length - 1];
	}

	// Writes only the axes the tween changes; rotations are written whole from the start's angles.
	void Write(Vector3 v)
	{
		if (kind == Kind.Rotate)
		{
			Vector3 e = new Vector3(ax ? v.x : startVec.x, ay ? v.y : startVec.y, az ? v.z : startVec.z);
			transform.eulerAngles = e;
			return;
		}
		Vector3 c = Current();
		if (ax) c.x = v.x;
		if (ay) c.y = v.y;
		if (az) c.z = v.z;
		if (kind == Kind.Scale) transform.localScale = c;
		else if (local) transform.localPosition = c;
		else transform.position = c;
	}

	// ---- the arguments, keys read without regard to case ----

	GameObject TargetObject(string key)
	{
		return Has(key) ? (GameObject)Get(key) : gameObject;
	}

	bool Has(string key) { return Find(key, out _); }
	object Get(string key) { Find(key, out object v); return v; }
	float Float(string key) { return Convert.ToSingle(Get(key)); }

	bool Find(string key, out object value)
	{
		foreach (DictionaryEntry e in args)
			if (e.Key is string s && string.Equals(s, key, StringComparison.OrdinalIgnoreCase)) { value = e.Value; return true; }
		value = null;
		return false;
	}
}

// A named path of points set in the scene, read by iTweenPath.GetPath.
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	// A copy of the nodes of the path of that name in the scene, or null.
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in FindObjectsOfType<iTweenPath>())
			if (p.pathName == requestedName) return p.nodes == null ? new Vector3[0] : p.nodes.ToArray();
		return null;
	}
}
