/*
 * Checks the menu scenes end to end through Play and Host: where the splash leads, the main menu's
 * best score, story and rating prompt, the About links, the option checkboxes and their kept
 * volumes, the loader, the ad delay and the menu and background animations. Each test starts with
 * Play.Fresh, so its prefs and data folder are new. Play.NewProcess clears the engine and
 * singletons but keeps the folder, so a test can check what a restart reads back.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheSplashOpensTheTutorialOnTheFirstRunAndTheMenuAfter()
	{
		Play.Fresh();
		Play.Open("Splash", 3);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		// The printed FakeLoader heading shows that the first run passes through that scene on its
		// way to the tutorial.
		Assert.Contains("== FakeLoader ==", Play.Printed);
		// Raising the run count and restarting on the same data folder is expected to send the
		// splash to Main instead.
		GameSettings.Instance().IncrementRunCount();
		Play.NewProcess();
		Play.Open("Splash", 3);
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void TheMainMenuShowsTheBestAndTheStoryAndAsksForARatingEachFifthTime()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("BEST_SCORE_KEY", 1200);
		PlayerPrefs.SetInt("BEST_SECTOR_KEY", 3);
		PlayerPrefs.SetInt("RUN_COUNT_KEY", 3);
		// Prompts are expected on the second opening after the count is set to 3, and on the
		// openings after 9 and 14, each one below a multiple of five. Alert 1 declines and leaves
		// the rating unreceived, alert 0 opens the rating link, and alert 2 also marks the rating
		// received.
		Play.Open("Main", 10);
		Assert.Equal("Best: Sector 3, 1200", Play.Label("bestScore"));
		Assert.Equal(string.Format(Play.Find<MainMenu>().story, 25), Play.Label("story"));
		Assert.Contains("25 sectors", Play.Label("story"));
		Assert.Null(EasyAlert.openAlert);
		Play.Open("Main");
		Assert.StartsWith("Having fun?", EasyAlert.openAlert);
		Host.Execute("alert 1");
		Assert.False(GameSettings.Instance().IsRatingReceived());
		PlayerPrefs.SetInt("RUN_COUNT_KEY", 9);
		Play.Open("Main");
		Host.Execute("alert 0");
		Assert.Contains("Open URL: " + Constants.RATE_APP_URL, Play.Printed);
		Assert.True(GameSettings.Instance().IsRatingReceived());
		// The flag is cleared again so that the opening after 14 can ask once more.
		PlayerPrefs.SetInt("RATING_RECD_KEY", 0);
		PlayerPrefs.SetInt("RUN_COUNT_KEY", 14);
		Play.Open("Main");
		Host.Execute("alert 2");
		Assert.True(GameSettings.Instance().IsRatingReceived());
		PlayerPrefs.SetInt("RUN_COUNT_KEY", 19);
		Play.Open("Main");
		// Once the rating is received, the opening after 19 shows no prompt.
		Assert.Null(EasyAlert.openAlert);
	}

	[Fact]
	public void AboutShowsTheVersionAndOpensItsLinks()
	{
		Play.Fresh();
		Play.Open("About");
		Assert.Equal("v 1.1", Play.Label("version"));
		Host.Execute("press MailAction");
		Host.Execute("press WebAction");
		Host.Execute("press TwitterAction");
		Assert.Contains("Open URL: " + string.Format(Constants.EMAIL_URL, "1.1"), Play.Printed);
		Assert.Contains("Open URL: " + Constants.WEB_URL, Play.Printed);
		Assert.Contains("Open URL: https://twitter.com/", Play.Printed);
		Host.Execute("press BackAction");
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void OptionsTurnMusicAndEffectsOffAndOnAndKeepThem()
	{
		Play.Fresh();
		// With the music volume at 0, the music box starts unchecked; checking it is expected to
		// give the camera's source 0.1.
		GameSettings.Instance().SetBGMVolume(0);
		Play.Open("Options");
		Assert.False(Play.Find<OptionsUI>().musicBox.isChecked);
		Assert.True(Play.Find<OptionsUI>().effectsBox.isChecked);
		Host.Execute("check Music on");
		Assert.Equal(0.1f, Play.Find<Camera>().GetComponent<AudioSource>().volume);
		Host.Execute("check Effects off");
		Host.Execute("press BackAction");
		Play.NewProcess();
		// These values are read after a restart, so the choices must already be in the data
		// folder.
		Assert.Equal(0f, GameSettings.Instance().GetEffectsVolume());
		Assert.Equal(0.1f, GameSettings.Instance().GetBGMVolume());
	}

	[Fact]
	public void EachSourcePlaysAtItsSettingsVolume()
	{
		Play.Fresh();
		GameSettings.Instance().SetEffectsVolume(0.5f);
		Play.Open("Stage");
		Assert.Equal(0.1f, Play.Find<Camera>().GetComponent<AudioSource>().volume);
		Assert.Equal(0.5f, Play.Find<SoundManager>().GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void TheLoaderShowsItsTextThenOpensTheStage()
	{
		Play.Fresh();
		FakeLoader.LoadStageWithText("Entering Sector 7...");
		// The text shows after 0.04 seconds and the stage is open after 0.08.
		Host.Run(0.04f);
		Assert.Equal("Entering Sector 7...", Play.Label("loading"));
		Host.Run(0.04f);
		Assert.Equal("Stage", Application.loadedLevelName);
	}

	[Fact]
	public void TheMainMenuShowsAnAdAfterItsDelay()
	{
		Play.Fresh();
		Play.Open("Main", 0.5f);
		// No ad after 0.5 seconds but one after 1.5, so the menu's delay lies between the two.
		Assert.Equal(0, Advertisement.ShowCount);
		Host.Run(1);
		Assert.Equal(1, Advertisement.ShowCount);
	}

	[Fact]
	public void MenusGrowInAndBackgroundsAnimate()
	{
		Play.Fresh();
		Play.Open("Splash", 0.25f);
		var sheet = Play.Find<AnimationSpriteSheet>().GetComponent<Renderer>().material;
		// A scale of (0.25, 0.5) shows a quarter of the texture's width and half its height, one
		// cell of a 4 by 2 sheet.
		Assert.Equal(new Vector2(0.5f, 0), sheet.GetTextureOffset("_MainTex"));
		Assert.Equal(new Vector2(0.25f, 0.5f), sheet.GetTextureScale("_MainTex"));
		Play.Open("Main", 1);
		// The scroll is expected to move down a quarter of a texture per second of Time.time,
		// checked to 4 decimals.
		Assert.Equal(-Time.time * 0.25f, Play.Find<AnimationScrollTexture>().GetComponent<Renderer>().material.mainTextureOffset.y, 4);
		Play.Open("Stage");
		Play.Find<StageUI>().PauseAction();
		var menu = Play.Find<StageUI>().pauseMenu.transform;
		Host.Run(0.04f);
		// After 0.04 seconds the pause menu is still under half size, and one second later it is
		// at full size to 3 decimals.
		Assert.True(menu.localScale.x < 0.5f);
		Host.Run(1);
		Assert.Equal(1, menu.localScale.x, 3);
	}
}
