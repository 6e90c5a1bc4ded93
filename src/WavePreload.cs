/*
 * Builds one Wave object per inspector wave description and schedules the waves to fly in time
 * with the level's music. Start works out how long waves may run from the Music clip length. It
 * then creates and configures a Wave component for each description under the WaveTree object.
 * Next it starts one coroutine per spawn slot, cycling through the descriptions, plus one for the
 * boss. StopSpawn cancels slots that have not yet flown, and the bonus methods forward toggles to
 * every monster of every wave.
 */
using System.Collections;
using UnityEngine;

public class WavePreload : MonoBehaviour {

	public enum WaveTypes
	{
		LINES = 1,
		PULSE,
	};

	[System.Serializable]
	public class WaveDescriptionX {
		public WaveTypes Type;
		public movt Movement;
		public int EnemiesPerLine;
		public int EnemiesLine;
		public GameObject Monster;
		public GameObject Bonus;
		public freq FrequecyFilter;
		[HideInInspector]
		public float FrequencyMultiplier = 4.0f;
		public float SinValue;


		public GameObject Bullet;
		public shoot ShootType;

		public GameObject ExplosionObject;

		public GameObject[] Monsters;

		// used at run-time
		internal float SpawnTimeSeconds;
		/// <summary>
		/// Filled in by Start: spawn offset, the created object and its Wave component.
		/// </summary>
		internal Vector3 SpawnSpaceOffset;
		internal GameObject WaveInstance;
		internal Wave WaveScript;
	};

	public enum freq {
		BASS , BASS1 , MEDIUM , MEDIUM1 , VOICE , VOICE1 , HIGH , HIGH1, RANDOM
	};

	public enum movt
	{
		STREIGHT,
			AUDIO_X_LF,
			AUDIO_X_RT,
			AUDIO_Y_UP,
			AUDIO_Y_DW,
			AUDIO_SIN_X_LF,
			AUDIO_SIN_X_RT,
			AUDIO_SIN_Y_LF,
			AUDIO_SIN_Y_RT,
			AUDIO_2_STEPS
	};

	public enum shoot
	{
		STREIGHT,
		DOUBLE,
		TRIPLE,
		QUAD,
		// music shoots
		MUSIC1,
		MUSIC2,
		MUSIC3
	};

	private Vector3 EnemyHorizon;

	public bool OnlySpawn;

	private float LevelTimeToLive;

	public Boss boss;

	public WaveDescriptionX[] Waves;

	private bool MoreWaves = true;

	private int WaveIdx;

	Music music;

	public Level levelc;

	public void Awake()
	{
		// Set in Awake so it is ready before Start hands it to every Wave.
		EnemyHorizon = new Vector3(0, 3.2F, 8f);

	}

	/// <summary>
	/// Retries Start after half a second when the music leaves no time for waves.
	/// </summary>
	IEnumerator DeferredStart()
	{

		yield return new WaitForSeconds(0.5F);
		Start();
	}

