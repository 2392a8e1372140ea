/*
 * Checks the HUD, the menus, the license screen and the level-complete flow by reading Host.gui,
 * the texts the GUI drew, and by pressing buttons by their label through Host.Press. PlayerPrefs,
 * Time.timeScale, Application.loadedLevelName, Host.openedURLs and Host.quit record the effects
 * each screen is expected to leave behind.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The HUD, the menus, the license menu and the level-complete screen.</summary>
public class ScreenTests
{
	/// <summary>
	/// Velocity (3,4,0) shows as speed 5. The asleep ball, at a far higher speed, is ignored, so
	/// only the active ball is read. 66 frames show as 00:01.
	/// </summary>
	[Fact]
	public void Hud_ShowsTheActiveBallsSpeedTimeGooTipAndMenu()
	{
		Play.Start();
		Play.ball.rigidbody.velocity = new Vector3(3, 4, 0);
		GameObject asleep = Level.MakeBall(Vector3.right);
		asleep.GetComponent<GooMotion>().isMotionActive = false;
		asleep.rigidbody.velocity = Vector3.one * 100;
		Play.Frames(65);
		Play.gui.gooCount = 2;
		Play.gui.tipText = "Roll on";
		Play.Frames();
		// The comparison is exact and in draw order: the stats block, then the tip, then the Menu
		// button.
		Assert.Equal(new[] { "Speed: 5\nTime: 00:01\nGoo: 2", "Roll on", "Menu" }, Host.gui);
	}

	[Fact]
	public void Hud_InAWorldLevelTotalsTheLevelsSavedGoo()
	{
		// In a world level, the goo count is the sum of each level's saved -goo value, here 2 + 3
		// = 5.
		Play.Start("World01");
		PlayerPrefs.SetInt("GooBallLevel01-goo", 2);
		PlayerPrefs.SetInt("GooBallLevel10-goo", 3);
		Play.Frames();
		Assert.Equal(5, Play.gui.gooCount);
	}

	/// <summary>
	/// Pairs each button press with one frame, so the click is handled before the next check.
	/// </summary>
	static void Press(string button)
	{
		Host.Press(button);
		Play.Frames();
	}

	/// <summary>
	/// Escape pauses with timeScale 0 and shows the pause menu. The options slider value 0.3 is
	/// saved as MasterVolume when Back to Game is pressed, which also resumes time. Escape inside
	/// an open menu closes it, and Restart resumes time and reloads, clearing the players.
	/// </summary>
	[Fact]
	public void Menus_PauseOptionsAndRestartAndEscapeClosesTheInnermost()
	{
		Play.Start();
		Host.keys.Add(KeyCode.Escape);
		Play.Frames();
		Host.keys.Clear();
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { "Restart Level", "Quit Level", "Options", "Back to Game", "Unlicensed: Click to enter license info" }, Host.gui);
		Press("Options");
		Host.Slide(0, 0.3f);
		Play.Frames();
		Assert.Equal(new[] { "Master Volume", "Back to Game" }, Host.gui);
		Press("Back to Game");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MasterVolume"));
		Assert.Equal(1, Time.timeScale);
		Press("Menu");
		Host.keys.Add(KeyCode.Escape);
		Play.Frames();
		Assert.False(Play.gui.inMenu);
		Press("Menu");
		Press("Restart Level");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Time.timeSinceLevelLoad);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
	}

	/// <summary>
	/// Quit Level from a numbered level loads World01. From World01 the menu offers Quit Game,
	/// which sets Host.quit.
	/// </summary>
	[Fact]
	public void Menus_QuitLevelGoesToTheWorldAndQuitGameQuits()
	{
		Play.Start();
		Press("Menu");
		Press("Quit Level");
		Assert.Equal("World01", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Play.Start("World01");
		Press("Menu");
		Press("Quit Game");
		Assert.True(Host.quit);
	}

	/// <summary>
	/// Fields 0 to 2 take the name, email and key. A key that fails validation leaves isLicensed
	/// false and shows a retry label. The buy button opens exactly one URL, and Cancel closes the
	/// license menu and resumes time.
	/// </summary>
	[Fact]
	public void License_RefusesAWrongKeyAndTheBuyButtonOpensTheShop()
	{
		Play.Start();
		Press("Menu");
		Press("Unlicensed: Click to enter license info");
		Host.Type(0, "Ann");
		Host.Type(1, "ann@mail.example");
		Host.Type(2, "not-a-key");
		Press("Validate");
		Play.Frames();
		Assert.Contains("Invalid - Retryann@mail.example", Host.gui);
		Assert.False(Play.gui.isLicensed);
		Press("Click here to buy full version");
		Assert.Equal(new[] { "http://www.shop.example/?page_id=46" }, Host.openedURLs);
		Press("Cancel");
		Assert.False(Play.gui.inLicenseMenu);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void License_AFileWithAWrongKeyLeavesTheGameUnlicensed()
	{
		// A fresh temporary directory holds only this license file, with name, email and key
		// lines, so no other test's file is read at start.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		File.WriteAllLines(Path.Combine(Application.persistentDataPath, "license.txt"), new[] { "Ann", "ann@mail.example", "not-a-key" });
		Play.Start();
		Play.Frames();
		Assert.False(Play.gui.isLicensed);
	}

	/// <summary>
	/// Builds a portal to GooBallLevel02; free sets availableInDemo, which decides whether an
	/// unlicensed game may go through.
	/// </summary>
	static PortalTrigger Portal(bool free)
	{
		PortalTrigger portal = Level.MakeTrigger("Portal", Vector3.zero).AddComponent<PortalTrigger>();
		portal.targetLevel = "GooBallLevel02";
		portal.availableInDemo = free;
		return portal;
	}

	/// <summary>
	/// The saved bests are 5 goo and 90 seconds, and this run is 76 frames (00:01) with 2 goo. On
	/// Space, the goo best stays 5 as the higher and the time best becomes 1 as the lower. The
	/// float power is saved, level 02 loads and time resumes.
	/// </summary>
	[Fact]
	public void LevelComplete_PausesShowsResultsAndOnSpaceSavesTheBestAndLoads()
	{
		Play.Start();
		PlayerPrefs.SetInt("GooBallLevel01-goo", 5);
		PlayerPrefs.SetInt("GooBallLevel01-time", 90);
		PortalTrigger portal = Portal(true);
		Play.Frames(75);
		Play.gui.gooCount = 2;
		Play.ball.GetComponent<GooMotion>().specialPowerFloat = true;
		Play.Enter(portal.gameObject);
		Play.Frames(50);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Level Complete\nGoo: 2\nTime: 00:01\nSubmit Time or Press Space to Continue", Host.gui);
		Assert.Contains("Name:  ", Host.gui);
		Host.keys.Add(KeyCode.Space);
		Play.Frames();
		Assert.Equal(5, PlayerPrefs.GetInt("GooBallLevel01-goo"));
		Assert.Equal(1, PlayerPrefs.GetInt("GooBallLevel01-time"));
		Assert.Equal(1, PlayerPrefs.GetInt("specialPowerFloat"));
		Assert.Equal("GooBallLevel02", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	/// <summary>
	/// Without demo access the portal shows the purchase tip and the buy button. Space still saves
	/// the goo count of 1, but the current level stays loaded, and leaving the portal clears the
	/// tip.
	/// </summary>
	[Fact]
	public void LevelComplete_ALockedPortalOffersThePurchaseSavesAndStays()
	{
		Play.Start();
		PortalTrigger portal = Portal(false);
		Play.Frames();
		Play.gui.gooCount = 1;
		Play.Enter(portal.gameObject);
		Play.Frames();
		Assert.Equal("Purchase to unlock all levels", Play.gui.tipText);
		Assert.Contains("Click here to buy full version", Host.gui);
		Host.keys.Add(KeyCode.Space);
		Play.Frames();
		Assert.Equal(1, PlayerPrefs.GetInt("GooBallLevel01-goo"));
		Assert.Equal("GooBallLevel01", Application.loadedLevelName);
		Play.Exit(portal.gameObject);
		Assert.Null(Play.gui.tipText);
	}

	[Fact]
	public void LevelComplete_AWorldPortalFinishesAtOnce()
	{
		// From World01 a portal loads its target within one frame, with no results screen.
		Play.Start("World01");
		PortalTrigger portal = Portal(true);
		Play.Frames();
		Play.Enter(portal.gameObject);
		Play.Frames();
		Assert.DoesNotContain(Host.gui, text => text.StartsWith("Level Complete"));
		Assert.Equal("GooBallLevel02", Application.loadedLevelName);
	}
}
