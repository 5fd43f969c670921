/*
 * Exercises the smaller game scripts one at a time, mostly in a fresh data folder started with
 * Play.Fresh. Tests that need a scene register a throwaway one with Engine.RegisterScene and load
 * it, so each script runs without the rest of the game. Effects are checked through object
 * positions, component state, engine reports and Engine.Errors. Near compares vectors by distance
 * within one thousandth, because positions come from float math.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 28-31: the other scripts.
public class OtherTests
{
	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

	[Fact]
	public void SaveLoadWritesGamesLoadsThemInANewRunAndRefusesOtherTypes()
	{
		Play.Fresh();
		// savedGames is static, so it is cleared before Load to check that a new data folder
		// yields no games.
		SaveLoad.savedGames.Clear();
		SaveLoad.Load();
		Assert.Empty(SaveLoad.savedGames);
		Game.current = new Game();
		Game.current.knight.name = "Arthur";
		SaveLoad.Save();
		// Each Save appends the current game, so two saves give two entries after the reload.
		SaveLoad.Save();
		string file = Path.Combine(Application.persistentDataPath, "savedGames.gd");
		SaveLoad.savedGames.Clear();
		SaveLoad.Load();
		Assert.Equal(2, SaveLoad.savedGames.Count);
		Assert.Equal("Arthur", SaveLoad.savedGames[1].knight.name);
		// A name that was never set comes back as an empty string.
		Assert.Equal("", SaveLoad.savedGames[1].wizard.name);

		// The save file is overwritten with a list of another type; Load must reject it with
		// SerializationException.
		using (FileStream f = File.Create(file)) new BinaryFormatter().Serialize(f, new List<string> { "x" });
		Assert.Throws<SerializationException>(() => SaveLoad.Load());
	}

	[Fact]
	public void GameplaySpawnsThreeCopiesNamedAfterTheCurrentGame()
	{
		Play.Fresh();
		Game.current = new Game();
		Game.current.knight.name = "Knight";
		Game.current.rogue.name = "Rogue";
		Game.current.wizard.name = "Wizard";
		Engine.RegisterScene("gameplay", () =>
			new GameObject("Gameplay", typeof(Gameplay)).GetComponent<Gameplay>().playerPrefab = Engine.Asset(new GameObject("Ship")));
		Engine.LoadScene("gameplay");
		Engine.Frame();
		Near(Vector3.zero, GameObject.Find("Knight").transform.position);
		Near(new Vector3(2, 0, 0), GameObject.Find("Rogue").transform.position);
		// Copies are placed 2 units apart on x, in knight, rogue, wizard order.
		Near(new Vector3(4, 0, 0), GameObject.Find("Wizard").transform.position);
		Assert.Null(GameObject.Find("Ship"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ScreenConsoleShowsTheLatestLogMessageCutWhenLong()
	{
		Play.Fresh();
		Engine.RegisterScene("console", () => new GameObject("Console", typeof(Text), typeof(ScreenConsole)));
		Engine.LoadScene("console");
		ScreenConsole console = Object.FindObjectOfType<ScreenConsole>();
		Text text = console.GetComponent<Text>();
		Debug.Log("first");
		Debug.Log("latest");
		Engine.Frame();
		// Only the latest message is shown, followed by a newline.
		Assert.Equal("latest\n", text.text);
		Debug.Log(new string('a', 6000));
		Engine.Frame();
		// A 6000-character message is cut to 4000 characters.
		Assert.Equal(4000, text.text.Length);

		console.gameObject.SetActive(false);
		Debug.Log("while off");
		console.gameObject.SetActive(true);
		Engine.Frame();
		// A message logged while the console is inactive does not replace the text shown.
		Assert.Equal(4000, text.text.Length);
	}

	[Fact]
	public void MenuCameraWagglesOnACircleAroundItsStart()
	{
		Play.Fresh();
		Transform cam = Camera.main.transform;
		// The camera starts 0.1 from (0, 1, -4) and stays at z -4, so it moves on a small circle
		// around its start.
		Vector3 start = new Vector3(0, 1, -4), before = cam.position;
		Engine.Run(5f);
		Assert.True((cam.position - before).magnitude > 0.03f);
		foreach (Vector3 p in new[] { before, cam.position })
		{
			Assert.Equal(0.1f, (p - start).magnitude, 4);
			Assert.Equal(start.z, p.z, 4);
		}
		// Throughout, it faces the point (0, 0, 0.1).
		Near((new Vector3(0, 0, 0.1f) - cam.position).normalized, cam.forward);
	}

	[Fact]
	public void ChoiceCamerasCircleTheStageAndLookAtTheFinger()
	{
		Play.Fresh();
		Play.Do("call onPlay");
		Transform cam = Object.FindObjectOfType<CircleCamera>().transform, stage = GameObject.Find("Stage").transform;
		Vector3 before = cam.position - stage.position;
		Engine.Run(3f);
		Vector3 now = cam.position - stage.position;
		// In three seconds the camera sweeps more than 45 degrees around the stage, keeping its
		// height and horizontal distance and facing the stage centre.
		Assert.True(Vector2.Angle(new Vector2(before.x, before.z), new Vector2(now.x, now.z)) > 45f);
		Assert.Equal(before.y, now.y, 3);
		Assert.Equal(new Vector2(before.x, before.z).magnitude, new Vector2(now.x, now.z).magnitude, 1);
		Assert.True(Vector3.Angle(-now, cam.forward) < 1f);

		Play.Do("call Select");
		Assert.Equal("menu_selectplayer", Application.loadedLevelName);
		cam = Object.FindObjectOfType<LookAt>().transform;
		Transform finger = GameObject.Find("Finger").transform;
		foreach (Vector3 p in new[] { new Vector3(1, 0, 0), new Vector3(-1, 2, 1) })
		{
			finger.position = p;
			Engine.Frame();
			// After one frame the camera looks at the finger's new position.
			Near((finger.position - cam.position).normalized, cam.forward);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LimitTurnsTheBallBackAndTheCrowdJumpsOnApplauseThenSettles()
	{
		Play.Fresh();
		// Selects the first tournament and player, starts the match and waits seven seconds for
		// play to begin.
		Play.Do("call onPlay", "call Select", "call Select", "call onSelect", "wait 7");
		Transform[] fingers = Object.FindObjectsOfType<AudienceFinger>().Select(f => f.transform).ToArray();
		float[] rest = fingers.Select(f => f.position.y).ToArray();
		// The crowd counts as jumping while any finger is off its resting height.
		System.Func<bool> jumping = () => Enumerable.Range(0, fingers.Length).Any(i => fingers[i].position.y != rest[i]);
		Rigidbody ball = GameObject.Find("Ball").GetComponent<Rigidbody>();
		Assert.True(Program.Swipe(0, 3000));
		float vz = ball.velocity.z;
		Assert.True(Engine.RunUntil(() => ball.velocity.z > 0, 1f));
		// Past the limit the ball turns back with half its speed, reversed on z, and stays between
		// -9.3 and -8.7.
		Assert.Equal(-0.5f * vz, ball.velocity.z, 3);
		Assert.InRange(ball.transform.position.z, -9.3f, -8.7f);
		Assert.False(jumping());

		Play.Do("swipe 0 3000"); // a double fault: the opponent's point
		Assert.True(Engine.RunUntil(jumping, 2f));
		Assert.True(Play.Reported("Sound: applause"));
		// Three seconds after the applause every finger is back at rest.
		Engine.Run(3f);
		Assert.False(jumping());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EditableDictionaryMirrorsItsPairsOnlyWhenReady()
	{
		AudioDictionary d = new AudioDictionary();
		AudioClip clip = new AudioClip { name = "ace" };
		d.Add("ace", clip);
		d.OnBeforeSerialize();
		d.Clear();
		// Without ready, the pairs captured before serializing are not restored, so the dictionary
		// stays empty.
		d.OnAfterDeserialize();
		Assert.Empty(d);

		// ready is a serialized field: set as the inspector would.
		typeof(EditableDictionary<string, AudioClip>).GetField("ready", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(d, true);
		d.Add("ace", clip);
		d.OnBeforeSerialize();
		d.Clear();
		d.Add("fault", null);
		// With ready set, deserializing replaces the contents with the serialized pairs, dropping
		// the "fault" entry added in between.
		d.OnAfterDeserialize();
		Assert.Same(clip, Assert.Single(d).Value);
		Assert.Equal("ace", Assert.Single(d).Key);
	}

	[Fact]
	public void ExtensionsHelpers()
	{
		// Angles are measured counterclockwise from the reference in 0 to 360: (1,0) from up is
		// 270, (-1,0) is 90.
		Assert.Equal(270f, Extensions.FullAngle(new Vector2(1, 0), Vector2.up), 3);
		Assert.Equal(90f, Extensions.FullAngle(new Vector2(-1, 0), Vector2.up), 3);
		Assert.Equal(180f, Extensions.FullAngle(new Vector2(0, -1), Vector2.up), 3);
		// Rotating (2,0,0) 90 degrees about y around (1,0,0) gives (1,0,-1).
		Near(new Vector3(1, 0, -1), new Vector3(2, 0, 0).rotateAroundPoint(new Vector3(1, 0, 0), Quaternion.AngleAxis(90, Vector3.up)));

		Play.Fresh();
		Camera cam = new GameObject("cam", typeof(Camera)).GetComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, -10);
		Rect r = new Bounds(new Vector3(1, 0, 0), new Vector3(2, 2, 2)).ToScreenSpace(cam);
		// f is pixels per world unit at distance 10 with a 30-degree half field of view and 640 as
		// half the screen height, about 110.85; the two-unit box is therefore 2f wide and tall.
		float f = 640f / Mathf.Tan(30 * Mathf.Deg2Rad) / 10f;
		Assert.Equal(360f, r.x, 2);
		Assert.Equal(640f - f, r.y, 2);
		Assert.Equal(2 * f, r.width, 2);
		Assert.Equal(2 * f, r.height, 2);

		AudioSource source = cam.gameObject.AddComponent<AudioSource>();
		List<AudioClip> clips = new List<AudioClip> { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
		// With forty random plays, both clips are almost certain to be reported; missing one has
		// odds of 2 × 0.5^40.
		for (int i = 0; i < 40; i++) source.PlayRandom(clips);
		Engine.Frame();
		Assert.True(Play.Reported("Sound: a") && Play.Reported("Sound: b"));
		Assert.Contains(source.clip, clips);
		// An empty list throws an ArgumentException or a subclass.
		Assert.ThrowsAny<System.ArgumentException>(() => source.PlayRandom(new List<AudioClip>()));
	}

	[Fact]
	public void ScreenManagerChangesLevelAfterEachOperationInOrderAndOpensPages()
	{
		Play.Fresh();
		ScreenManager manager = Object.FindObjectOfType<ScreenManager>();
		manager.loadWebpage("http://m.studio.example/page");
		Assert.True(Play.Reported("Open URL: http://m.studio.example/page"));
		Engine.RegisterScene("next", () => { });
		AsyncOperation[] ops = { new AsyncOperation(), new AsyncOperation() };
		// Time is paused so the test can check that changeLevel sets timeScale back to 1.
		Time.timeScale = 0f;
		manager.changeLevel("next", ops);
		Assert.True(Engine.RunUntil(() => ops[1].allowSceneActivation, 1f));
		Assert.True(ops[0].isDone);
		// The first operation is done and the second is allowed to activate, yet the scene has not
		// changed until a later frame.
		Assert.Equal("menu_main", Application.loadedLevelName);
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "next", 1f));
		Assert.True(ops[1].isDone);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Play.Reported("Analytics: screen next"));
	}
}