	public void Start() {
		var WaveTree = GameObject.Find("WaveTree");

		// Without a level or boss time, waves stop 30 s before the clip ends; otherwise they leave
		// BossTime plus 10 s, so a 180 s clip with BossTime 40 gives 130 s.
		if (levelc == null || (levelc != null && levelc.BossTime == 0)) {
			music = GetComponent<Music> ();
			LevelTimeToLive = music.LevelAudioClip.length - 30;
		} else {
			music = GetComponent<Music> ();
			LevelTimeToLive = music.LevelAudioClip.length - levelc.BossTime - 10;
		}
							
		if (LevelTimeToLive <= 0) {
			StartCoroutine( DeferredStart() );
			return;
		}

		WaveIdx = 0;
		while (WaveIdx < Waves.Length)
		{
			Waves[WaveIdx].WaveInstance = new GameObject();
			Waves[WaveIdx].WaveInstance.name = "WaveObject";

			Waves[WaveIdx].SpawnTimeSeconds = 2.3F;
			Waves[WaveIdx].SpawnSpaceOffset = new Vector3(0, 0, 2);

  			// The casts below map enums by their underlying integer values, so Wave's enums must
  			// hold the same values in the same order as the ones here.
  			Wave wave = Waves[WaveIdx].WaveInstance.AddComponent( "Wave" ) as Wave;
			wave.EnemiesLines = Waves[WaveIdx].EnemiesLine;
			wave.EnemiesPerLine = Waves[WaveIdx].EnemiesPerLine;
			wave.Monster = Waves[WaveIdx].Monster;
			wave.WaveMovement = (Wave.movt) Waves[WaveIdx].Movement;
			wave.WaveType = (Wave.WaveTypes) Waves[WaveIdx].Type;
			wave.EnemyHorizon = EnemyHorizon;
			wave.BonusObject = Waves[WaveIdx].Bonus;
			wave.FrequecyFilter = (Wave.freq) Waves[WaveIdx].FrequecyFilter;
			wave.FrequencyMultiplier = Waves[WaveIdx].FrequencyMultiplier;
			wave.Bullet = Waves[WaveIdx].Bullet;
			wave.ExplosionObject = Waves[WaveIdx].ExplosionObject;
			wave.SinValue = Waves[WaveIdx].SinValue;
			wave.ShootType = (Wave.shoot) Waves[WaveIdx].ShootType;
			Waves[WaveIdx].WaveScript = wave;
			Waves[WaveIdx].WaveScript.MonsterObjects = Waves[WaveIdx].Monsters;

			// Needs a GameObject named WaveTree in the scene to parent the wave objects.
			Waves[WaveIdx].WaveInstance.transform.parent = WaveTree.transform;

			WaveIdx++;
		}

		// make sure we don't play more waves than the audio is
		int offset=0;
		int idx = 0;
		// Each slot advances the offset by the truncated spawn time plus one: 2.3 becomes 2, plus
		// 1 gives 3, so slots start at 0, 3, 6 and so on while below LevelTimeToLive. For 130 s
		// this yields 44 slots, reusing descriptions in turn through idx modulo Waves.Length.
		while (offset < LevelTimeToLive) {
			StartCoroutine(FlyScheduler(Waves[idx % Waves.Length], offset));
			offset += (int) Waves[idx % Waves.Length].SpawnTimeSeconds; offset++;
			idx++;
		}

		if (boss) {
			// The boss is enabled 5 s after LevelTimeToLive, once the last slot offset has passed.
			StartCoroutine(BossScheduler(LevelTimeToLive + 5));
		}

	}

	public void Update() {

	}

	IEnumerator BossScheduler(float t) {
		yield return new WaitForSeconds(t);
		boss.Enable();
	}

	/// <summary>
	/// Coroutines already started keep running but skip Fly once this is false.
	/// </summary>
	public void StopSpawn() {
		MoreWaves = false;
	}

	IEnumerator FlyScheduler(WaveDescriptionX Wave, int t) {
		// Waits for the slot offset plus the 2.3 s spawn time, so the first wave flies at 2.3 s
		// and the next at 5.3 s; the same Wave is told to fly again when the descriptions cycle.
		yield return new WaitForSeconds(t + Wave.SpawnTimeSeconds);
		if (MoreWaves == true) {
			Wave.WaveScript.Fly ( true );
		}
	}



	/// <summary>
	/// Sends SetVolumeBonus to every monster of every wave; it reuses the WaveIdx field as its
	/// counter and needs the WaveScript references set up by Start.
	/// </summary>
	void MusicVolumeBonus( bool toggle )
	{
		WaveIdx = 0;
		while (WaveIdx < Waves.Length)
		{

			for (var monsterIdx = 0; monsterIdx < Waves[WaveIdx].WaveScript.MonsterObjects.Length; monsterIdx++)
			{
				Waves[WaveIdx].WaveScript.MonsterObjects[monsterIdx].SendMessage("SetVolumeBonus", toggle);
			}
			WaveIdx++;
		}

	}

	/// <summary>
	/// Same broadcast as MusicVolumeBonus, sending SetXScaleBonus.
	/// </summary>
	void XScaleBonus( bool toggle )
	{
		WaveIdx = 0;
		while (WaveIdx < Waves.Length)
		{

			for (var monsterIdx = 0; monsterIdx < Waves[WaveIdx].WaveScript.MonsterObjects.Length; monsterIdx++)
			{
				Waves[WaveIdx].WaveScript.MonsterObjects[monsterIdx].SendMessage("SetXScaleBonus", toggle);
			}
			WaveIdx++;
		}

	}

	/// <summary>
	/// Same broadcast, sending SetZScaleBonus.
	/// </summary>
	void ZScaleBonus( bool toggle )
	{
		WaveIdx = 0;
		while (WaveIdx < Waves.Length)
		{

			for (var monsterIdx = 0; monsterIdx < Waves[WaveIdx].WaveScript.MonsterObjects.Length; monsterIdx++)
			{
				Waves[WaveIdx].WaveScript.MonsterObjects[monsterIdx].SendMessage("SetZScaleBonus", toggle);
			}
			WaveIdx++;
		}

	}
}
