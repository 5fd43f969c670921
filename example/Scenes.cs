// The scenes as the engine's editor would hold them: each builder creates a scene's objects and
// wires the scripts' fields. Only what the scripts look up or are wired to is built.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("menu_main", MenuMain);
	}

	static GameObject Obj(string name, Transform parent = null, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Button Btn(string name, Transform parent, string label)
	{
		Button b = Obj(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		Label("Text", b.transform, label);
		return b;
	}

	static Canvas Canvas(string name)
	{
		Canvas c = Add<Canvas>(name);
		c.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
		c.gameObject.AddComponent<GraphicRaycaster>();
		return c;
	}

	static GameObject Loader(Transform parent)
	{
		GameObject loader = Obj("Loader", parent, typeof(Image), typeof(CanvasGroup));
		return loader;
	}

	static ScreenManager Manager()
	{
		return Obj("ScreenManager", null, typeof(EventSystem), typeof(ScreenManager)).GetComponent<ScreenManager>();
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static GameObject MainCamera(string name = "Main Camera")
	{
		GameObject cam = Obj(name, null, typeof(Camera));
		cam.tag = "MainCamera";
		return cam;
	}

	static void MenuMain()
	{
		GameObject cam = MainCamera();
		cam.transform.position = new Vector3(0, 1, -4);
		cam.AddComponent<CameraWaggle>();

		AudioSource music = Add<AudioSource>("MenuMusic");
		music.tag = "Music";
		music.clip = Clip("menu_music");
		music.loop = true;

		Canvas canvas = Canvas("Canvas");
		canvas.gameObject.AddComponent<Animator>();
		Label("Title", canvas.transform, "Fingertip Tennis");
		GameObject buttons = Obj("Buttons", canvas.transform, typeof(RectTransform));
		buttons.tag = "Ad";
		Btn("Play", buttons.transform, "PLAY");

		GameObject analytics = Engine.Asset(Obj("GAv3", null, typeof(GoogleAnalyticsV3)));
		GameObject credits = Obj("Creditos", canvas.transform, typeof(RectTransform));
		Label("Text", credits.transform, "A game by the studio");
		credits.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -500);
		credits.SetActive(false);

		Menu menu = Add<Menu>("Menu");
		menu.canvas = canvas;
		menu.analytics = analytics.GetComponent<GoogleAnalyticsV3>();
		menu.screenManager = Manager();
		menu.Creditos = credits;
		menu.Loader = Loader(canvas.transform);
		menu.button_options = Btn("Sound", buttons.transform, "");
		menu.btFacebook = Btn("Facebook", buttons.transform, "");
		menu.btTwitter = Btn("Twitter", buttons.transform, "");
		menu.musicaLoop = music;
	}
}
