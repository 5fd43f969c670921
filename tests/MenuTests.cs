/*
 * Drives the main menu through the Play and Engine helpers: each test starts from Play.Fresh,
 * triggers menu handlers by name, a key, a level change or elapsed time, and then asserts on
 * reported text lines, saved data, scene objects and audio volume.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1-8: the main menu.
public class MenuTests
{
	/// <summary>
	/// The Menu is found anew on every read instead of being cached, so after Play.Fresh or
	/// Play.Restart it returns whichever Menu exists at that moment.
	/// </summary>
	static Menu Menu { get { return Object.FindObjectOfType<Menu>(); } }

	[Fact]
	public void OpeningPlaysMusicFadesLoaderStartsAnalyticsOnceAndShowsAds()
	{
		Play.Fresh();
		Assert.True(Play.Reported("Sound: menu_music"));
		Assert.False(Menu.Loader.activeSelf);
		Assert.Equal(0f, Menu.Loader.GetComponent<CanvasGroup>().alpha);
		Assert.True(Play.Reported("Ads: showing ad"));
		Assert.Equal(Global.adSize, GameObject.FindGameObjectsWithTag("Ad")[0].GetComponent<RectTransform>().offsetMin.y);
		Assert.Equal("boton_sonido_off", Menu.button_options.GetComponent<Image>().sprite.name);

		// Reloading the menu checks that the analytics session is started and the music object is
		// created only once, not once per visit to the menu.
		Menu.screenManager.changeLevel("menu_main");
		Engine.Run(1f);
		Assert.True(Play.Reported("Analytics: screen menu_main"));
		Assert.Single(Engine.Reports.FindAll(r => r == "Analytics: session started"));
		Assert.Single(GameObject.FindGameObjectsWithTag("Music"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayWithoutSavedGameGoesToTournamentChoice()
	{
		Play.Fresh();
		Play.Do("call onPlay");
		Assert.Equal("menu_selectlocation", Application.loadedLevelName);
	}

	[Fact]
	public void PlayWithSavedGameRaisesContinuePrompt()
	{
		Play.Fresh();
		// With a saved level present, onPlay should ask whether to continue instead of leaving the
		// scene.
		DataStore.setSavedLevel(2);
		Play.Do("call onPlay");
		Assert.True(Menu.canvas.GetComponent<Animator>().GetBool("Continue"));
		Assert.True(Play.Reported("Animator: trigger Continue"));
		Assert.Equal("menu_main", Application.loadedLevelName);
	}

	[Fact]
	public void SoundOffIsSavedAndSurvivesRestart()
	{
		Play.Fresh();
		Play.Do("call changeAudioSettings");
		Assert.Equal(0f, AudioListener.volume);
		// The mute must come back from saved data after a restart: the volume stays at 0 and the
		// menu music is not reported.
		Play.Restart();
		Assert.True(DataStore.isMuted());
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Play.Reported("Sound: menu_music"));
		Assert.Contains("Image Sound: boton_sonido_on", Play.Look());
		Play.Do("call changeAudioSettings");
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void CreditsShowAndHide()
	{
		Play.Fresh();
		Play.Do("call showCredits");
		Assert.True(Menu.Creditos.activeSelf);
		Assert.Equal(0f, Menu.Creditos.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Equal(0.5f, Menu.Loader.GetComponent<CanvasGroup>().alpha);
		Play.Do("call hideCredits");
		Assert.False(Menu.Creditos.activeSelf);
		Assert.False(Menu.Loader.activeSelf);
	}

	[Fact]
	public void ShareOnFacebookAndTwitterAndMoreGames()
	{
		Play.Fresh();
		Play.Do("call onBtFacebook", "call onBtTwitter", "call OnBtMoreGames");
		Assert.Contains(FB.Posts, p => p.Contains("Let your fingers play"));
		Assert.Contains(TwitterBridge.Posts, p => p.StartsWith("Let your fingers play") && p.EndsWith("http://m.studio.example/fingertip"));
		Assert.True(Play.Reported("Open URL: http://m.studio.example"));
	}

	[Fact]
	public void LeaderboardsAndAchievementsSignInFirst()
	{
		Play.Fresh();
		Assert.True(GoogleGPGS.Instance().IsUserLoggedIn());
		GoogleGPGS.Reset();
		// This is called directly and checked before Engine.Run, so the test sees that the
		// leaderboards wait until time has passed and sign-in is done.
		Program.Call("onBtRanking", null);
		Assert.False(Play.Reported("GPGS: leaderboards"));
		Engine.Run(0.1f);
		Assert.True(Global.mScores.loggedIn);
		Assert.True(Play.Reported("GPGS: leaderboards: (none)"));

		GoogleGPGS.Reset();
		Play.Do("call onBtLogros");
		Assert.True(Play.Reported("GPGS: achievements: (none)"));
		// Exactly one leaderboards report so far means that opening achievements did not also open
		// the leaderboards.
		Assert.Single(Engine.Reports.FindAll(r => r.StartsWith("GPGS: leaderboards")));
	}

	[Fact]
	public void BackKeyQuits()
	{
		Play.Fresh();
		Play.Do("key escape");
		Assert.True(Engine.quit);
	}
}
