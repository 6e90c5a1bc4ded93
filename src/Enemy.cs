using UnityEngine;

/// <summary>
/// Monster of a Wave. It waits where Wave placed it; Fly sends it past the player with the
/// EnemyMovement function of its movement type, shifted by its music band. It fires while Wave
/// lets it, dies from player bullets, and drops out until the next Fly.
/// </summary>
public class Enemy : MonoBehaviour {
	
	// Same members in the same order as Wave's enums: Wave casts them by value.
	public enum movt{STREIGHT = 0, AUDIO_X_LF = 1, AUDIO_X_RT = 2, AUDIO_Y_UP = 3, AUDIO_Y_DW = 4,
						AUDIO_SIN_X_LF = 5, AUDIO_SIN_X_RT = 6, AUDIO_SIN_Y_LF = 7, AUDIO_SIN_Y_RT = 8,
						AUDIO_2_STEPS = 9
	}
	
	public enum freq{BASS = 0, BASS1 = 1, MEDIUM = 2, MEDIUM1 = 3, VOICE = 4, VOICE1 = 5,
						HIGH = 6, HIGH1 = 7, RANDOM = 8
	}
	
	public enum shoot{STREIGHT = 0, DOUBLE = 1, TRIPLE = 2, QUAD = 3, 
						MUSIC1 = 4, MUSIC2 = 5, MUSIC3 = 6
	}
	
	// Set by Wave
	[HideInInspector]
	public movt MovmentType;
	[HideInInspector]
	public freq FrequecyFilter;
	[HideInInspector]
	public shoot ShootType;
	[HideInInspector]
	public float FrequencyMultiplier = 1.0f;
	[HideInInspector]
	public GameObject Bullet;
	[HideInInspector]
	public GameObject ExplosionObject;
	[HideInInspector]
	public float SinValue = 1.0f;
	[HideInInspector]
	public Wave wave;
	[HideInInspector]
	public int wx;
	[HideInInspector]
	public int wy;
	
	public float Health = 10.0f;	// doubled while Level.StrongerEnemies is set
	public float FlightSeconds = 5.0f;
	public float EndZ = -2.0f;	// where the flight ends; the player flies at z 1
	public float LeftZ = 0.0f;	// behind this the enemy has got past the player
	public float TimeoutShooting = 1.5f;
	public int BulletStrenght = 10;
	
	Vector3 SpawnPoint;
	Vector3 StartScale;
	EnemyMovement movement;
	EnemyMovement.MovUpdate move;
	Level level;
	int band;
	float life;
	bool flying;
	bool shooting;
	float nextShot;
	float bandPeak;
	bool volumeBonus;
	
	void Awake () {
		StartScale = transform.localScale;
	}
	
	// Called from Wave once it has placed the enemy.
	public void Restart () {
		SpawnPoint = transform.position;
		flying = false;
		shooting = false;
	}
	
	public void Fly (bool action) {
		flying = action;
		if (!action) {
			return;
		}
		level = Camera.main.GetComponent("Level") as Level;
		shooting = false;
		band = (FrequecyFilter == freq.RANDOM) ? Random.Range(0, 8) : (int)FrequecyFilter;
		life = level.StrongerEnemies ? Health * 2 : Health;
		transform.position = SpawnPoint;
		ShowRenderers(true);
		
		// A fresh EnemyMovement for every flight, since it keeps its progress to itself.
		if (movement) {
			Destroy(movement);
		}
		movement = gameObject.AddComponent<EnemyMovement>();
		movement.SpawnPoint = SpawnPoint;
		movement.EndPoint = new Vector3(SpawnPoint.x, SpawnPoint.y, EndZ);
		// AUDIO_2_STEPS: halfway, moved aside by the music, then on to EndPoint.
		movement.WayPoints = new Vector3[] {Vector3.Lerp(SpawnPoint, movement.EndPoint, 0.5f) + new Vector3(Shift(), 0, 0), movement.EndPoint};
		movement.SinValue = SinValue;
		// EnemyMovement steps SpeedMPS a second, so this lasts FlightSeconds (each of the two legs
		// of AUDIO_2_STEPS half of it).
		movement.SpeedMPS = 1.0f / FlightSeconds;
		if (MovmentType == movt.AUDIO_2_STEPS) {
			movement.SpeedMPS *= 2.0f;
		}
		
		// In the order of movt.
		EnemyMovement.MovUpdate[] moves = {movement.MovementStreight,
			movement.MovementAudioXLeft, movement.MovementAudioXRight,
			movement.MovementAudioYUp, movement.MovementAudioYDown,
			movement.MovementAudioSinXLeft, movement.MovementAudioSinXRight,
			movement.MovementAudioSinYLeft, movement.MovementAudioSinYRight,
			movement.MovementWayPoints};
		move = moves[(int)MovmentType];
	}
	
