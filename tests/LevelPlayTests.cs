/*
 * Checks the rules of play in Level1 to Level4 by steering the ship, holding buttons, sending the
 * game's own messages to the player and camera, and reading Screen, transforms and saved values.
 * Small helpers find objects by name (Player1, Ship, Monster + index, clones by name) and turn
 * input into steps, such as one shot as press, step, release, step. Most checks depend on the game
 * clock, so the waits and expected numbers go together: a changed speed, rate or score rule shows
 * up as a changed number here.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using M = System.Math;

/// <summary>Enemy waves, the player's ship and bullets, score, pause and level end.</summary>
public class LevelPlayTests : Game
{
	static GameObject P { get { return GameObject.Find("Player1"); } }
	static GameObject Cam { get { return Camera.main.gameObject; } }
	static Transform Ship { get { return GameObject.Find("Ship").transform; } }
	static Transform Mon(int i) { return GameObject.Find("Monster" + i).transform; }
	static Wave WaveOf(int i) { return Mon(i).GetComponent<Enemy>().wave; }
	/// <summary>
	/// Collects every object of that name through its Transform, so clones named with "(Clone)" can
	/// be counted.
	/// </summary>
	static GameObject[] All(string name)
	{
		return Object.FindObjectsOfType(typeof(Transform)).Where(t => t.name == name).Select(t => ((Transform)t).gameObject).ToArray();
	}
	static void Send(GameObject g, string m, int n = 1) { for (int i = 0; i < n; i++) g.SendMessage(m); }
	static void Hold(string b, bool on) { EngineHost.SetButton(b, on); }
	/// <summary>
	/// Fire is held for one step and released for one, giving exactly one shot.
	/// </summary>
	static void Shot() { Hold("Fire", true); EngineHost.Step(); Hold("Fire", false); EngineHost.Step(); }
	static void MoveTo(float x)
	{
		// Steers at full axis toward x and stops within 0.05. It gives up after 200 steps, so an
		// unreachable x cannot loop forever, and leaves the axis at 0.
		for (int k = 0; k < 200 && Mathf.Abs(Ship.position.x - x) > 0.05f; k++) {
			EngineHost.SetAxis("Horizontal", M.Sign(x - Ship.position.x));
			EngineHost.Step();
		}
		EngineHost.SetAxis("Horizontal", 0);
	}
	/// <summary>
	/// Maps eulerAngles.z from 0..360 to -180..180; for example, 356.2 gives (536.2 % 360) - 180 =
	/// -3.8.
	/// </summary>
	static float Bank() { return (Ship.eulerAngles.z + 180) % 360 - 180; }
	/// <summary>
	/// Reads the public field Strength of the PlayerBullet component by reflection and unboxes it
	/// as a float.
	/// </summary>
	static float Strength(GameObject b) { Component c = b.GetComponent("PlayerBullet"); return (float)c.GetType().GetField("Strength").GetValue(c); }

	// ---- 15: enemy waves ----

	[Fact]
	public void FrontRowFiresAndADeathHandsFiringToTheOneBehind()
	{
		Start("Level1");
		Wait(2.4f);
		Transform front = Mon(0);
		float x = front.position.x;
		MoveTo(x);
		Shot();
		Wait(0.8f);
		// 0.8 s after one aimed shot, the front monster is hidden and 1000 is scored.
		Assert.False(front.renderer.enabled);
		Assert.Contains("Score 1000", Screen());
		Wait(1.4f);
		GameObject[] shots = All("EnemyBullet(Clone)");
		// The four enemy bullets must include one at the dead monster's x and further in z than
		// Monster1, which only the monster behind can have fired.
		Assert.Equal(4, shots.Length);
		Assert.Contains(shots, b => Mathf.Abs(b.transform.position.x - x) < 0.01f && b.transform.position.z > Mon(1).position.z);
	}

	[Theory]
	[InlineData(0, "000 100 200 300 010 110 210 310")]   // LINES 4 x 2
	[InlineData(8, "001 202 100 011 212 110")]            // PULSE odd, 3 x 2: centre filled last
	[InlineData(14, "001 101 202 302")]                   // PULSE even, 4 x 1
	public void FormationsPlaceAndAssignMovement(int first, string layout)
	{
		Start("Level1");
		Wait(0.1f);
		Vector3 o = Mon(first).position;
		string got = string.Join(" ", layout.Split(' ').Select((s, i) => {
			Transform m = Mon(first + i);
			// Each triple is made of columns from the first monster in steps of 0.6 in x, rows in
			// steps of 2.5 in z, and the movement type. For example, "210" means two columns
			// right, one row back, type 0.
			return "" + (int)M.Round((m.position.x - o.x) / 0.6f) + (int)M.Round((m.position.z - o.z) / 2.5f) + (int)m.GetComponent<Enemy>().MovmentType;
		}));
		Assert.Equal(layout, got);
	}

	[Theory]
	[InlineData("Level1", 200, 0, 0)]     // STREIGHT: no shift
	[InlineData("Level2", 200, -1, 0)]    // AUDIO_X_LF on its band (BASS1)
	[InlineData("Level3", 200, 1, 0)]     // AUDIO_X_RT
	[InlineData("Level4", 200, 0, 1)]     // AUDIO_Y_UP
	[InlineData("Level2", 6000, 0, 0)]    // a tone outside the wave's band moves nothing
	public void EnemiesMoveByTypeAndBand(string level, int hz, int dx, int dy)
	{
		// 32 s of a mono, 16-bit sine at 22050 Hz. The RIFF size is 36 + data size, the byte rate
		// is 22050 × 2 = 44100 and the block is 2 bytes. The amplitude of 16000 stays within the
		// short range.
		int n = 22050 * 32;
		string f = Path.Combine(Data, "tone.wav");
		using (BinaryWriter w = new BinaryWriter(File.Create(f))) {
			w.Write("RIFF".ToCharArray()); w.Write(36 + 2 * n); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(22050); w.Write(44100); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(2 * n);
			for (int i = 0; i < n; i++) w.Write((short)(16000 * Mathf.Sin(2 * Mathf.PI * hz * i / 22050f)));
		}
		Options.Song = f;
		Start(level);
		Wait(2);
		Vector3 spawn = Mon(0).position;
		Wait(0.6f);
		Vector3 d = Mon(0).position - spawn;
		// In 0.6 s every type must come at least 0.5 toward the player in z.
		Assert.True(d.z < -0.5f);
		// Shifts under 0.05 count as none; otherwise only the sign is compared with the row.
		Assert.Equal(dx, Mathf.Abs(d.x) < 0.05f ? 0 : (int)M.Sign(d.x));
		Assert.Equal(dy, Mathf.Abs(d.y) < 0.05f ? 0 : (int)M.Sign(d.y));
		Cam.SendMessage("MusicVolumeBonus", true); // doubles the music shift
		EngineHost.Step();
		Vector3 b = Mon(0).position - spawn;
		// One step after the bonus, the x and y shift must be twice the earlier one, to one
		// decimal.
		Assert.Equal(2 * d.x, b.x, 1);
		Assert.Equal(2 * d.y, b.y, 1);
	}

	[Fact]
	public void ClearedWaveScoresAndDropsItsBonus()
	{
		Start("Level1");
		Wait(2.35f);
		// Two passes over the four columns, left to right and back again, shoot the front row and
		// then the row behind.
		for (int c = 0; c < 4; c++) { MoveTo(Mon(c).position.x); Shot(); }
		Wait(0.3f);
		for (int c = 3; c >= 0; c--) { MoveTo(Mon(c).position.x); Shot(); }
		Wait(1);
		Assert.Contains("Score 17600", Screen());   // 8 kills of 1000, then 8 * 12 * 100 for the wave
		Assert.Single(All("Bonus(Clone)"));
		// Once the wave is cleared, all eight monsters are counted in EnemyRefCount.
		Assert.Equal(8, WaveOf(0).EnemyRefCount);
	}

	[Fact]
	public void EnemiesPastThePlayerCountAsLeft()
	{
		Start("Level1");
		Wait(6.4f);
		Wave wave = WaveOf(0);
		// At 6.4 s only the front four are counted and Monster0 is hidden; 0.3 s later all eight
		// are, and Monster4 has been parked at z 10.5.
		Assert.Equal(4, wave.EnemyRefCount);
		Assert.False(Mon(0).renderer.enabled);
		Wait(0.3f);
		Assert.Equal(8, wave.EnemyRefCount);
		Assert.False(Mon(4).renderer.enabled);
		Assert.Equal(10.5f, Mon(4).position.z, 2);
	}

	// ---- 16: the player's ship ----

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void KeyboardMovesAndBanksTheShipWithinBounds(int dir)
	{
		Start("Level1");
		EngineHost.SetAxis("Horizontal", dir);
		Wait(0.5f);
		// 0.5 s at full axis reaches 2.5, which is 5 units a second. The ship banks -3.8 degrees
		// against its direction, and the camera follows at 1.07 times the ship's x.
		Assert.Equal(2.5f * dir, Ship.position.x, 1);
		Assert.Equal(-3.8f * dir, Bank(), 1);
		Assert.Equal(2.5f * 1.07f * dir, Cam.transform.position.x, 1);
		Wait(1.5f);
		// At 2 s the ship is stopped at the bound of 4.3, the camera at 4.3 × 1.07 ≈ 4.6, and the
		// bank is back to 0.
		Assert.Equal(4.3f * dir, Ship.position.x, 2);
		Assert.Equal(4.6f * dir, Cam.transform.position.x, 2);
		Assert.Equal(0, Bank(), 2);
	}

	[Fact]
	public void FireKeyShootsAtItsRateAndShieldKeyDrainsTheShield()
	{
		Start("Level1");
		Hold("Fire", true);
		Wait(0.1f);
		Assert.Equal(3, All("Bullet0(Clone)").Length);   // one shot each 0.02 s or more: every other frame
		Hold("Shield", true);
		Wait(0.45f);
		Assert.True(GameObject.Find("Shield0").renderer.enabled);
		Assert.Contains("ui bar: shieldbar.png 0.94", Screen());   // 98, 96, 94
		Wait(0.4f);
		Assert.Empty(All("Bullet0(Clone)"));   // no firing behind the shield
		Hold("Shield", false);
		Wait(0.5f);
		Assert.False(GameObject.Find("Shield0").renderer.enabled);
		Assert.Contains("ui bar: shieldbar.png 0.9", Screen());
		Hold("Shield", true);
		EngineHost.Step();
		Hold("Shield", false);
		Wait(0.12f);
		Hold("Shield", true);   // off and on again within 0.2 s: still one drain
		Wait(0.45f);
		// After the tap and the second hold, the bar goes from 0.9 to 0.82: 0.88 for the short
		// hold, then 0.86, 0.84 and 0.82.
		Assert.Contains("ui bar: shieldbar.png 0.82", Screen());   // 88, then 86, 84, 82
	}

	[Theory]
	[InlineData(0, 1, 1, 0)]   // below type 1 stays 1
	[InlineData(1, 0, 2, 2)]   // type 2: the drones join and fire
	[InlineData(1, 1, 1, 0)]   // back to type 1: the drones leave
	[InlineData(3, 0, 4, 2)]
	[InlineData(9, 0, 6, 2)]   // above type 6 stays 6, one pair of drones
	public void ShootTypesSetBulletsAndDrones(int up, int down, int bullets, int drones)
	{
		Start("Level1");
		Send(P, "ShootUpgrade", up);
		Send(P, "ShootDowngrade", down);
		// The shoot type starts at 1; the row's ups and downs move it and it is held within 1..6.
		// The bullets per shot equal the type, for example 3 ups give type 4 and 4 bullets. The
		// 0.6 s wait lets the drones arrive.
		Wait(0.6f);
		Assert.Equal(drones, All("LeftWing(Clone)").Length + All("RightWing(Clone)").Length);
		Send(P, "Shoot");
		// Shoot is sent straight to the player, so the bullets are counted without a Step in
		// between.
		Assert.Equal(bullets, All("Bullet0(Clone)").Length);
	}

	[Fact]
	public void TypeThreeFiresASecondPairLater()
	{
		Start("Level1");
		Send(P, "ShootUpgrade", 2);
		Wait(0.6f);
		Send(P, "Shoot");
		Assert.Equal(2, All("Bullet0(Clone)").Length);
		Wait(0.3f);
		Assert.Equal(4, All("Bullet0(Clone)").Length);
	}

	[Theory]
	[InlineData(0, 1, 11)]
	[InlineData(9, 0, 16)]
	[InlineData(9, 1, 15)]
	public void BulletEnergyRunsFrom11To16(int up, int down, float strength)
	{
		Start("Level1");
		Send(P, "BulletEnergyUpgrade", up);
		Send(P, "BulletEnergyDowngrade", down);
		Wait(0.1f);
		Send(P, "Shoot");
		// Energy starts at 11 and moves by one a message, held within 11..16. For example, 9 ups
		// stop at 16, and one down from there gives 15.
		Assert.Equal(strength, Strength(All("Bullet0(Clone)")[0]), 3);
	}

	[Theory]
	[InlineData(false, "ui bar: lifebar.png 0.9", "Score 1000")]
	[InlineData(true, "ui bar: lifebar.png 1", "Score 3000")]
	public void EnemyBulletsCostHealthAndScoreUnlessShielded(bool shield, string bar, string score)
	{
		Start("Level1");
		// Three kills give a score of 3000, so a 2000 loss can be seen.
		Send(Cam, "AddKilling", 3);
		Hold("Shield", shield);
		Wait(0.1f);
		// An enemy bullet made one unit ahead of the ship hits it within 0.5 s. Unshielded, it
		// costs 0.1 of the life bar and 2000 points; shielded, it costs nothing.
		Object.Instantiate(Mon(0).GetComponent<Enemy>().Bullet, Ship.position + Vector3.forward, Quaternion.identity);
		Wait(0.5f);
		Assert.Contains(bar, Screen());
		Assert.Contains(score, Screen());
	}

	[Fact]
	public void HitsCostHealthAndScoreAndTheTwentiethIsGameOver()
	{
		Start("Level1");
		Send(Cam, "AddKilling", 3);
		Send(P, "SubHealth");
		Assert.Contains("Score 1000", Screen());
		// The first hit plus 18 more leave 0.05, so each hit takes 0.05 and the twentieth removes
		// Player1 and shows Game Over.
		Send(P, "SubHealth", 18);
		Assert.Contains("ui bar: lifebar.png 0.05", Screen());
		Send(P, "SubHealth");
		Assert.Null(P);
		Assert.Contains("text GameOver: Game Over", Screen());
	}

	[Fact]
	public void PickupsRefillUpToFull()
	{
		Start("Level1");
		Send(P, "SubHealth");
		Send(P, "AddHealth");
		Hold("Shield", true);
		Wait(0.45f);
		Hold("Shield", false);
		Wait(0.2f);
		Send(P, "AddShield");
		Assert.Contains("ui bar: lifebar.png 1", Screen());
		Assert.Contains("ui bar: shieldbar.png 1", Screen());
	}

	// ---- 17: player bullets ----

	[Fact]
	public void BulletFliesSixUnitsIn075sAndIsRemoved()
	{
		Start("Level1");
		Wait(0.1f);
		Send(P, "Shoot");
		EngineHost.Step();
		GameObject b = All("Bullet0(Clone)")[0];
		float z = b.transform.position.z;
		Wait(0.375f);
		// 3 units in 0.375 s is 8 units a second, six units over the 0.75 s life, after which the
		// bullet is gone.
		Assert.Equal(z + 3, b.transform.position.z, 1);
		Wait(0.4f);
		Assert.Empty(All("Bullet0(Clone)"));
		// fanned from a z where start plus distance doesn't round back to the target's z
		b = (GameObject)Object.Instantiate(Find<Player>("Player1").ShootDesc1.bullet[0], new Vector3(0, 3, -0.6200511f), Quaternion.identity);
		b.SendMessage("SetFarLeft");
		Wait(0.8f);
		// A bullet fanned to the far left must also be removed, even from a start z that does not
		// round back to the target.
		Assert.Empty(All("Bullet0(Clone)"));
	}

	[Fact]
	public void TypeSixFansItsBullets()
	{
		Start("Level1");
		Send(P, "ShootUpgrade", 5);
		Wait(0.6f);
		Send(P, "Shoot");
		Wait(0.7f);
		float t = 0.7f / 0.75f;
		// Each bullet's x offset divided by the fraction of its life gone (0.7 / 0.75) gives its
		// fan step per full flight: -2, -1, 0, 0, 1, 2.
		Assert.Equal(new[] { -2, -1, 0, 0, 1, 2 }, All("Bullet0(Clone)").Select(b => (int)M.Round((b.transform.position.x - Ship.position.x) / t)).OrderBy(v => v));
	}

	[Fact]
	public void BulletsHurtGalaxiansAndTheBoss()
	{
		Start("Level1");
		// Galaxian11 is switched on by hand, so one shot reaches it without waiting for the wave.
		GameObject.Find("GalaxianWave").transform.Find("Galaxian11").gameObject.SetActive(true);
		Wait(0.1f);
		Send(P, "Shoot");
		Wait(0.6f);
		Assert.Contains("Score 1000", Screen());   // injured
		Boss boss = Find<Boss>("Boss");
		boss.Enable();
		Wait(2.1f);
		Send(P, "Shoot");
		Wait(0.5f);
		// One hit multiplies the scale by 0.9, so 1.35 is 0.9 × 1.5.
		Assert.Equal(1.35f, boss.transform.localScale.x, 3);
	}

	// ---- 18: score and pop-ups ----

	[Theory]
	[InlineData("AddKilling", 1000)]
	[InlineData("AddGalaxianInjured", 1000)]
	[InlineData("AddGalaxianDead", 3000)]
	[InlineData("AddGalaxianKilledAll", 50000)]
	[InlineData("AddDecoKilling", 500)]
	public void ScoreRules(string rule, int score)
	{
		Start("Level1");
		Send(Cam, rule);
		// The "\n" makes the whole number match, so that "Score 1000" cannot be matched inside
		// "Score 10000".
		Assert.Contains("ui text: Score " + score + "\n", Screen());
	}

	[Fact]
	public void ClearedWavesRaiseKillsAndTheSecondShowsACombo()
	{
		Start("Level1");
		Cam.SendMessage("AddKilledWave", 2);
		// One cleared wave with 2 gives 2400. A second one adds 2400 and starts a x2 combo, which
		// doubles the next kill: 2400 + 2400 + 2 × 1000 = 6800.
		Assert.Contains("Score 2400", Screen());
		Assert.DoesNotContain("Combo", Screen());
		Cam.SendMessage("AddKilledWave", 2);
		Send(Cam, "AddKilling");
		Assert.Contains("ui text: Combo x2!!!", Screen());
		Assert.Contains("Score 6800", Screen());   // 2400 + 2400 + 2 * 1000
	}

	[Theory]
	[InlineData(1, "Score 0")]   // never below zero
	[InlineData(3, "Score 1000")]
	public void SubScoreTakes2000(int kills, string score)
	{
		Start("Level1");
		Send(Cam, "AddKilling", kills);
		Send(Cam, "SubScore");
		// SubScore takes 2000 but stops at zero: 1000 gives 0 and 3000 gives 1000.
		Assert.Contains(score + "\n", Screen());
	}

	[Fact]
	public void OnePopUpAtATimeForTwoSeconds()
	{
		Start("Level1");
		Send(Cam, "ShowHit");
		// While a pop-up shows, a second one is dropped rather than queued; after 2 s a new one is
		// accepted.
		Send(Cam, "ShowShield");   // dropped
		Assert.Contains("ui text: Hit!", Screen());
		Assert.Contains("ui button: P6.png", Screen());
		Assert.DoesNotContain("ui text: Shield", Screen());
		Wait(2.05f);
		Assert.DoesNotContain("Hit!", Screen());
		Send(Cam, "ShowShield");
		Assert.Contains("ui text: Shield", Screen());
	}

	// ---- 19: pause ----

	[Fact]
	public void PauseStopsTimeAndTheSecondTouchResumes()
	{
		Start("Level1");
		Wait(0.5f);
		AudioSource song = Cam.audio;
		GrayscaleEffect gray = Cam.GetComponent<GrayscaleEffect>();
		Assert.True(UIToolkitHost.Touch("pause.png"));
		Wait(1);
		// Game time stays at 0.5 through the second spent paused and reaches 1.0 only after 0.5 s
		// more once resumed.
		Assert.Equal(0.5f, Time.time, 1);
		Assert.False(song.isPlaying);
		Assert.True(gray.enabled);
		Assert.Contains("ui button: menu.png", Screen());
		UIToolkitHost.Touch("pause.png");
		Wait(0.5f);
		Assert.Equal(1f, Time.time, 1);
		Assert.True(song.isPlaying);
		Assert.False(gray.enabled);
		Assert.DoesNotContain("menu.png", Screen());
	}

	[Fact]
	public void PauseMenuButtonLoadsTheMenu()
	{
		Start("Level1");
		UIToolkitHost.Touch("pause.png");
		Assert.True(UIToolkitHost.Touch("menu.png"));
		// The menu is loaded 3.5 s after the menu button is touched.
		Wait(3.5f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Contains("text Score:", Screen());
	}

	// ---- 20: level end ----

	static void End() { Wait(0.3f); Cam.SendMessage("LevelEnd", Ship.position); Wait(0.3f); }

	[Fact]
	public void LevelEndSavesUnlocksAndShowsTheScore()
	{
		Start("Level1");
		Send(Cam, "AddKilling", 2);
		End();
		Assert.Contains("text MusicInvaders: Music Invaders", Screen());
		Assert.Contains("text MessageWindow: Level 2 unlocked", Screen());
		Assert.Contains("ui button: menu.png", Screen());
		// LevelLock1 is saved as 0 (open) and the score as 2000 when the level ends, before the
		// completion message shows.
		Assert.Equal(0, PlayerPrefs.GetInt("LevelLock1", -1));
		Assert.Equal(2000, PlayerPrefs.GetInt("Score", -1));
		Wait(1.5f);
		Assert.Equal(1 + 9 * 0.6f, Ship.position.z, 1);   // out to z 10 in 3 s
		Wait(3.3f);
		// About 5 s after the level end, the player is gone, the message shows the level and
		// score, and next.png loads Level2.
		Assert.Null(P);
		Assert.Contains("text MessageWindow: Level1 Completed! / Score 2000", Screen());
		Assert.True(UIToolkitHost.Touch("next.png"));
		EngineHost.Step();
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("Level15", 0, "Game Complete", true)]
	[InlineData("MusicAttack", 0, "Level 2 unlocked", false)]
	[InlineData("Level1", 1, "Level1 Completed! / Score 0", true)]   // nothing to unlock: the score at once
	public void LevelEndMessageAndButtons(string level, int open, string message, bool next)
	{
		// LevelLock + open is stored as 0 before the level, so with open 1 nothing new unlocks and
		// the score shows at once.
		PlayerPrefs.SetInt("LevelLock" + open, 0);
		Start(level);
		End();
		Assert.Contains("text MessageWindow: " + message, Screen());
		Assert.Equal(next, Screen().Contains("next.png"));
	}

	[Theory]
	[InlineData(98000, false)]   // 100000 is not past 100000
	[InlineData(99000, true)]
	public void ShipsAndWeaponsUnlockPastTheirPoints(int saved, bool open)
	{
		// 98000 + 2000 = 100000 is not past the mark and leaves both locks at 1; 99000 + 2000 =
		// 101000 opens them as 0.
		PlayerPrefs.SetInt("Score", saved);
		Start("Level1");
		Send(Cam, "AddKilling", 2);
		End();
		Assert.Equal(open, Screen().Contains("Ship Viper unlocked"));
		Assert.Equal(open ? 0 : 1, PlayerPrefs.GetInt("ShipLock1", -1));
		Assert.Equal(open ? 0 : 1, PlayerPrefs.GetInt("WeaponLock1", -1));
	}

	[Theory]
	[InlineData("LevelEnd", "GameOver", "retry.png")]
	[InlineData("GameOver", "LevelEnd", "next.png")]
	public void OnlyTheFirstOfLevelEndOrGameOverCounts(string first, string then, string absent)
	{
		Start("Level1");
		Cam.SendMessage(first, Ship.position);
		Cam.SendMessage(then, Ship.position);
		Wait(0.3f);
		// Of LevelEnd and GameOver, only the first message sent takes effect, so the button of the
		// second never shows.
		Assert.DoesNotContain(absent, Screen());
	}
}
