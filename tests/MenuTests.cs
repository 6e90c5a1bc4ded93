/*
 * Runs the Menu and Credits scenes through the Game harness, setting the platform, PlayerPrefs
 * locks and ad state before each start, then clicking, pressing or tapping named objects. Most
 * tests go through Menu, which waits past the 3 s splash. The tests check which objects exist,
 * what their TextMesh text reads, which scene is loaded, and what Settings.instance holds after a
 * choice. Together they cover pages, platform buttons, lock rules, the ship and weapon choosers,
 * credits scrolling and the ad banner.
 */
using UnityEngine;
using Xunit;

/// <summary>The Menu scene's pages and buttons, and the Credits scene.</summary>
public class MenuTests : Game
{
	// the Menu scene past its 3 s splash
	void Menu(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		// The platform is set before Start, because the main menu picks its platform buttons as it
		// loads.
		EngineHost.Platform = platform;
		Start("Menu");
		Wait(3.1f);
	}

	static bool Shown(string name) { return GameObject.Find(name) != null; }

	static string Text(string name) { return Find<TextMesh>(name).text; }

	[Fact]
	public void SplashThenMainMenuWithSavedScore()
	{
		PlayerPrefs.SetInt("Score", 1500);
		Start("Menu");
		SkinnedMeshRenderer model = Find<SkinnedMeshRenderer>("TrackModel");
		// Putting an outside model into SkinnedObj shows that the splash hides every model listed
		// there and turns it back on when the main menu appears.
		Find<SplashMenu>("SplashMenu").SkinnedObj = new GameObject[] { model.gameObject }; // a model outside the splash
		Wait(2.9f);
		Assert.False(Shown("Score"));
		Assert.False(model.enabled);
		Assert.Contains("Music Invaders", Screen());
		Wait(0.2f);
		Assert.Equal("Score\r\n1500", Text("Score"));
		Assert.True(Shown("Play"));
		Assert.True(model.enabled);
	}

	[Theory]
	[InlineData(RuntimePlatform.LinuxPlayer, "")]
	[InlineData(RuntimePlatform.IPhonePlayer, "AppleCenter Starcoins StarcoinsText")]
	[InlineData(RuntimePlatform.Android, "Starcoins StarcoinsText Quit")]
	[InlineData(RuntimePlatform.WindowsPlayer, "GameSettings Quit")]
	public void MainMenuPlatformButtons(RuntimePlatform platform, string shown)
	{
		TapjoyPluginIOS.currencyBalance = 250;
		Menu(platform);
		foreach (string name in new[] { "AppleCenter", "Starcoins", "StarcoinsText", "GameSettings", "Quit" })
			Assert.True(Shown(name) == shown.Contains(name), name);
		if (!shown.Contains("StarcoinsText"))
			return;
		Assert.Equal("Starcoins 0", Text("StarcoinsText"));
		Wait(1.1f); // the text is rewritten, then the balance fetched for the next time
		Assert.Equal("Starcoins 0", Text("StarcoinsText"));
		Wait(20);
		Assert.Equal("Starcoins 250", Text("StarcoinsText"));
	}

	[Fact]
	public void ButtonGrowsWhilePressedAndSwitchesPageOnRelease()
	{
		Menu();
		Transform levels = GameObject.Find("Levels").transform;
		Vector3 size = levels.localScale;
		Assert.True(EngineHost.MouseDown("Levels"));
		EngineHost.Step();
		// While the button is held, its scale is 1.2 times the original. The page does not switch
		// until release, so Play is still shown.
		Assert.Equal(size.x * 1.2f, levels.localScale.x, 4);
		Assert.True(Shown("Play"));
		Assert.True(EngineHost.MouseUp("Levels"));
		EngineHost.Step();
		Assert.Equal(size.x, levels.localScale.x, 4);
		Assert.False(Shown("Play"));
		Assert.Equal("Level 1", Text("Planet1Text"));
		Assert.True(EngineHost.Click("NextPage"));
		Assert.Equal("locked", Text("Planet4Text"));
		Assert.False(Shown("Planet1"));
	}