	public void SetShoot (bool on) {
		shooting = on;
		nextShot = Time.time + TimeoutShooting;
	}
	
	void SetVolumeBonus (bool on) {
		volumeBonus = on;
	}
	
	void SetXScaleBonus (bool on) {
		Vector3 scale = transform.localScale;
		scale.x = on ? StartScale.x * 2.0f : StartScale.x;
		transform.localScale = scale;
	}
	
	void SetZScaleBonus (bool on) {
		Vector3 scale = transform.localScale;
		scale.z = on ? StartScale.z * 2.0f : StartScale.z;
		transform.localScale = scale;
	}
	
	float BandValue () {
		Music music = Music.instance;
		if (!music || music.FreqVal == null) {
			return 0;
		}
		return music.FreqVal[band];
	}
	
	// The music shift of the movement; the volume bonus doubles it.
	float Shift () {
		float shift = BandValue() * FrequencyMultiplier;
		return volumeBonus ? shift * 2.0f : shift;
	}
	
	void Update () {
		// A paused frame neither moves nor fires.
		if (!flying || Time.deltaTime == 0 || level.EnemyFreeze) {
			return;
		}
		move(Shift(), Time.time);
		
		if (transform.position.z < LeftZ) {
			DropOut();
			wave.EnemyLeft();
			return;
		}
		if (shooting) {
			Shoot();
		}
	}
	
	/// <summary>
	/// STREIGHT to QUAD fire 1 to 4 bullets every TimeoutShooting; MUSIC1 to MUSIC3 fire 1 to 3
	/// on the peaks of the band, no sooner than that either.
	/// </summary>
	void Shoot () {
		int count = (int)ShootType + 1;
		if (ShootType >= shoot.MUSIC1) {
			count = (int)ShootType - (int)shoot.MUSIC1 + 1;
			float val = BandValue();
			bool peak = val > 0 && val >= bandPeak;
			bandPeak = Mathf.Max(val, bandPeak * 0.98f);
			if (!peak) {
				return;
			}
		}
		if (!Bullet || Time.time < nextShot) {
			return;
		}
		nextShot = Time.time + TimeoutShooting;
		
		for (int i = 0; i < count; i++) {
			// Side by side 0.3 apart, half the bullet's depth in front of the enemy.
			Vector3 pos = new Vector3(transform.position.x + (i - (count - 1) * 0.5f) * 0.3f, transform.position.y, transform.position.z - Bullet.renderer.bounds.extents.z);
			GameObject obj = Instantiate(Bullet, pos, Quaternion.identity) as GameObject;
			obj.SendMessage("SetStrenght", BulletStrenght);
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (!flying) {
			return;
		}
		
		Player player = other.gameObject.GetComponent("Player") as Player;
		if (player) {
			player.SubHealth();
			return;
		}
		
		PlayerBullet b = other.gameObject.GetComponent("PlayerBullet") as PlayerBullet;
		if (!b) {
			return;
		}
		Destroy(other.gameObject);
		life -= b.Strength;
		if (life > 0) {
			return;
		}
		
		// The points Level.AddKilling gives for this kill.
		int points = 10 * level.ScoreMultiplier * (level.KilledWave == 0 ? 1 : level.KilledWave);
		if (ExplosionObject) {
			GameObject obj = Instantiate(ExplosionObject, transform.position, Quaternion.identity) as GameObject;
			obj.SendMessage("SetPoints", points);
		}
		level.AddKilling();
		Vector3 pos = transform.position;
		DropOut();
		wave.AddDeadToCounter(wx, wy, pos);
	}
	
	// Hidden at its spawn point until the next Fly.
	void DropOut () {
		flying = false;
		shooting = false;
		transform.position = SpawnPoint;
		ShowRenderers(false);
	}
	
	void ShowRenderers (bool show) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = show;
		}
	}
}
