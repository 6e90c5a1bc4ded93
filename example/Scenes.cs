// The start: builds each scene's objects in code, as the engine would load them from the scene files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Command-line options the scenes read.</summary>
public class Options
{
	/// <summary>
	/// Each field stays null, or Lan stays false, when its option was not given.
	/// </summary>
	public string Song, Data, Library, Platform, Device;
	public bool Lan;
}

/// <summary>
/// Registers every scene with the engine host. Each builder makes the scene's top-level objects
/// inactive, fills them, and activates them at the end in build order, so every Awake finds the
/// objects it looks up. Prefabs are templates under an inactive "Prefabs" object that Instantiate
/// copies into the scene; they go with the scene like everything else.
/// </summary>
public static class Scenes
{
	static Options opt = new Options();
	/// <summary>
	/// Holds the top-level objects of the scene being built; it is non-null only while Build runs,
	/// so Obj with a null parent works only inside a builder.
	/// </summary>
	static List<GameObject> roots;
	/// <summary>
	/// Made anew for each scene and kept inactive; it is never added to roots, so its templates
	/// never activate themselves.
	/// </summary>
	static GameObject prefabs;
	static Font font;
	static AudioClip click;
	/// <summary>
	/// Caches the level song across scene loads within one run; Register clears it.
	/// </summary>
	static AudioClip song;
	// the credits scene's handler: its buttons switch pages by message rather than MenuName
	static GameObject creditsHandler;

	/// <summary>
	/// Four names, matching the four-entry material and stat arrays of the ship and weapon pages.
	/// </summary>
	static readonly string[] ShipNames = { "Falcon", "Viper", "Nova", "Titan" };
	static readonly string[] WeaponNames = { "Laser", "Plasma", "Photon", "Ion" };

	public static void Register(Options o)
	{
		// A null argument falls back to empty options, so Build always has an object to read.
		opt = o ?? new Options();
		song = null;
		// These sources make PrintScreen show the toolkit's lines and the banner line along with
		// the engine's own.
		EngineHost.AddScreenSource(UIToolkitHost.ScreenLines);
		EngineHost.AddScreenSource(AdBannerLines);
		EngineHost.RegisterScene("Menu", () => Build(Menu));
		EngineHost.RegisterScene("Credits", () => Build(CreditsScene));
		EngineHost.RegisterScene("MusicPicker", () => Build(MusicPicker));
		EngineHost.RegisterScene("Mp3Finder", () => Build(Mp3Finder));
		for (int i = 1; i <= 15; i++) {
			// The copy matters because a for loop shares one variable across iterations; lambdas
			// capturing i would all build Level(16).
			int n = i;
			EngineHost.RegisterScene("Level" + n, () => Build(() => Level(n)));
		}
		// MusicAttack is built as level 0: it differs from level 1 only in its intro text and next
		// scene, and uses the same movement index.
		EngineHost.RegisterScene("MusicAttack", () => Build(() => Level(0)));
	}

	// ---- helpers ----

