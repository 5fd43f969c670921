// The start: plays the engine's part. It builds the scenes (Scenes.cs), runs the frame loop and
// turns typed commands into the taps, swipes and keys a player gives.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.LoadScene("menu_main");
		Engine.Run(1f);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!Run(line)) Console.WriteLine("unknown command: " + line);
		}
		if (!Engine.quit) Application.Quit();
	}

	// Carries out one command of the example; false when it is not one.
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		switch (w[0])
		{
			case "call": Call(w[1], w.Length > 2 ? w[2] : null); Engine.Run(1f); return true;
			case "key": if (w.Length > 1 && w[1] == "escape") { Input.Press(KeyCode.Escape); Engine.Run(1f); return true; } return false;
			case "swipe": Swipe(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)); return true;
			case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Run(1f); return true;
			case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Run(1f); return true;
			case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); return true;
			case "look": Look(); return true;
			case "quit": Application.Quit(); return true;
		}
		return false;
	}

	// Taps the button wired to a public method of a script in the scene.
	public static void Call(string method, string arg)
	{
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (m == null || m.GetParameters().Length != (arg == null ? 0 : 1)) continue;
				object[] a = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
				try { m.Invoke(mb, a); }
				catch (TargetInvocationException e) { Engine.Errors.Add(e.InnerException.ToString()); Debug.LogError(e.InnerException); }
				return;
			}
		}
		Console.WriteLine("no button for " + method);
	}

	// Waits until the ball is the player's to hit, then drags from it DX, DY pixels in 0.1 s.
	public static bool Swipe(float dx, float dy)
	{
		Player player = null;
		if (!Engine.RunUntil(() => (player = Object.FindObjectOfType<Player>()) != null && Camera.main != null && Camera.main.GetComponent<PhysicsRaycaster>().enabled && IsPlayersBall(player.ball), 30f))
		{
			Console.WriteLine("the ball is not yours to hit");
			return false;
		}
		Vector2 start = Camera.main.WorldToScreenPoint(player.ball.transform.position);
		Input.SetFinger(start);
		player.onTouchHit(new PointerEventData { position = start });
		Vector2 last = start;
		for (int i = 1; i <= 6; i++)
		{
			Engine.Frame();
			Vector2 p = start + new Vector2(dx, dy) * (i / 6f);
			Input.SetFinger(p);
			player.onTouchMoved(new PointerEventData { position = p, delta = p - last });
			last = p;
		}
		player.onTouchReleased(new PointerEventData { position = last });
		Input.SetFinger(null);
		Engine.Run(1f);
		return true;
	}

	// Hovering for the player's serve, or on the player's side after its first bounce there.
	public static bool IsPlayersBall(Ball ball)
	{
		object state = typeof(Ball).GetField("ballstate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ball);
		BallState s = (BallState)state;
		if (ball._locked || s == null || s.responsiblePlayer != Global.player1) return false;
		if (s.isServe) return ball.GetComponent<Rigidbody>().isKinematic;
		return !ball.isMovingTowardsOpponent && ball.transform.position.z > 0;
	}

	public static void Look()
	{
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		foreach (Text t in Object.FindObjectsOfType<Text>())
			if (t.text != "" && Visible(t))
				Console.WriteLine("Text " + t.name + ": " + t.text);
		foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>())
			if (t.text != "") Console.WriteLine("Text " + t.name + ": " + t.text);
		foreach (Image i in Object.FindObjectsOfType<Image>())
			if (i.sprite != null && Visible(i))
				Console.WriteLine("Image " + i.name + ": " + i.sprite.name);
		Ball ball = Object.FindObjectOfType<Ball>();
		if (ball != null) Console.WriteLine("Ball: " + ball.transform.position);
		GameGUI gui = Object.FindObjectOfType<GameGUI>();
		if (gui != null) Console.WriteLine("Score: " + Points(gui.score_player) + " - " + Points(gui.score_opponent) + ", sets " + Sets(gui.score_player) + " - " + Sets(gui.score_opponent));
	}

	// Enabled, not scaled to nothing, and under no disabled canvas.
	static bool Visible(Graphic g)
	{
		if (!g.enabled || g.transform.lossyScale == Vector3.zero) return false;
		for (Transform t = g.transform; t != null; t = t.parent)
			foreach (Canvas c in t.GetComponents<Canvas>())
				if (!c.enabled) return false;
		return true;
	}

	// A score sign's points and its lit set lights.
	public static string Points(GameObject sign) { return sign.transform.FindChild("Points").GetComponent<Text>().text; }
	public static int Sets(GameObject sign)
	{
		int lit = 0;
		foreach (Image i in sign.transform.FindChild("Points").GetComponentsInChildren<Image>())
			if (i.sprite != null && i.sprite.name == "led_on") lit++;
		return lit;
	}
}
