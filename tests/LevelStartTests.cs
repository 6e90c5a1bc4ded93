/*
 * Drives the Level1 scene through the Game harness and checks how it starts: the genuine-copy
 * gate, the HUD and music, timed wave flights, when the boss appears, the retry for a short song,
 * and scale bonuses. Level gives each case a silent clip whose length the test picks, so every
 * timing assertion depends only on that length.
 */
using UnityEngine;
using Xunit;

public class LevelStartTests : Game
{
	static GameObject Cam() { return GameObject.Find("Main Camera"); }

	/// <summary>Level1 with a silent song of that length, BossTime set before its first frame.</summary>
	static void Level(float song, int bossTime = 0)
	{
		Application.genuine = true;
		EngineHost.LoadScene("Level1");
		// The clip has song × 1000 samples at 1000 Hz, so it lasts song seconds. Level(90) gives
		// 90000 samples, which is 90 s.
		Cam().GetComponent<Music>().LevelAudioClip = AudioClip.Create("S", (int)(song * 1000), 1, 1000, false, false);
		Cam().GetComponent<Level>().BossTime = bossTime;
		EngineHost.Step();
	}

	static bool Flown(int monster) { return GameObject.Find("Monster" + monster).GetComponent<EnemyMovement>() != null; }

	static int Waves() { return Object.FindObjectsOfType(typeof(Wave)).Length; }

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LevelStartsBehindStoreCheck(bool genuine)
	{
		// The banner is shown first, so the assertion below proves that starting the level hid it.
		TapjoyPluginIOS.ShowDisplayAd();
		Start("Level1", genuine);
		Assert.Equal(!genuine, EngineHost.QuitRequested);
		if (!genuine)
			return;
		Wait(0.3f);
		Assert.False(TapjoyPluginIOS.displayAdShown);
		string s = Screen();
		foreach (string line in new[] { "ui text: Score 0", "ui bar: lifebar.png 1", "ui bar: shieldbar.png 1", "ui button: pause.png", "text MessageWindow: Level 1 / Get ready!" })
			Assert.Contains(line, s);
		Assert.DoesNotContain("P0.png", s);
		Assert.DoesNotContain("Game Over", s);
		Music m = Cam().GetComponent<Music>();
		Assert.True(m.audio.isPlaying);
		Assert.Same(m.LevelAudioClip, m.audio.clip);
	}

	[Fact]
	public void FlightsRoundRobinEveryThreeSecondsUntilStopSpawn()
	{
		Level(90);
		Assert.Equal(3, Waves());
		Wait(2.2f);
		Assert.False(Flown(0));
		Wait(0.2f);
		// The first flight begins between 2.2 s and 2.4 s. Monster8 follows one three-second step
		// later.
		Assert.True(Flown(0));
		Assert.False(Flown(8));
		Wait(3);
		Assert.True(Flown(8));
		Assert.False(Flown(14));
		Cam().SendMessage("StopSpawn");
		Wait(3);
		Assert.False(Flown(14));
	}

	[Theory]
	[InlineData(31, 0, 6)]   // window: song less 30 s
	[InlineData(31, 19, 7)]  // window: song less BossTime + 10
	public void BossComesFiveSecondsAfterTheWindow(float song, int bossTime, float bossAt)
	{
		Level(song, bossTime);
		// Worked from the data: 31 − 30 = 1 s, plus 5, gives 6. With BossTime 19, 31 − (19 + 10) =
		// 2 s, plus 5, gives 7. The boss is checked 0.1 s before and after that time.
		Wait(bossAt - 0.1f);
		Assert.False(GameObject.Find("Boss").renderer.enabled);
		Wait(0.2f);
		Assert.True(GameObject.Find("Boss").renderer.enabled);
	}

	[Fact]
	public void ShortSongRetriesEveryHalfSecond()
	{
		Level(30);
		Wait(1.2f);
		// A 30 s song starts no waves. Once the 90 s clip is swapped in, the next half-second
		// retry creates the three waves.
		Assert.Equal(0, Waves());
		Cam().GetComponent<Music>().LevelAudioClip = AudioClip.Create("Long", 90000, 1, 1000, false, false);
		Wait(0.5f);
		Assert.Equal(3, Waves());
	}

	// (MusicVolumeBonus: in LevelPlayTests, by the movement it doubles)
	[Theory]
	[InlineData("XScaleBonus")]
	[InlineData("ZScaleBonus")]
	public void BonusReachesEveryMonster(string bonus)
	{
		Level(90);
		Cam().SendMessage(bonus, true);
		Object[] all = Object.FindObjectsOfType(typeof(Enemy));
		Assert.Equal(18, all.Length);
		foreach (Enemy e in all) {
			Vector3 s = e.transform.localScale;
			// The first letter of the message picks the axis that must read exactly 1 on all 18
			// enemies.
			Assert.True((bonus[0] == 'X' ? s.x : s.z) == 1f, e.name);
		}
	}
}
