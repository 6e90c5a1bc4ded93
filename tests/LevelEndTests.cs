/*
 * Runs whole scenes through EngineHost: each test loads a scene, gives input (axes, touches,
 * messages, bullets made on the spot) and moves the game clock with Step and Wait. It then checks
 * the text listed by Screen, object state, saved values and logged analytics events. Begin differs
 * from Start only in setting fields of Level and GalaxianWave between LoadScene and the first
 * Step. Pick stores a song in Settings.instance, which stays there through the next scene load, so
 * a later Start sees it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Game over, galaxian wave, boss, explosions, mobile controls, analytics, scenery.
public class LevelEndTests : Game
{
	/// <summary>
	/// Find asserts that the object exists, so a missing camera fails the test with its name rather
	/// than with a null reference.
	/// </summary>
	static T Cam<T>() where T : Component { return Find<T>("Main Camera"); }

	/// <summary>Level1 loaded, with BossTime and SpawnSecond set before its first frame.</summary>
	static void Begin(int bossTime, float spawn)
	{
		Application.genuine = true;
		EngineHost.LoadScene("Level1");
		// These are set after LoadScene but before the first Step, so they are in place before the
		// scene runs its first frame. A spawn of 0 keeps the scene's own SpawnSecond.
		Cam<Level>().BossTime = bossTime;
		if (spawn > 0) Find<GalaxianWave>("GalaxianWave").SpawnSecond = spawn;
		EngineHost.Step();
	}

	/// <summary>A song picked in the menu, waiting in the kept Settings.</summary>
	void Pick(int seconds)
	{
		Start("Level1");
		// 44100 samples a second, mono, so the clip lasts exactly the given number of seconds; for
		// example, 60 gives 2,646,000 samples. The name "Mine" is what GameOverOffersMenuAndRetry
		// looks for after a MusicAttack retry.
		Settings.instance.MusicAttackClip = AudioClip.Create("Mine", seconds * 44100, 1, 44100, false, false);
		Settings.instance.GalaxianReplace = true;
	}

	// twenty enemies rammed: health 0
	static void Die()
	{
		EngineHost.Step();
		GameObject p = GameObject.Find("Player1");
		// Twenty SubHealth messages empty the health; LevelPlayTests shows that 19 leave the bar
		// at 0.05. The Step that follows gives the game over time to reach the screen.
		for (int i = 0; i < 20; i++) p.SendMessage("SubHealth");
		EngineHost.Step();
	}

	// one bullet (the player's or an enemy's) reaching that object
	static void Hit(GameObject target, bool enemy = false)
	{
		// A small box overlapping the target's position is found by the next Step's collision
		// check. The script added decides whether it counts as the player's shot or an enemy's.
		GameObject b = new GameObject("Shot");
		b.transform.position = target.transform.position;
		b.transform.localScale = Vector3.one * 0.1f;
		b.AddComponent<BoxCollider>();
		if (enemy) b.AddComponent<EnemyBullet>(); else b.AddComponent<PlayerBullet>();
		EngineHost.Step();
	}

	/// <summary>
	/// In the stub, states with Loop, PingPong or ClampForever count as playing as long as they
	/// were the last one played; any other state counts only until length / |speed| has passed.
	/// </summary>
	static bool Playing(GameObject g, string state) { return g.animation[state].IsPlaying(); }

	[Theory]
	[InlineData("Level1", "menu.png", "Menu", null)]
	[InlineData("Level1", "retry.png", "Level1", "Song")]
	[InlineData("MusicAttack", "retry.png", "MusicAttack", "Mine")]
	public void GameOverOffersMenuAndRetry(string scene, string button, string loaded, string song)
	{
		// The song is picked in Level1 before the scene under test is loaded. The Level1 row still
		// expects "Song" after a retry, so a picked song changes only MusicAttack, which gets
		// "Mine".
		Pick(60);
		Start(scene);
		Wait(0.5f);
		Die();
		string s = Screen();
		Assert.Contains("text GameOver: Game Over", s);
		Assert.Contains("text MusicInvaders: Music Invaders", s);
		Assert.Contains("ui button: menu.png", s);
		Assert.Contains("ui button: retry.png", s);
		Assert.DoesNotContain("lifebar", s);
		// Touch reports whether a button with that image was on screen; the level name is checked
		// only after the next Step.
		Assert.True(UIToolkitHost.Touch(button));
		EngineHost.Step();
		Assert.Equal(loaded, Application.loadedLevelName);
		if (song != null) Assert.Equal(song, Cam<Music>().LevelAudioClip.name);
	}

	[Fact]
	public void GalaxiansSweepFireAndTheLastDeathEndsTheLevel()
	{
		Pick(32);
		Begin(0, 0); // a level as it plays: the boss comes at 7 s, the galaxians at 12 s
		EngineHost.SetAxis("Horizontal", 1); // out of their line of fire
		GalaxianWave w = Find<GalaxianWave>("GalaxianWave");
		Boss boss = Find<Boss>("Boss");
		GameObject[] all = w.Line1.Concat(w.Line2).ToArray();
		GameObject g = all[1];
		Wait(11.8f);
		Assert.DoesNotContain(all, x => x.activeSelf);
		Assert.True(boss.transform.position.y > 3.3f); // up in its place
		Wait(0.5f);
		Assert.All(all, x => Assert.True(x.activeSelf));
		Assert.True(g.transform.position.x > 0.5f); // in, then right
		Wait(2.2f);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(EnemyBullet)));
		Wait(1.4f);
		Assert.True(g.transform.position.x < -0.5f); // left
		Assert.True(g.transform.position.z < 5.9f); // and nearer
		Wait(11.1f); // 15 s of sweeping, creeping in and out again
		Assert.All(all, x => Assert.True(x != null && x.activeSelf));
		// The boss still has all 10 lives, so nothing hit it during the galaxian phase.
		Assert.Equal(10, boss.lives);
		Hit(g);
		Assert.True(Playing(g, "powerdown"));
		// Per ScoreRules, an injury is worth 1000 and a death 3000, so two injuries and then a
		// death give 1000 + 1000 + 3000 = 5000.
		Assert.Contains("ui text: Score 1000", Screen());
		Hit(g);
		Hit(g);
		Assert.True(Playing(g, "death_1"));
		Assert.Contains("ui text: Score 5000", Screen());
		Vector3 at = g.transform.position;
		Hit(g); // one more during its death: the bullet flies on, and the galaxian stays put
		GameObject shot = GameObject.Find("Shot");
		Assert.NotNull(shot);
		UnityEngine.Object.Destroy(shot);
		Wait(0.3f);
		Assert.Equal(at, g.transform.position);
		// The "Music Invaders" title is the level-end screen: it must stay absent while any
		// galaxian is left and appear with the last death.
		Assert.DoesNotContain("text MusicInvaders", Screen());
		foreach (GameObject x in all.Where(x => x != g)) { Hit(x); Hit(x); Hit(x); }
		Assert.Contains("text MusicInvaders", Screen());
		Assert.Equal(30000, Settings.instance.Score);
	}

	[Theory]
	[InlineData(30, 0, 10)] // a picked 30 s song: 20 s before its end
	[InlineData(0, 80, 10)] // BossTime 80 of the 90 s song
	public void GalaxiansComeAtTheirSecond(int song, int bossTime, float second)
	{
		if (song > 0) Pick(song);
		Begin(bossTime, 0);
		GameObject g = Find<GalaxianWave>("GalaxianWave").Line1[0];
		// The check brackets the expected second by 0.2 s on each side: still inactive at second -
		// 0.2, active by second + 0.2.
		Wait(second - 0.2f);
		Assert.False(g.activeSelf);
		Wait(0.4f);
		Assert.True(g.activeSelf);
	}

	[Fact]
	public void BossRisesShrinksPerHitAndDies()
	{
		Begin(0, 6); // no flights to run into it
		Boss boss = Find<Boss>("Boss");
		Wait(0.5f);
		// The boss starts hidden and without a collider until Enable is called.
		Assert.False(boss.renderer.enabled);
		Assert.False(boss.collider.enabled);
		boss.Enable(); // as WavePreload does when its time comes
		Wait(1);
		Assert.True(boss.renderer.enabled);
		Assert.InRange(boss.transform.position.y, 0.5f, 1f); // halfway after 1 of 2 s
		Wait(1.2f);
		Assert.InRange(boss.transform.position.y, 3.3f, 3.5f);
		Vector3 s = boss.transform.localScale;
		// An enemy bullet leaves the scale alone, while each player bullet multiplies it by 0.9.
		Hit(boss.gameObject, true);
		Assert.Equal(s, boss.transform.localScale);
		Hit(boss.gameObject);
		Assert.Equal(s * 0.9f, boss.transform.localScale);
		// One hit plus eight more is nine, and the boss is still alive; the tenth hit matches its
		// 10 lives and destroys it. The null test relies on Unity's == treating destroyed objects
		// as null.
		for (int i = 0; i < 8; i++) Hit(boss.gameObject);
		Assert.True(boss != null);
		Hit(boss.gameObject);
		Assert.True(boss == null);
	}

	[Theory]
	[InlineData(true, 0, 3, 0.8f, 0, 1)]
	[InlineData(false, 12, 9, 0.2f, 1, 2)]
	public void ExplosionSoundFollowsItsPlace(bool enemy, float x, float z, float volume, float pan, float pitch)
	{
		Start("Level1");
		// The enemy explosion comes from the first wave's ExplosionObject and the player's from
		// its hit particle. Each is placed at height 3 at the row's x and z, and the sound is
		// expected to take its volume, pan and pitch from that place.
		GameObject prefab = enemy ? Cam<WavePreload>().Waves[0].ExplosionObject : Find<Player>("Player1").HitParticleObj;
		GameObject e = (GameObject)GameObject.Instantiate(prefab, new Vector3(x, 3, z), Quaternion.identity);
		if (enemy) e.SendMessage("SetPoints", 3000);
		EngineHost.Step();
		Assert.True(e.audio.isPlaying);
		Assert.Equal(volume, e.audio.volume, 3);
		Assert.Equal(pan, e.audio.pan, 3);
		Assert.Equal(pitch, e.audio.pitch, 3);
		// Only the enemy explosion gets SetPoints, so only it shows "+3000".
		Assert.Equal(enemy, Screen().Contains(": +3000"));
		Wait(0.55f);
		// The explosion removes itself within 0.55 s.
		Assert.True(e == null);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, null, 1f)]      // right button: 0.2 x 20 units a second
	[InlineData(RuntimePlatform.IPhonePlayer, null, 2.5f)] // tilt 0.5 x 20
	[InlineData(RuntimePlatform.IPhonePlayer, "iPad", 3.75f)] // tilt 0.5 x 30
	public void TouchAndTiltDriveTheShipUntilGameOver(RuntimePlatform platform, string device, float x)
	{
		// The platform and device go into Options before Start, so the scene reads them as it
		// loads.
		Options.Platform = platform.ToString();
		Options.Device = device;
		bool android = platform == RuntimePlatform.Android;
		Start("Level1");
		// Only Android shows a right.png button, so TouchDown returns false on the iPhone rows.
		// The iPhone rows move by tilt instead.
		Assert.Equal(android, UIToolkitHost.TouchDown("right.png"));
		EngineHost.SetAcceleration(new Vector3(android ? 0 : 0.5f, 0, 0));
		Wait(0.25f);
		Transform ship = GameObject.Find("Ship").transform;
		// 0.25 s at the row's speed: 0.2 × 20 = 4 units a second gives 1; 0.5 × 20 = 10 gives 2.5;
		// 0.5 × 30 = 15 gives 3.75.
		Assert.Equal(x, ship.position.x, 1);
		Assert.True(UIToolkitHost.TouchDown("shot.png"));
		Wait(0.1f);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(PlayerBullet)));
		Player p = Find<Player>("Player1");
		Assert.True(UIToolkitHost.TouchDown("shield.png"));
		Assert.True(p.ShieldObject.renderer.enabled);
		UIToolkitHost.TouchUp("shot.png"); // released behind the shield: firing stops all the same
		UIToolkitHost.TouchUp("shield.png");
		Assert.False(p.ShieldObject.renderer.enabled);
		Wait(0.8f);
		// 0.8 s after the fire button is released, every player bullet has gone; a bullet lives
		// 0.75 s, as BulletFliesSixUnitsIn075sAndIsRemoved shows.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(PlayerBullet)));
		Die();
		x = ship.position.x;
		Wait(0.25f);
		// The input is still held, yet after game over the ship stays where it was.
		Assert.Equal(x, ship.position.x);
		// After game over, Android still lists the shot button and the iPhone rows do not,
		// although both had it earlier.
		Assert.Equal(android, Screen().Contains("shot.png"));
	}

	[Theory]
	[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "LevelEnd")]
	[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "GameOver")]
	[InlineData(NetworkReachability.ReachableViaLocalAreaNetwork, "Pirated APP")]
	[InlineData(NetworkReachability.NotReachable, "GameOver")]
	public void EventsAreLoggedOnTheLocalNetwork(NetworkReachability net, string ev)
	{
		// Reachability is set before Start, because the event is logged according to the network
		// state.
		EngineHost.Reachability = net;
		bool pirate = ev == "Pirated APP";
		// "Pirated APP" runs the level as not genuine, which asks the engine to quit.
		Start("Level1", !pirate);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(pirate, EngineHost.QuitRequested);
		if (ev == "GameOver") Die();
		if (ev == "LevelEnd") Cam<Level>().LevelEnd(Vector3.zero);
		for (int i = 0; i < 70; i++) EngineHost.Step(); // Wait stops once quit is asked
		bool lan = net == NetworkReachability.ReachableViaLocalAreaNetwork;
		// On the local network, exactly one event is logged in the form "name | Level1 | Level1 |
		// PC | 0"; with no network, none is logged.
		Assert.Equal(lan ? new[] { ev + " | Level1 | Level1 | PC | 0" } : new string[0], GoogleAnalyticsHelper.Events);
	}

	static float Angle(Quaternion a, Quaternion b)
	{
		// q and -q are the same rotation, hence the absolute dot product. The clamp keeps rounding
		// above 1 away from Acos. For example, a dot of 1 gives 0 degrees.
		double d = Math.Min(1, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w));
		return (float)(2 * Math.Acos(d) * 180 / Math.PI);
	}

	[Theory]
	[InlineData(null, "SplashLogo", 19f)]     // 38 degrees a second about -z
	[InlineData("Levels", "Planet1", 14.1f)]  // 20 a second about y and z
	[InlineData("Levels", "Planet1Text", 20f)] // orbit, 40 a second
	[InlineData("Play", "ShipModel", 21.2f)]  // 30 a second about two axes
	public void SceneryTurnsHalfASecond(string page, string name, float degrees)
	{
		// The menu is loaded as not genuine. Before a page button is clicked, 3.5 s pass; Click
		// reports whether that button was found.
		Start("Menu", false);
		if (page != null) { Wait(3.5f); Assert.True(EngineHost.Click(page)); }
		Transform t = GameObject.Find(name).transform;
		Quaternion q = t.rotation;
		Vector3 p = t.position;
		Wait(0.5f);
		// The rate is multiplied by 0.5 s: 38 gives 19 and 40 gives 20. Two equal rates about
		// different axes add to about √2 times one, so 20 gives 14.1 and 30 gives 21.2. Within
		// ±0.5 degrees counts as a match.
		Assert.InRange(Angle(q, t.rotation), degrees - 0.5f, degrees + 0.5f);
		// Only Planet1Text orbits, so only its position changes.
		Assert.Equal(name == "Planet1Text", p != t.position);
	}

	[Fact]
	public void MenuColoursAnimationsAndCollector()
	{
		Start("Menu", false);
		int gc = GC.CollectionCount(2);
		Wait(2.1f);
		// At least two full (generation 2) collections must happen within 2.1 s of the menu.
		Assert.True(GC.CollectionCount(2) - gc >= 2);
		GameObject pilot = GameObject.Find("Pilot");
		// The pilot plays loop_x at 2.1 s and has moved on to loop_z 5 s later.
		Assert.True(Playing(pilot, "loop_x"));
		Wait(5);
		Assert.True(Playing(pilot, "loop_z"));
		Renderer title = GameObject.Find("Title").renderer, score = GameObject.Find("Score").renderer, version = GameObject.Find("Version").renderer;
		Assert.True(EngineHost.Click("CreditsButton"));
		Assert.Equal(WrapMode.Loop, GameObject.Find("CreditsGalaxian0").animation.wrapMode);
		Assert.Equal(new Color(0, 1, 1, 1), title.material.color);
		Assert.Equal(Color.yellow, score.material.color);
		Assert.Equal(Color.gray, version.material.color);
	}
}