	static void Build(Action build)
	{
		// Platform, device and reachability are applied again on every load, before any object of
		// the scene exists.
		if (opt.Platform != null)
			EngineHost.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), opt.Platform, true);
		if (opt.Device != null)
			EngineHost.DeviceModel = opt.Device;
		if (opt.Lan)
			EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		roots = new List<GameObject>();
		// Cleared so that Go in the next scene produces menu-scene MenuName fields unless that
		// scene's builder sets a credits handler again.
		creditsHandler = null;
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		font = new Font();
		font.material = Mat("Font");
		click = Clip("Click", 0.2f);
		build();
		// Activation follows creation order, so the Settings object that every builder makes first
		// is active before the camera and the handlers.
		foreach (GameObject g in roots)
			g.SetActive(true);
		roots = null;
	}

	/// <summary>A new object: top-level ones (parent null) wait inactive until the scene is built.</summary>
	static GameObject Obj(GameObject parent, string name, Vector3 pos, Vector3 scale)
	{
		GameObject g = new GameObject(name);
		// Top-level objects start inactive and wait in roots; children only get parented. The
		// local values are set after parenting, so they are relative to the parent.
		if (parent == null) {
			g.SetActive(false);
			roots.Add(g);
		} else {
			g.transform.parent = parent.transform;
		}
		g.transform.localPosition = pos;
		g.transform.localRotation = Quaternion.identity;
		g.transform.localScale = scale;
		return g;
	}

	static GameObject Obj(GameObject parent, string name, Vector3 pos)
	{
		return Obj(parent, name, pos, Vector3.one);
	}

	static GameObject Hidden(GameObject g)
	{
		// A hidden child stays inactive when its root activates, until something activates it.
		g.SetActive(false);
		return g;
	}

	/// <summary>A placeholder shape: a renderer with a blank material, and a trigger collider sized by the scale.</summary>
	static GameObject Body(GameObject parent, string name, Vector3 pos, Vector3 scale, bool collider)
	{
		GameObject g = Obj(parent, name, pos, scale);
		// The material is named after the object, so each shape is identified by its material
		// name.
		g.AddComponent<MeshRenderer>().material = Mat(name);
		if (collider)
			g.AddComponent<BoxCollider>();
		return g;
	}

	static TextMesh Text(GameObject parent, string name, Vector3 pos, string text)
	{
		GameObject g = Obj(parent, name, pos);
		return AddText(g, text);
	}

	static TextMesh AddText(GameObject g, string text)
	{
		// An existing renderer, such as a Body's, is kept along with its material; only a bare
		// object gets a renderer with the font material.
		if (g.GetComponent<MeshRenderer>() == null)
			g.AddComponent<MeshRenderer>().material = font.material;
		TextMesh t = g.AddComponent<TextMesh>();
		t.font = font;
		t.text = text;
		return t;
	}

	static Material Mat(string name)
	{
		Material m = new Material("");
		m.name = name;
		return m;
	}

	static Material[] Mats(string name, int n)
	{
		Material[] m = new Material[n];
		for (int i = 0; i < n; i++)
			m[i] = Mat(name + i);
		return m;
	}

	/// <summary>A clip of silence.</summary>
	static AudioClip Clip(string name, float seconds)
	{
		// The sample count is the length times 44100, truncated; 0.2 s gives 8820 mono samples and
		// 90 s gives 3969000.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
	}

	/// <summary>Sets fields by name (public or not): the way to fill the scripts that are not public.</summary>
	static T Set<T>(T target, params object[] fields)
	{
		// The arguments alternate name, value, name, value, so an odd count runs past the array. A
		// value whose type does not fit the field makes SetValue throw, so literals such as 10f
		// and 20f must match float fields. Only instance fields are searched, and private fields
		// of base classes are not returned by GetField.
		for (int i = 0; i < fields.Length; i += 2) {
			string name = (string)fields[i];
			FieldInfo f = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f == null)
				throw new ArgumentException(target.GetType().Name + " has no field " + name);
			f.SetValue(target, fields[i + 1]);
		}
		return target;
	}

	static Component Add(GameObject g, string type, params object[] fields)
	{
		// Adds the component by type name, so scripts can be attached without a compile-time
		// reference to their type.
		return Set(g.AddComponent(type), fields);
	}

	static Animation Anim(GameObject g, float length, params string[] states)
	{
		// Each state gets an empty clip of the given length, registered under its own name.
		Animation a = g.AddComponent<Animation>();
		foreach (string s in states) {
			AnimationClip c = new AnimationClip();
			c.name = s;
			c.length = length;
			a.AddClip(c, s);
		}
		return a;
	}

	static GameObject MainCamera(Vector3 pos, Vector3 euler)
	{
		GameObject g = Obj(null, "Main Camera", pos);
		g.transform.eulerAngles = euler;
		// The MainCamera tag is what lets Camera.main find this camera, and Program.Tap depends on
		// that.
		g.tag = "MainCamera";
		g.AddComponent<Camera>();
		g.AddComponent<AudioListener>();
		g.AddComponent<AudioSource>();
		g.AddComponent<AdBanner>();
		g.AddComponent<GarbageManager>();
		return g;
	}

	// the scene's Settings object carries the first ship's in-game material as its default
	static void AddSettings()
	{
		Obj(null, "Settings", Vector3.zero).AddComponent<Settings>().ShipMaterial = Mat("ShipInGame0");
	}

	// the ad network's banner, while it shows
	static IEnumerable<string> AdBannerLines()
	{
		// When the flag is false the source yields nothing, so no line appears.
		if (TapjoyPluginIOS.displayAdShown)
			yield return "ad banner";
	}

	/// <summary>A menu button with its label; fields are ObjectButton's (MenuName, MsgToObject, ...).</summary>
	static GameObject Button(GameObject parent, string name, string label, Vector3 pos, params object[] fields)
	{
		// All buttons share one size, box collider and click sound.
		GameObject g = Body(parent, name, pos, new Vector3(1.6f, 0.5f, 0.2f), true);
		g.AddComponent<AudioSource>();
		AddText(g, label);
		// The caller's fields are set after TouchSound, so a caller can override it.
		Set(Add(g, "ObjectButton", "TouchSound", click), fields);
		return Hidden(g);
	}

	/// <summary>ObjectButton fields that switch to a page: MenuName in the menu scene, a LoadMenu
	/// message to the CreditsHandler in the credits scene (other pages load the menu scene).</summary>
	static object[] Go(string page)
	{
		// The credits builder sets the handler before it builds its pages, so only that scene's
		// buttons take the message form. For example, Go("LevelMenu") there gives a button that
		// loads the Menu scene, which has no level pages of its own.
		if (creditsHandler == null)
			return new object[] { "MenuName", page };
		if (page == "MainMenu" || page == "GameType" || page == "Credits")
			return new object[] { "MsgToObject", creditsHandler, "MessageName", "LoadMenu", "MessageArg", page };
		return new object[] { "SceneLoadNotAddittive", "Menu" };
	}

	static object[] Msg(GameObject to, string message, params object[] more)
	{
		// An object[] from Go is passed as the params array itself, so its pairs are appended. For
		// example, Msg(page, "SyncSettings", Go("GameType")) in the menu scene gives MsgToObject,
		// page, MessageName, SyncSettings, MenuName, GameType.
		List<object> f = new List<object> { "MsgToObject", to, "MessageName", message };
		f.AddRange(more);
		return f.ToArray();
	}

	static GameObject Skinned(GameObject parent, string name, Vector3 pos)
	{
		GameObject g = Obj(parent, name, pos);
		// The skinned renderer starts disabled.
		g.AddComponent<SkinnedMeshRenderer>().enabled = false;
		return g;
	}

	static Transform[] Transforms(params GameObject[] objs)
	{
		return Array.ConvertAll(objs, o => o.transform);
	}

	// ---- menu scenes ----

	static void Menu()
	{
		// Settings and Main Camera become roots before MenuHandler, and every page is a child of
		// the handler.
		AddSettings();
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		GameObject handler = Obj(null, "MenuHandler", Vector3.zero);
		handler.AddComponent<MenuHandler>();
		GameObject background = Hidden(Body(handler, "Background", new Vector3(0, 0, 20), new Vector3(40, 30, 1), false));

		GameObject splash = Obj(handler, "SplashMenu", new Vector3(0, 0, 0));
		AddText(splash, "Music Invaders");
		Body(splash, "SplashLogo", new Vector3(0, 2, 0), Vector3.one, false).AddComponent<SplashRotate>();
		SplashMenu sm = splash.AddComponent<SplashMenu>();
		sm.Seconds = 3;
		sm.bgobjects = new GameObject[] { background };
		sm.SkinnedObj = new GameObject[0];

		MainMenuPage(handler);
		GameTypePage(handler);
		LevelPages(handler);
		ShipPage(handler, background);
		WeaponPage(handler, background);
		SettingsPage(handler);
		CreditsPage(handler);
	}

	static void CreditsScene()
	{
		AddSettings();
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		// named MenuHandler: ObjectButton and Credits look their handler up under that name
		creditsHandler = Obj(null, "MenuHandler", Vector3.zero);
		creditsHandler.AddComponent<CreditsHandler>();
		// Only these three pages exist in the credits scene; buttons that go to any other page
		// reload the menu scene through Go.
		MainMenuPage(creditsHandler);
		GameTypePage(creditsHandler);
		CreditsPage(creditsHandler);
	}

	static void MainMenuPage(GameObject handler)
	{
		GameObject page = Obj(handler, "MainMenu", Vector3.zero);
		MainMenu mm = page.AddComponent<MainMenu>();
		GameObject title = Hidden(Text(page, "Title", new Vector3(0, 3.5f, 0), "Music Invaders").gameObject);
		title.AddComponent<MenuText>().TextColor = new Color(0, 1, 1, 1);
		GameObject score = Hidden(Text(page, "Score", new Vector3(3, 2.5f, 0), "Score").gameObject);
		score.AddComponent<TextMeshFixer>().TextColor = Color.yellow;
		GameObject version = Hidden(Text(page, "Version", new Vector3(-4, -3.5f, 0), "v1.0").gameObject);
		version.AddComponent<ToremoveText>().TextColor = Color.gray;
		// The first three entries are the texts; the buttons follow in menu order.
		mm.MainMenuObj = new GameObject[] {
			title, score, version,
			Button(page, "Play", "Play", new Vector3(0, 2, 0), Go("Achievements")),
			Button(page, "Levels", "Levels", new Vector3(0, 1.2f, 0), Go("LevelMenu")),
			Button(page, "Music", "Music", new Vector3(0, 0.4f, 0), Go("GameType")),
			Button(page, "Weapons", "Weapons", new Vector3(0, -0.4f, 0), Go("AchievementsWeapons")),
			Button(page, "CreditsButton", "Credits", new Vector3(0, -1.2f, 0), Go("Credits")),
			Button(page, "AppleCenter", "Game Center", new Vector3(-3, -2, 0), "OpenUrl", "gamecenter:"),
		};
		GameObject pilot = Skinned(page, "Pilot", new Vector3(-3, 0, 0));
		Anim(pilot, 1, "loop_x", "loop_z");
		pilot.AddComponent<TestAnim>();
		mm.SkinnedObj = new GameObject[] { pilot };
		mm.ScoreObject = score;
		mm.TapjoyCurrency = Button(page, "Starcoins", "Starcoins", new Vector3(3, -2, 0), "Tapjoy", "DisplayAdLoaded");
		TextMesh coins = Text(page, "StarcoinsText", new Vector3(3, -2.7f, 0), "Starcoins");
		mm.TapjoyCurrencyText = Hidden(coins.gameObject);
		mm.TapjoyCurrencyTextMesh = coins;
		mm.GameSettings = Button(page, "GameSettings", "Settings", new Vector3(0, -2, 0), Go("GameSettings"));
		// Built by hand rather than with Button because it carries ApplicationQuit instead of
		// ObjectButton; its shape and click sound are the same.
		GameObject quit = Hidden(Body(page, "Quit", new Vector3(0, -2.8f, 0), new Vector3(1.6f, 0.5f, 0.2f), true));
		quit.AddComponent<AudioSource>();
		AddText(quit, "Quit");
		quit.AddComponent<ApplicationQuit>().TouchSound = click;
		mm.Quit = quit;
	}

	static void GameTypePage(GameObject handler)
	{
		GameObject page = Obj(handler, "GameType", Vector3.zero);
		GameType gt = page.AddComponent<GameType>();
		GameObject platform = Obj(page, "MusicAttackPlatform", Vector3.zero);
		MusicAttackPlatform map = platform.AddComponent<MusicAttackPlatform>();
		// Both platform fields name the MusicPicker scene.
		map.AppleScene = "MusicPicker";
		map.AndroidScene = "MusicPicker";
		gt.cursors = new GameObject[] {
			Button(page, "Levels", "Levels", new Vector3(0, 1, 0), Go("LevelMenu")),
			Button(page, "MusicAttack", "Your Music", new Vector3(0, 0, 0), Msg(platform, "LoadLevelAdditive")),
			Button(page, "Back", "Back", new Vector3(0, -2, 0), Go("MainMenu")),
		};
		gt.SkinnedObj = new GameObject[] { Skinned(page, "TrackModel", new Vector3(3, 0, 0)) };
		gt.TrackTextObj = Hidden(Text(page, "TrackText", new Vector3(0, 2.5f, 0), "").gameObject);
	}

	/// <summary>
	/// Each type's Name serves both as the page object's name and as the component added by name.
	/// </summary>
	static readonly Type[] LevelPageTypes = { typeof(LevelMenu), typeof(LevelMenu1), typeof(LevelMenu2), typeof(LevelMenu3), typeof(LevelMenu4) };

	/// <summary>Five pages of three planets: page/Planets/PlanetN, so a planet's grandparent is its
	/// page (FocusOperation); each planet's LevelText child moves up to Planets and is a cursor.</summary>
	static void LevelPages(GameObject handler)
	{
		for (int p = 0; p < LevelPageTypes.Length; p++) {
			GameObject page = Obj(handler, LevelPageTypes[p].Name, Vector3.zero);
			Component menu = page.AddComponent(LevelPageTypes[p].Name);
			GameObject holder = Obj(page, "Planets", Vector3.zero);
			List<GameObject> planets = new List<GameObject>();
			List<GameObject> cursors = new List<GameObject>();
			for (int k = 0; k < 3; k++) {
				// For example, page p = 1 with k = 0 gives level 4; the five pages cover levels 1
				// to 15, matching the registered Level1 to Level15 scenes.
				int level = p * 3 + k + 1;
				GameObject planet = Hidden(Body(holder, "Planet" + level, new Vector3(-3 + 3 * k, 0.5f, 0), Vector3.one, true));
				planet.AddComponent<ParticleEmitter>();
				TextMesh label = Text(planet, "Planet" + level + "Text", new Vector3(0, -1, 0), "Level " + level);
				label.gameObject.AddComponent<LevelText>().TextColor = Color.white;
				// LevelNumber is zero-based, so the planet for level 4 gets 3.
				Add(planet, "PlanetRotate", "LevelName", "Level" + level, "LevelNumber", level - 1,
					"LockMaterial", Mat("Locked"), "LevelNameTextMesh", label, "rotationAmount", 20f);
				planets.Add(planet);
				cursors.Add(label.gameObject);
			}
			// Next exists on every page but the last, and Previous on every page but the first.
			// The first and last pages end up with five cursors, the middle pages with six.
			if (p + 1 < LevelPageTypes.Length)
				cursors.Add(Button(page, "NextPage", ">", new Vector3(4, -2.5f, 0), Go(LevelPageTypes[p + 1].Name)));
			if (p > 0)
				cursors.Add(Button(page, "PrevPage", "<", new Vector3(-4, -2.5f, 0), Go(LevelPageTypes[p - 1].Name)));
			cursors.Add(Button(page, "Back", "Back", new Vector3(0, -3, 0), Go("MainMenu")));
			// Set by name because these fields are not public.
			Set(menu, "planets", planets.ToArray(), "cursors", cursors.ToArray());
		}
	}

	/// <summary>Wing models of the chooser pages: one pair per weapon, shown in turn.</summary>
	static void Wings(GameObject page, out GameObject[] left, out GameObject[] right)
	{
		// Four pairs, one for each index of the chooser's arrays. The engine points are empty
		// placeholders with no components.
		left = new GameObject[4];
		right = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			left[i] = Hidden(Body(page, "LeftWing" + i, new Vector3(-1.2f, 0, 0), new Vector3(0.6f, 0.2f, 0.6f), false));
			right[i] = Hidden(Body(page, "RightWing" + i, new Vector3(1.2f, 0, 0), new Vector3(0.6f, 0.2f, 0.6f), false));
		}
		Obj(page, "EngineLeft", new Vector3(-0.4f, -0.5f, 0));
		Obj(page, "EngineRight", new Vector3(0.4f, -0.5f, 0));
	}

	static void ShipPage(GameObject handler, GameObject background)
	{
		GameObject page = Obj(handler, "Achievements", Vector3.zero);
		Achievements a = page.AddComponent<Achievements>();
		a.ShipRoot = Hidden(Body(page, "ShipModel", Vector3.zero, new Vector3(1.5f, 0.5f, 1.5f), false));
		a.ShipRoot.AddComponent<ShipRotate>();
		Wings(page, out a.LeftWings, out a.RightWings);
		a.Materials = Mats("Ship", 4);
		a.LockedMaterials = Mats("ShipLocked", 4);
		a.InGameMaterials = Mats("ShipInGame", 4);
		a.Names = ShipNames;
		// Each stat array has four entries indexed like ShipNames.
		a.Healths = new int[] { 100, 120, 140, 160 };
		a.Shieldes = new int[] { 100, 120, 140, 160 };
		a.ShootPower = new int[] { 10, 12, 14, 16 };
		a.ShootSpeed = new float[] { 4, 5, 6, 7 };
		a.DescText = Hidden(Text(page, "ShipDesc", new Vector3(3, 1, 0), "").gameObject).transform;
		a.TitleText = Hidden(Text(page, "ShipTitle", new Vector3(0, 3, 0), "").gameObject).transform;
		a.BgObjectsToHide = Transforms(background);
		a.BgObjectsToShow = Transforms(Hidden(Body(page, "Hangar", new Vector3(0, 0, 10), new Vector3(20, 10, 1), false)));
		// Both buttons send SyncSettings to the page before switching pages.
		GameObject play = Button(page, "Play", "Play", new Vector3(3, -2, 0), Msg(page, "SyncSettings", Go("GameType")));
		GameObject weapon = Button(page, "Weapon", "Weapon", new Vector3(0, -2, 0), Msg(page, "SyncSettings", Go("AchievementsWeapons")));
		a.PlayButton = play.transform;
		a.WeaponButton = weapon.transform;
		a.cursors = Cursors(page, play, weapon);
	}

	// a chooser page's cursors: Next, Previous and Back, then its Play and its other page's button
	static GameObject[] Cursors(GameObject page, GameObject play, GameObject other)
	{
		// The order of the cursors is fixed: Next, Previous, Back, then the page's play button and
		// its other button.
		return new GameObject[] {
			Button(page, "Next", ">", new Vector3(4, 0, 0), Msg(page, "Next")),
			Button(page, "Previous", "<", new Vector3(-4, 0, 0), Msg(page, "Previous")),
			Button(page, "Back", "Back", new Vector3(-3, -2, 0), Go("MainMenu")),
			play, other,
		};
	}

	static void WeaponPage(GameObject handler, GameObject background)
	{
		GameObject page = Obj(handler, "AchievementsWeapons", Vector3.zero);
		AchievementsWeapons a = page.AddComponent<AchievementsWeapons>();
		a.ShipRoot = Hidden(Body(page, "WeaponShipModel", Vector3.zero, new Vector3(1.5f, 0.5f, 1.5f), false));
		Wings(page, out a.LeftWings, out a.RightWings);
		a.Materials = Mats("Weapon", 4);
		a.LockedMaterials = Mats("WeaponLocked", 4);
		a.InGameMaterials = Mats("WeaponInGame", 4);
		a.Names = WeaponNames;
		a.ShootPower = new int[] { 10, 12, 14, 16 };
		a.ShootSpeed = new float[] { 4, 5, 6, 7 };
		a.DescText = Hidden(Text(page, "WeaponDesc", new Vector3(3, 1, 0), "").gameObject).transform;
		a.TitleText = Hidden(Text(page, "WeaponTitle", new Vector3(0, 3, 0), "").gameObject).transform;
		a.BgObjectsToHide = Transforms(background);
		// Unlike the ship page, nothing extra is shown here.
		a.BgObjectsToShow = new Transform[0];
		GameObject play = Button(page, "Play", "Play", new Vector3(3, -2, 0), Msg(page, "SyncSettings", Go("GameType")));
		GameObject ship = Button(page, "Ship", "Ship", new Vector3(0, -2, 0), Msg(page, "SyncSettings", Go("Achievements")));
		a.PlayButton = play.transform;
		a.ShipButton = ship.transform;
		a.cursors = Cursors(page, play, ship);
	}

	static void SettingsPage(GameObject handler)
	{
		GameObject page = Obj(handler, "GameSettingsPage", Vector3.zero);
		GameSettings gs = page.AddComponent<GameSettings>();
		GameObject planet = Hidden(Body(page, "SettingsPlanet", new Vector3(-3, 0, 0), Vector3.one, false));
		planet.AddComponent<ParticleEmitter>();
		gs.planets = new GameObject[] { planet };
		gs.cursors = new GameObject[] {
			Hidden(Text(page, "SettingsTitle", new Vector3(0, 3, 0), "Settings").gameObject),
			Button(page, "Back", "Back", new Vector3(0, -2, 0), Go("MainMenu")),
		};
		gs.SkinnedObj = new GameObject[] { Skinned(page, "SettingsModel", new Vector3(3, 0, 0)) };
	}

	static void CreditsPage(GameObject handler)
	{
		GameObject page = Obj(handler, "Credits", Vector3.zero);
		Credits c = page.AddComponent<Credits>();
		c.style = new GUIStyle();
		c.galaxian = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// With -4 + 8 * i, the two figures stand at x = -4 and x = 4.
			GameObject g = Hidden(Body(page, "CreditsGalaxian" + i, new Vector3(-4 + 8 * i, 2, 0), Vector3.one, false));
			Anim(g, 1, "idle1");
			g.AddComponent<AnimGalaxian>();
			c.galaxian[i] = g;
		}
		c.cursors = new GameObject[] {
			Button(page, "Back", "Back", new Vector3(-3, -3, 0), Go("MainMenu")),
			Button(page, "Tracks", "Play", new Vector3(3, -3, 0), Go("GameType")),
		};
	}

	static void MusicPicker()
	{
		AddSettings();
		// libraryFolder is changed only when --library is given.
		if (opt.Library != null)
			MediaPlayerBinding.libraryFolder = opt.Library;
		Obj(null, "PickMusicAndLaunch", Vector3.zero).AddComponent<PickMusicAndLaunch>();
	}

	static void Mp3Finder()
	{
		AddSettings();
		// Without --library, the browser starts in the working directory.
		FileBrowser.startFolder = opt.Library ?? Directory.GetCurrentDirectory();
		Mp3FileFinder f = Obj(null, "Mp3FileFinder", Vector3.zero).AddComponent<Mp3FileFinder>();
		f.MusicInvadersGUI = new GUISkin();
		f.MusicInvadersGUI.name = "MusicInvadersGUI";
		// The skin carries a single custom style, named "List Item".
		f.MusicInvadersGUI.customStyles = new GUIStyle[] { new GUIStyle { name = "List Item" } };
	}

	// ---- level scenes ----

	/// <summary>The level song: --song loaded through WWW, else 90 s of silence.</summary>
	static AudioClip Song()
	{
		// The song is loaded once and then reused by every level in the run.
		if (song != null)
			return song;
		if (opt.Song != null) {
			// The full path lets a relative --song work. A load error is logged and falls back to
			// silence, and that silence stays cached, so the file is not tried again.
			WWW www = new WWW("file://" + Path.GetFullPath(opt.Song));
			if (www.error != null)
				Debug.LogError("cannot load song " + opt.Song + ": " + www.error);
			else
				song = www.audioClip;
		}
		if (song == null)
			song = Clip("Song", 90);
		return song;
	}

	/// <summary>Level n (1..15), or MusicAttack for 0.</summary>
	static void Level(int n)
	{
		// Song creates no object, so AddSettings still makes the first root of the level scene.
		AudioClip music = Song();
		AddSettings();
		// made before the ship, so that the ship's own moves (the flight out at the end) come last in a frame
		GameObject cam = MainCamera(new Vector3(0, 6, 0), new Vector3(25, 0, 0));
		GameObject toolkitObj = Obj(null, "UIToolkit", Vector3.zero);
		UIToolkit toolkit = toolkitObj.AddComponent<UIToolkit>();

		// A Body with a null parent is a top-level object, and AddText reuses the Body's renderer
		// for its text.
		AddText(Body(null, "MusicInvaders", new Vector3(0, 4.5f, 6), new Vector3(4, 1, 0.1f), false), "Music Invaders");
		AddText(Body(null, "GameOver", new Vector3(0, 4, 3), new Vector3(3, 1, 0.1f), false), "Game Over");
		GameObject window = Obj(null, "MessageWindow", new Vector3(0, 4.5f, 5));
		AddText(window, "");
		window.AddComponent<MessageWindow>();

		// prefabs
		GameObject enemyBullet = Body(prefabs, "EnemyBullet", Vector3.zero, new Vector3(0.1f, 0.1f, 0.3f), true);
		enemyBullet.AddComponent<EnemyBullet>();
		GameObject explosion = Obj(prefabs, "Explosion", Vector3.zero);
		explosion.AddComponent<AudioSource>();
		// The explosion's text renderer gets the font material and is then switched off.
		AddText(explosion, "").renderer.enabled = false;
		EnemyExplosionController ec = explosion.AddComponent<EnemyExplosionController>();
		ec.ExplosionClip = Clip("Explosion", 0.5f);
		ec.TextColor = Color.yellow;
		GameObject hit = Obj(prefabs, "HitExplosion", Vector3.zero);
		hit.AddComponent<AudioSource>();
		hit.AddComponent<PlayerExplosion>().ExplosionClip = Clip("PlayerHit", 0.5f);
		GameObject bonus = Body(prefabs, "Bonus", Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f), true);
		GameObject monsterPrefab = Body(prefabs, "Monster", Vector3.zero, new Vector3(1.2f, 0.5f, 0.5f), true);
		GameObject[] bullets = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			bullets[i] = Body(prefabs, "Bullet" + i, Vector3.zero, new Vector3(0.08f, 0.08f, 0.3f), true);
			bullets[i].AddComponent("PlayerBullet");
		}
		GameObject leftWing = Body(prefabs, "LeftWing", new Vector3(-3, 3.7f, 1), new Vector3(0.3f, 0.2f, 0.3f), false);
		leftWing.AddComponent<Wing>();
		GameObject rightWing = Body(prefabs, "RightWing", new Vector3(3, 3.7f, 1), new Vector3(0.3f, 0.2f, 0.3f), false);
		rightWing.AddComponent<Wing>();

		// the ship: Ship moves and banks, Player1 is the Player
		GameObject ship = Obj(null, "Ship", new Vector3(0, 3.7f, 1));
		GameObject p1 = Body(ship, "Player1", Vector3.zero, new Vector3(0.6f, 0.3f, 0.4f), true);
		AudioClip hitClip = Clip("Hit", 0.3f);
		p1.AddComponent<AudioSource>().clip = hitClip;
		Anim(p1, 1, "roty", "rotx");
		Component player = Add(p1, "Player", "HitClip", hitClip, "HitParticleObj", hit);
		GameObject[] shields = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// The four shields start with both their renderer and their collider off.
			shields[i] = Body(p1, "Shield" + i, Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), true);
			shields[i].renderer.enabled = false;
			shields[i].collider.enabled = false;
		}
		Set(player, "Shields", shields);
		// The type is looked up through Player's assembly because it is only known by name here.
		// CreateInstance with true also accepts a non-public constructor. ShootDesc1 has no wings;
		// ShootDesc2 to ShootDesc6 get both wing templates.
		Type shootDesc = player.GetType().Assembly.GetType("ShootDescType");
		for (int k = 1; k <= 6; k++) {
			object d = Activator.CreateInstance(shootDesc, true);
			Set(d, "bullet", bullets, "BulletEnergy", 10f);
			if (k > 1)
				Set(d, "LeftWing", leftWing, "RightWing", rightWing);
			Set(player, "ShootDesc" + k, d);
		}

		// the monsters of the three waves
		GameObject tree = Obj(null, "WaveTree", Vector3.zero);
		int m = 0;
		// The counter m is shared across calls, so the names run Monster0 to Monster17 over the
		// three waves (8 + 6 + 4). Every monster starts at the same point.
		Func<int, GameObject[]> monsters = count => {
			GameObject[] list = new GameObject[count];
			for (int i = 0; i < count; i++) {
				list[i] = Body(tree, "Monster" + m++, new Vector3(0, 3.7f, 8), new Vector3(0.5f, 0.5f, 0.5f), true);
				list[i].AddComponent<Enemy>();
			}
			return list;
		};
		// Traced: levels 0 and 1 give 0, level 11 gives 0 again, and level 15 gives 4.
		WavePreload.movt move = (WavePreload.movt)((Math.Max(n, 1) - 1) % 10);
		// Per line times lines matches each monster count: 4 × 2 = 8, 3 × 2 = 6 and 4 × 1 = 4.
		WavePreload.WaveDescriptionX[] waves = {
			Wave(WavePreload.WaveTypes.LINES, move, 4, 2, monsterPrefab, monsters(8), WavePreload.freq.BASS1, WavePreload.shoot.STREIGHT),
			Wave(WavePreload.WaveTypes.PULSE, move, 3, 2, monsterPrefab, monsters(6), WavePreload.freq.MEDIUM, WavePreload.shoot.DOUBLE),
			Wave(WavePreload.WaveTypes.PULSE, move, 4, 1, monsterPrefab, monsters(4), WavePreload.freq.RANDOM, WavePreload.shoot.MUSIC1),
		};
		foreach (WavePreload.WaveDescriptionX w in waves) {
			w.Bullet = enemyBullet;
			w.ExplosionObject = explosion;
		}
		// Only the first wave carries the bonus template.
		waves[0].Bonus = bonus;

		GameObject bossObj = Body(null, "Boss", new Vector3(-0.5f, -2, 3), new Vector3(1.5f, 2, 1), true);
		bossObj.AddComponent<Rigidbody>();
		Boss boss = bossObj.AddComponent<Boss>();
		boss.lives = 10;
		boss.TimeMovingUp = 2;
		boss.particleSystems = new ParticleSystem[] { Obj(bossObj, "BossFlames", Vector3.zero).AddComponent<ParticleSystem>() };

		// the galaxians come in two lines, inactive until the wave starts; their sweep and creep
		// (1.2 nearer at most) stay clear of the boss's spot at z 4
		GameObject galaxianWave = Obj(null, "GalaxianWave", Vector3.zero);
		GalaxianWave gw = galaxianWave.AddComponent<GalaxianWave>();
		// With the default 90 s of silence this is 70; a song shorter than 20 s gives a negative
		// value.
		gw.SpawnSecond = music.length - 20;
		gw.Line1 = Galaxians(galaxianWave, 1, 6.0f, enemyBullet, explosion);
		gw.Line2 = Galaxians(galaxianWave, 2, 6.5f, enemyBullet, explosion);
		gw.Line3 = new GameObject[0];
		gw.Line4 = new GameObject[0];

		cam.AddComponent<GrayscaleEffect>().enabled = false;
		Level level = cam.AddComponent<Level>();
		level.IntroText = n == 0 ? "Music Attack!\r\nYour song, your invaders" : "Level " + n + "\r\nGet ready!";
		// Level 15 and MusicAttack return to Menu; any other level leads to the next, for example
		// Level7 to Level8.
		level.NextLevelName = n == 0 || n == 15 ? "Menu" : "Level" + (n + 1);
		level.TouchSound = click;
		// One toolkit object serves both text and buttons, and the joystick manager uses it too.
		level.textToolkit = toolkit;
		level.buttonToolkit = toolkit;
		cam.AddComponent<Music>().LevelAudioClip = music;
		cam.AddComponent<FreqStatistics>();
		WavePreload wp = cam.AddComponent<WavePreload>();
		wp.Waves = waves;
		wp.boss = boss;
		wp.levelc = level;
		cam.AddComponent<JoystickManager>().UIJoystickManager = toolkit;
		cam.AddComponent<PerfSettings>();
		gw.levelc = level;
	}

	static WavePreload.WaveDescriptionX Wave(WavePreload.WaveTypes type, WavePreload.movt move, int perLine, int lines,
		GameObject monster, GameObject[] monsters, WavePreload.freq freq, WavePreload.shoot shoot)
	{
		WavePreload.WaveDescriptionX w = new WavePreload.WaveDescriptionX();
		w.Type = type;
		w.Movement = move;
		w.EnemiesPerLine = perLine;
		w.EnemiesLine = lines;
		w.Monster = monster;
		w.Monsters = monsters;
		w.FrequecyFilter = freq;
		w.ShootType = shoot;
		// SinValue is 1 for every wave.
		w.SinValue = 1;
		return w;
	}

	static GameObject[] Galaxians(GameObject wave, int line, float z, GameObject bullet, GameObject explosion)
	{
		GameObject[] list = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			float x = -2 + 2 * i + (line - 1) * 0.5f;
			// The name joins the line and the index, giving Galaxian10 to Galaxian12 and
			// Galaxian20 to Galaxian22.
			GameObject g = Hidden(Body(wave, "Galaxian" + line + i, new Vector3(x, 3.7f, z), new Vector3(0.5f, 0.5f, 0.5f), true));
			Anim(g, 1, "idle1", "idle2", "jump", "attack1", "powerdown", "death_1");
			Galaxian gx = g.AddComponent<Galaxian>();
			gx.Health = 30;
			gx.StartPos = new Vector3(x, 3.7f, z);
			gx.leftPos = new Vector3(x - 1, 3.7f, z);
			gx.rightPos = new Vector3(x + 1, 3.7f, z);
			gx.TimeMultiplier = 3;
			gx.ExplosionObj = explosion;
			gx.BulletObj = bullet;
			gx.TimeoutShooting = 3;
			gx.ShootingWarmTime = 2;
			list[i] = g;
		}
		return list;
	}
}