	[Fact]
	public void ButtonOpensUrlAndLoadsScenes()
	{
		Menu(RuntimePlatform.IPhonePlayer);
		Assert.True(EngineHost.Click("AppleCenter"));
		Assert.Contains("OpenURL: gamecenter:", EngineHost.Log);
		Find<ObjectButton>("Music").SceneLoad = "Mp3Finder";
		Assert.True(EngineHost.Click("Music"));
		// SceneLoad adds the scene to the current one: Menu stays loaded and the finder objects
		// appear next to it. SceneLoadNotAddittive below replaces it instead.
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown("Mp3FileFinder"));
		Assert.True(Shown("MusicAttack"));
		Find<ObjectButton>("Back").SceneLoadNotAddittive = "Credits";
		Assert.True(EngineHost.Click("Back"));
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.False(Shown("Mp3FileFinder"));
	}

	[Fact]
	public void UnknownPageNameIsAnError()
	{
		Menu();
		GameObject.Find("MenuHandler").SendMessage("LoadMenu", "Nowhere");
		// An unknown page name throws inside the handler. The current page stays hidden, so Play
		// is gone.
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Error: NullReferenceException"));
		Assert.False(Shown("Play"));
	}

	[Fact]
	public void LockedPlanetIgnoresClickUnlockedPlanetLoadsItsLevel()
	{
		// Setting LevelLock1 to 0 unlocks the second planet. The third stays locked.
		PlayerPrefs.SetInt("LevelLock1", 0);
		Menu();
		EngineHost.Click("Levels");
		Assert.Equal("Level 2", Text("Planet2Text"));
		Assert.Equal("locked", Text("Planet3Text"));
		EngineHost.Click("Planet3");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown("Back"));
		// Pressing an unlocked planet hides the other planets, Back and its label, and turns the
		// camera to look up and forward. The level itself loads only on the next step.
		Assert.True(EngineHost.MouseDown("Planet2"));
		Assert.False(Shown("Planet1"));
		Assert.False(Shown("Planet3"));
		Assert.True(Shown("Planet2"));
		Assert.False(Shown("Back"));
		Assert.False(Shown("Planet2Text"));
		Assert.False(TapjoyPluginIOS.displayAdShown);
		Vector3 look = Camera.main.transform.TransformDirection(Vector3.forward);
		Assert.True(Mathf.Abs(look.x) < 1e-4f && look.y > 0 && look.z > 0, look.ToString());
		EngineHost.Step();
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void TouchOnPlanetLoadsItsLevelUnlessLocked()
	{
		PlayerPrefs.SetInt("LevelLock1", 0);
		Menu();
		EngineHost.Click("Levels");
		// The same lock rule applies to a touch tap, and the load happens without an extra step.
		Assert.True(Program.Tap("Planet3"));
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(Shown("Back"));
		Assert.True(Program.Tap("Planet2"));
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void ShipChooserStoresUnlockedShip()
	{
		// ShipLock1 at 0 unlocks the second ship, Viper, which is index 1 below.
		PlayerPrefs.SetInt("ShipLock1", 0);
		Menu();
		EngineHost.Click("Play");
		Assert.Equal("Falcon\r\nStatus: unlocked", Text("ShipTitle"));
		Assert.Equal("Health \r\n100\r\nShield \r\n100", Text("ShipDesc"));
		EngineHost.Click("Next");
		Assert.Equal("Viper\r\nStatus: unlocked", Text("ShipTitle"));
		Assert.Equal("Health \r\n120\r\nShield \r\n120", Text("ShipDesc"));
		Assert.True(EngineHost.Click("Play"));
		Settings s = Settings.instance;
		// Choosing Viper stores its health and shield of 120. BulletIndex 1, power 12 and speed
		// 0.2 are also stored, although the weapon page was never opened.
		Assert.Equal(new object[] { 1, 120, 120, 1, 12, 0.2f }, new object[] { s.ShipIndex, s.ShipDefaultHealth, s.ShipDefaultShield, s.BulletIndex, s.DefaultShootingPower, s.DefaultShootingSpeed });
		Assert.Equal("ShipInGame1", s.ShipMaterial.name);
		Assert.True(Shown("MusicAttack"));
		Assert.False(Shown("ShipTitle"));
	}

	[Fact]
	public void ShipChooserCyclesWingTypesEvery1_2s()
	{
		Menu();
		EngineHost.Click("Play");
		Wait(0.1f);
		int first = ActiveWing();
		Wait(1.05f);
		Assert.Equal(first, ActiveWing());
		Wait(0.15f);
		// The wing shown changes between 1.15 s and 1.3 s after the first check, which fits a 1.2
		// s period. The modulo 4 wraps index 3 back to 0.
		Assert.Equal((first + 1) % 4, ActiveWing());
	}

	/// <summary>
	/// Returns the index of the left wing shown, or -1 if none is shown. It fails if two wings are
	/// shown at once or if a left wing lacks its matching right wing.
	/// </summary>
	static int ActiveWing()
	{
		int found = -1;
		for (int i = 0; i < 4; i++)
			if (Shown("LeftWing" + i)) {
				Assert.Equal(-1, found);
				Assert.True(Shown("RightWing" + i));
				found = i;
			}
		return found;
	}

	[Fact]
	public void WeaponChooserStoresUnlockedWeapon()
	{
		// WeaponLock2 at 0 unlocks Photon. From the starting Laser, two Previous clicks reach it.
		PlayerPrefs.SetInt("WeaponLock2", 0);
		Menu();
		EngineHost.Click("Weapons");
		int copies = Material.copies;
		Wait(0.5f);
		Assert.Equal(copies, Material.copies); // the ship's material is not copied every frame
		Assert.Equal("Laser\r\nStatus: unlocked", Text("WeaponTitle"));
		Assert.Equal("Power \r\n10\r\nSpeed \r\n4", Text("WeaponDesc"));
		EngineHost.Click("Previous");
		EngineHost.Click("Previous");
		Assert.Equal("Photon\r\nStatus: unlocked", Text("WeaponTitle"));
		Assert.True(EngineHost.Click("Play"));
		Settings s = Settings.instance;
		// Photon sets BulletIndex 2, power 14 and speed 1/6. ShipIndex stays 0 because the ship
		// page was never used.
		Assert.Equal(new object[] { 2, 14, 1 / 6f, 0 }, new object[] { s.BulletIndex, s.DefaultShootingPower, s.DefaultShootingSpeed, s.ShipIndex });
		Assert.Equal("WeaponInGame2", s.WingMaterial.name);
		Assert.True(Shown("MusicAttack"));
		Start("Level1");
		GameObject.Find("Player1").SendMessage("Shoot");
		EngineHost.Step();
		Assert.NotNull(GameObject.Find("Bullet2(Clone)")); // the chosen weapon, without the ship page
	}

	[Theory]
	[InlineData("Play", "Next", "ShipTitle", "Viper\r\nStatus: locked\r\nUnlock at 100000 points", "Weapon")]
	[InlineData("Play", "Previous", "ShipTitle", "Titan\r\nStatus: locked\r\nUnlock at 600000 points", "Weapon")]
	[InlineData("Weapons", "Next", "WeaponTitle", "Plasma\r\nStatus: locked\r\nUnlock at 100000 points", "Ship")]
	[InlineData("Weapons", "Previous", "WeaponTitle", "Ion\r\nStatus: locked\r\nUnlock at 600000 points", "Ship")]
	public void LockedChoiceShowsUnlockPointsAndBlocksPlay(string page, string step, string title, string text, string other)
	{
		Menu();
		EngineHost.Click(page);
		EngineHost.Click(step);
		Assert.Equal(text, Text(title));
		// A locked choice refuses Play and the switch to the other chooser, and the page stays
		// open. Stepping back to the unlocked neighbour lets Play through.
		Assert.False(EngineHost.Click("Play"));
		Assert.False(EngineHost.Click(other));
		Assert.True(Shown(title));
		EngineHost.Click(step == "Next" ? "Previous" : "Next");
		Assert.True(EngineHost.Click("Play"));
		Assert.True(Shown("MusicAttack"));
	}

	[Fact]
	public void SettingsAndTrackPages()
	{
		Menu(RuntimePlatform.WindowsPlayer);
		EngineHost.Click("GameSettings");
		Assert.Equal("Settings", Text("SettingsTitle"));
		Assert.True(Find<ParticleEmitter>("SettingsPlanet").enabled);
		Assert.True(Find<SkinnedMeshRenderer>("SettingsModel").enabled);
		EngineHost.Click("Back");
		Assert.False(Shown("SettingsPlanet"));
		Assert.False(Find<SkinnedMeshRenderer>("SettingsModel").enabled);
		EngineHost.Click("Music");
		Assert.True(Shown("MusicAttack"));
		Assert.True(Find<SkinnedMeshRenderer>("TrackModel").enabled);
		GameObject.Find("GameType").SendMessage("LoadMusicEvent", "Orbit");
		Assert.Equal("Loading...\r\nOrbit", Text("TrackText"));
		// The two-line track text appears on the screen dump with " / " in place of the line
		// break.
		Assert.Contains("text TrackText: Loading... / Orbit", Screen());
		Assert.False(Shown("MusicAttack"));
		Assert.True(Find<SkinnedMeshRenderer>("TrackModel").enabled);
	}

	[Fact]
	public void CreditsScrollUpAndWrap()
	{
		Menu();
		EngineHost.Click("CreditsButton");
		Credits credits = Find<Credits>("Credits");
		float start = credits.offset;
		Assert.Contains("gui: Produced by Cymeno Interactive Corporation", Screen());
		Wait(1);
		// The offset falls by about 39 per second. The precision argument is 0, so the value is
		// compared to whole units.
		Assert.Equal(start - 39, credits.offset, 0);
		credits.offset = -1249.5f;
		EngineHost.Step();
		// One step from -1249.5 moves the offset past the lower end, and it wraps to 600.
		Assert.Equal(600, credits.offset);
		EngineHost.Click("Back");
		Assert.DoesNotContain("gui:", Screen());
	}

	[Fact]
	public void CreditsSceneOpensOnCreditsAndSwitchesPage()
	{
		Start("Credits");
		Wait(1);
		Assert.Contains("gui: Produced by Cymeno Interactive Corporation", Screen());
		Assert.True(EngineHost.Click("Back"));
		// In the Credits scene, Back switches to the Title page within the same scene, which is
		// still loaded.
		Assert.True(Shown("Title"));
		Assert.DoesNotContain("gui:", Screen());
		Assert.Equal("Credits", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsSceneMenuButtonLoadsMenuWithoutSplashLater()
	{
		Start("Credits");
		Wait(5);
		EngineHost.Click("Back");
		EngineHost.Click("Play");
		Assert.Equal("Menu", Application.loadedLevelName);
		SkinnedMeshRenderer model = Find<SkinnedMeshRenderer>("TrackModel");
		Find<SplashMenu>("SplashMenu").SkinnedObj = new GameObject[] { model.gameObject };
		// Reached from Credits, the menu skips the splash: after a single step the score and the
		// listed model are both back.
		EngineHost.Step();
		Assert.True(Shown("Score"));
		Assert.True(model.enabled);
	}

	[Fact]
	public void QuitGrowsWhilePressedQuitsOnRelease()
	{
		Menu(RuntimePlatform.Android);
		Transform quit = GameObject.Find("Quit").transform;
		float x = quit.localScale.x;
		EngineHost.MouseDown("Quit");
		EngineHost.Step();
		Assert.Equal(x * 1.2f, quit.localScale.x, 4);
		Assert.False(EngineHost.QuitRequested);
		EngineHost.MouseUp("Quit");
		// Quitting happens on release itself, with no extra step in between.
		Assert.Equal(x, quit.localScale.x, 4);
		Assert.True(EngineHost.QuitRequested);
	}

	[Theory]
	[InlineData("Levels", true)]
	[InlineData("Play", true)]
	[InlineData("Weapons", true)]
	[InlineData("CreditsButton", true)]
	[InlineData("GameSettings", true)]
	[InlineData("Music", false)]
	[InlineData("Starcoins", true)]
	public void PagesShowOrHideAdBanner(string button, bool shown)
	{
		Menu(button == "Starcoins" ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer);
		// The banner starts in the opposite state, so the assertion proves the click changed it.
		// Starcoins runs on Android because the Windows menu has no Starcoins button.
		if (shown) TapjoyPluginIOS.HideDisplayAd(); else TapjoyPluginIOS.ShowDisplayAd();
		Assert.True(EngineHost.Click(button));
		Assert.Equal(shown, TapjoyPluginIOS.displayAdShown);
		Assert.Equal(shown, Screen().Contains("ad banner"));
	}
}
