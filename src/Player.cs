/*
 * Controls the player ship: it picks one of six firing levels, spawns bullets from the ship or its
 * wing objects, and tracks health and a draining shield. The public upgrade, health and shield
 * methods clamp their values and send bar ratios to the Level component on the main camera, whose
 * StrongerEnemies flag follows the firing level. Update fires while auto-shoot is on and, after
 * LevelCompleted, moves the ship's parent forward for three seconds before deactivating it. Health
 * reaching zero hides the ship and wings and sends GameOver to the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Данные  пули
[System.Serializable]
class ShootDescType
{
	/// <summary>
	/// Wing prefabs for this level; ChangeShoot spawns wings only when both are set, and every
	/// level above 1 reads LeftWing and RightWing when firing.
	/// </summary>
	public GameObject RightWing;
	public GameObject LeftWing;
	/// <summary>
	/// Bullet prefabs, indexed by bulletIdx, so each description needs an entry at the BulletIndex
	/// taken from Settings.
	/// </summary>
	public GameObject[] bullet;
	/// <summary>
	/// Base strength of each bullet, multiplied when fired by 1 + BulletEnergyMultiplyer * 0.1.
	/// </summary>
	public float BulletEnergy;
}

// Корабль игрока
class Player : MonoBehaviour
{
	/// <summary>
	/// ShootType stays inside this range; ChangeShoot ignores any value outside it.
	/// </summary>
	const int MinShootType = 1;
	const int MaxShootType = 6;

	// Список типов пуль
	public ShootDescType ShootDesc1;
	public ShootDescType ShootDesc2;
	public ShootDescType ShootDesc3;
	public ShootDescType ShootDesc4;
	public ShootDescType ShootDesc5;
	public ShootDescType ShootDesc6;
	
	/// <summary>
	/// Description chosen by ChangeShoot; every LaserN method and LaserDeferred read its bullet and
	/// energy at the moment of firing.
	/// </summary>
	private ShootDescType ShootCur;
	
	private Vector3 tmpPos;
	/// <summary>
	/// Set by LevelCompleted; Update moves the parent from start to stop over three seconds counted
	/// from levelEndTime.
	/// </summary>
	private Vector3 levelEndStartPos;
	private Vector3 levelEndStopPos;
	private float levelEndTime;
	private bool levelCompleted;
	
	/// <summary>
	/// Wing instances made by ChangeShoot; when both exist they are sent Leave before the next
	/// level spawns its own pair.
	/// </summary>
	private GameObject LeftWing;
	private GameObject RightWing;
	
	private AudioListener MainListener;
	
	private Settings settings;

	private Level level;
	
	private float TimeLastShoot;
	/// <summary>
	/// Index into the current description's bullet array; it comes from Settings.BulletIndex and
	/// stays 0 when no settings with a ship material are found.
	/// </summary>
	private int bulletIdx;
	
	private bool AutoShoot;
	private int ShootType;
	/// <summary>
	/// Runs from 1 to 6, so bullet energy factors go from 1.1 to 1.6.
	/// </summary>
	private int BulletEnergyMultiplyer;
	public AudioClip HitClip;

	public GameObject HitParticleObj;
	private bool isDead;

	//Shield part
	private bool isShieldActive;
	[HideInInspector]
	public GameObject ShieldObject;
	/// <summary>
	/// Shield objects per ship, chosen by Settings.ShipIndex, or the first one when no ship
	/// settings apply.
	/// </summary>
	public GameObject[] Shields;
	
	void Start()
	{
		MainListener = Camera.main.GetComponent<AudioListener>();
		MainListener.audio.panLevel = 0.0f;

		settings = (Settings)FindObjectOfType(typeof(Settings));

		level = Camera.main.GetComponent("Level") as Level;
		
		// The multiplier starts at 1, so even unupgraded bullets carry 1.1 times their base
		// energy.
		BulletEnergyMultiplyer = 1;
		
		// Level has to be found before this call, because ChangeShoot writes
		// level.StrongerEnemies.
		ChangeShoot (MinShootType);
		
		settings = Settings.instance;
		
		// Material, bullet index and shield come from Settings only when it exists with a ship
		// material set.
		if(settings != null && settings.ShipMaterial != null) {
			renderer.material = settings.ShipMaterial;
			bulletIdx = settings.BulletIndex;
			ShieldObject = Shields[settings.ShipIndex];
		} else {
			ShieldObject = Shields[0];
		}
	}

	/// <summary>
	/// Switches the ship to a firing level: the old wing pair is told to Leave, the "roty"
	/// animation plays, StrongerEnemies turns on for levels 4 to 6, and a new wing pair is spawned
	/// and told to join this ship from each side. An out-of-range level changes nothing.
	/// </summary>
	void ChangeShoot(int to_type)
	{
		if(to_type < MinShootType || to_type > MaxShootType) {
			return;
		}

		if(LeftWing && RightWing) {
			LeftWing.SendMessage("Leave");
			RightWing.SendMessage("Leave");
		}
		
		animation.CrossFade("roty");

		if(to_type > 3) {
			level.StrongerEnemies = true;
		} else {
			level.StrongerEnemies = false;
		}
		
		switch(to_type) {
		case 1:
			ShootCur = ShootDesc1;
			break;
		case 2:
			ShootCur = ShootDesc2;
			break;
		case 3:
			ShootCur = ShootDesc3;
			break;
		case 4:
			ShootCur = ShootDesc4;
			break;
		case 5:
			ShootCur = ShootDesc5;
			break;
		case 6:
			ShootCur = ShootDesc6;
			break;
		}
		
		// Wings are spawned only when the description has both prefabs; Laser1 fires from the ship
		// alone and does not touch them.
		if(ShootCur.LeftWing && ShootCur.RightWing) {
			LeftWing = Instantiate(ShootCur.LeftWing, ShootCur.LeftWing.transform.position, Quaternion.identity) as GameObject;
			LeftWing.SendMessage("JoinFromLeft", gameObject);
			RightWing = Instantiate(ShootCur.RightWing, ShootCur.RightWing.transform.position, Quaternion.identity) as GameObject;
			RightWing.SendMessage("JoinFromRight", gameObject);
		}
		
		ShootType = to_type;
	}
	
	public void ShootUpgrade()
	{
		if(ShootType < MaxShootType) {
			// The pre-increment already stores the new level, and ChangeShoot sets it again; from
			// 3 this goes to 4 and turns StrongerEnemies on.
			ChangeShoot(++ShootType);
		}
	}
	
	public void ShootDowngrade()
	{
		if (ShootType > MinShootType) {
			// Likewise, from 4 this returns to 3 and turns StrongerEnemies off.
			ChangeShoot (--ShootType);
		}
	}
	
	public void BulletEnergyUpgrade()
	{
		if(BulletEnergyMultiplyer < 6) {
			BulletEnergyMultiplyer++;
		}
	}
	
	public void BulletEnergyDowngrade()
	{
		if(BulletEnergyMultiplyer > 1) {
			BulletEnergyMultiplyer--;
		}
	}
	
	public void ShootAutoOn()
	{
		AutoShoot = true;
	}
	
	public void ShootAutoOff()
	{
		AutoShoot = false;
	}
	
	public void Shoot()
	{
		// Volleys are spaced by TimeoutShooting on the fixed-step clock; with 0.02 s and a volley
		// at 1.00 s, the next can come after 1.02 s. The timestamp is taken before the death and
		// wing checks, so a skipped volley still starts a new wait.
		if(Time.fixedTime > TimeLastShoot + TimeoutShooting) {
			TimeLastShoot = Time.fixedTime;
		} else {
			return;
		}
		
		if(isDead) {
			return;
		}
		
		// Levels above 1 need LeftWing to exist, and no volley fires while its local x is below
		// -0.35.
		if(ShootType > 1) {
			if(LeftWing.transform.localPosition.x < -0.35f) {
				return;
			}
		}
		
		switch(ShootType) {
		case 1: 
			Laser1();
			break;
		case 2:
			Laser2();
			break;
		case 3:
			Laser3();
			break;
		case 4:
			Laser4();
			break;
		case 5:
			Laser5();
			break;
		case 6:
			Laser6();
			break;
		}
	}
	
	void Update()
	{
		// The listener pans opposite to the ship's parent x; at x = 2 the pan is -0.3.
		MainListener.audio.pan = transform.parent.transform.position.x * -0.15f;
		
		if(levelCompleted) {
			float LevelTimeElapsed = Time.fixedTime - levelEndTime;
			
			// The fraction is elapsed time over three seconds, so at 1.5 s the parent is halfway
			// to z = 10; past 3 s Lerp holds it at the end point.
			tmpPos = Vector3.Lerp(levelEndStartPos, levelEndStopPos, LevelTimeElapsed/3.0f);
			transform.parent.transform.position = tmpPos;
			
			if(LevelTimeElapsed > 3.0f) {
				// After three seconds the ship is switched off and marked dead, so Shoot does
				// nothing.
				gameObject.SetActiveRecursively(false);
				isDead = true;
			}
			
			// Returning here keeps auto-shoot from firing during the exit run.
			return;
		}

		if(AutoShoot)
			Shoot();
	}
	
	/// <summary>
	/// Starts the exit run: the parent keeps its x and y and heads for z = 10, and the collider is
	/// turned off so no hits land meanwhile.
	/// </summary>
	void LevelCompleted()
	{
		levelCompleted = true;
		levelEndStartPos = transform.parent.transform.position;
		levelEndStopPos = transform.parent.transform.position;
		levelEndStopPos.z = 10.0f;
		levelEndTime = Time.fixedTime;
		collider.enabled = false;
	}
	
	void Laser1()
	{
		// The bullet starts ahead of the ship by half its prefab's depth. Energy example: base 10
		// with multiplier 3 gives 10 * 1.3 = 13.
		Vector3 FirePos = new Vector3(transform.position.x, transform.position.y, transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		GameObject Obj;
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
	}
	
	/// <summary>
	/// Fires one bullet from each wing, taking x and z from the wing and y from the ship.
	/// </summary>
	void Laser2()
	{
		Vector3 FirePos = new Vector3(LeftWing.transform.position.x, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		GameObject Obj;
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(RightWing.transform.position.x, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
	}
	
	void Laser3()
	{
		Vector3 FirePos;
		GameObject Obj;
		
		// from wings
		FirePos = new Vector3(LeftWing.transform.position.x, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		FirePos = new Vector3(RightWing.transform.position.x, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));

		// A second wing pair follows 0.25 s later through LaserDeferred.
		StartCoroutine(LaserDeferred(0.25f));
	}
	
	/// <summary>
	/// Fires two straight bullets from each wing, 0.05 to either side of its x.
	/// </summary>
	void Laser4()
	{
		Vector3 FirePos;
		GameObject Obj;
		
		FirePos = new Vector3(LeftWing.transform.position.x - 0.05f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(LeftWing.transform.position.x + 0.05f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(RightWing.transform.position.x - 0.05f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(RightWing.transform.position.x + 0.05f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
	}
	
	/// <summary>
	/// Uses the same four points as Laser4, but the outermost left bullet gets SetLeft and the
	/// outermost right gets SetRight, which in PlayerBullet move their targets one unit sideways
	/// and one unit shorter.
	/// </summary>
	void Laser5()
	{
		Vector3 FirePos;
		GameObject Obj;
		
		FirePos = new Vector3(LeftWing.transform.position.x - 0.05f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		Obj.SendMessage("SetLeft");
		
		FirePos = new Vector3(LeftWing.transform.position.x + 0.05f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(RightWing.transform.position.x - 0.05f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(RightWing.transform.position.x + 0.05f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		Obj.SendMessage("SetRight");
	}
	
	/// <summary>
	/// Fires six bullets: each wing sends one straight bullet from its inner side, and each outer
	/// point carries two bullets, one told SetLeft or SetRight and one SetFarLeft or SetFarRight,
	/// so they share a start and then split apart.
	/// </summary>
	void Laser6()
	{
		Vector3 FirePos;
		GameObject Obj;
		
		// Far left - outer
		FirePos = new Vector3(LeftWing.transform.position.x - 0.04f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		Obj.SendMessage("SetFarLeft");
		
		// Left - center
		FirePos = new Vector3(LeftWing.transform.position.x - 0.04f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		Obj.SendMessage("SetLeft");
		
		FirePos = new Vector3(LeftWing.transform.position.x + 0.04f, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		FirePos = new Vector3(RightWing.transform.position.x - 0.04f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		
		// Right - center
		FirePos = new Vector3(RightWing.transform.position.x + 0.04f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		Obj.SendMessage("SetRight");

		// Far right - outer
		FirePos = new Vector3(RightWing.transform.position.x + 0.04f, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
		Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
		Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		Obj.SendMessage("SetFarRight");
	}
	
	/// <summary>
	/// Reads the wings, ShootCur and the multiplier when it wakes, so a level or energy change
	/// during the wait shapes this second pair.
	/// </summary>
	IEnumerator LaserDeferred (float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		// The delayed pair fires only if the left drone is still in place (local x above -0.35) by then.
		if(LeftWing.transform.localPosition.x > -0.35f) {
			Vector3 FirePos;
			GameObject Obj;
			
			FirePos = new Vector3(LeftWing.transform.position.x, transform.position.y, LeftWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
			Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
			Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
			
			FirePos = new Vector3(RightWing.transform.position.x, transform.position.y, RightWing.transform.position.z + ShootCur.bullet[bulletIdx].renderer.bounds.extents.z);
			Obj = Instantiate(ShootCur.bullet[bulletIdx], FirePos, ShootCur.bullet[bulletIdx].transform.localRotation) as GameObject;
			Obj.SendMessage("SetEnergy", ShootCur.BulletEnergy * (1.0f + BulletEnergyMultiplyer * 0.1f));
		}
	}
	
	public bool ShieldOn()
	{
		// Turning the shield on moves collisions from the ship's collider to the shield's, and it
		// fails if the shield is empty, already active or the ship is inactive. A drain left waiting
		// from the last time is stopped, so only one runs.
		if(ShieldCurrent > 0.0f && !isShieldActive && gameObject.activeSelf) {
			isShieldActive = true;
			collider.enabled = false;
			ShieldObject.renderer.enabled = true;
			ShieldObject.collider.enabled = true;

			StopCoroutine("ShieldConsumer");
			StartCoroutine("ShieldConsumer");
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Shield charge persists between activations; ShieldOn needs it above 0, and AddShield refills
	/// 10 at a time up to ShieldFull.
	/// </summary>
	private float ShieldFull = 100.0f;
	private float ShieldCurrent = 100.0f;
	private float ShieldDecraseValue = 2.0f;
	/// <summary>
	/// Drains 2 points every 0.2 s, 10 per second, so a full shield of 100 lasts about ten seconds;
	/// at 0.1 or less the shield is switched off and the bar set to 0. After ShieldOff from
	/// elsewhere, the loop exits at its next check without draining more.
	/// </summary>
	IEnumerator ShieldConsumer()
	{
		do {
			ShieldCurrent -= ShieldDecraseValue;
			if(ShieldCurrent <= 0.1f) {
				ShieldOff();
				level.ShieldBarUpdate(0.0f);
				break;
			}
			level.ShieldBarUpdate(ShieldCurrent / ShieldFull);
			yield return new WaitForSeconds(0.2f);
		} while(isShieldActive);
	}
	
	public void ShieldOff()
	{
		// The ship's collider is restored here; the drain loop is not stopped but ends when it
		// sees isShieldActive false.
		collider.enabled = true;
		isShieldActive = false;
		ShieldObject.renderer.enabled = false;
		ShieldObject.collider.enabled = false;
	}

	/// <summary>
	/// Health is an integer from 0 to HealthFull, and the bars receive it as a ratio from 0 to 1.
	/// </summary>
	private int HealthFull = 100;
	private int HealthCurrent = 100;
	public float TimeoutShooting = 0.02f;
	/// <summary>
	/// Only colliders carrying EnemyBullet count; while the shield is on the ship's collider is
	/// disabled, so these hits arrive only without it. Each hit removes the bullet, plays HitClip
	/// panned to the ship's x, flashes the camera, lowers the score and takes the bullet's strength
	/// from health.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(levelCompleted)
			return;
		
		EnemyBullet ebullet = other.gameObject.GetComponent<EnemyBullet>();
		if(ebullet) {
			Destroy(other.gameObject);
			audio.volume = 6.0f;
			audio.clip = HitClip;
			audio.pan = transform.parent.transform.position.x * 0.15f;
			audio.Play();
			Camera.main.transform.SendMessage("ShowHit");
			level.SubScore();
			HealthCurrent -= ebullet.GetStrenght();
			// Health is clamped at 0 so the death check below can test for exactly zero.
			if(HealthCurrent < 0) {
				HealthCurrent = 0;
			}
			// The ratio is health over full: 45 of 100 gives 45 * 100 / 100 / 100 = 0.45.
			level.LifeBarUpdate(HealthCurrent * 100.0f / HealthFull / 100.0f);
			// At zero the ship and its wings are deactivated, isDead blocks further volleys, and
			// the camera gets GameOver with the ship's position.
			if(HealthCurrent == 0 && !levelCompleted) {
				gameObject.SetActive(false);
				isDead = true;
				if(LeftWing && RightWing) {
					LeftWing.SetActive(false);
					RightWing.SetActive(false);
				}
				Camera.main.SendMessage("GameOver", transform.position);
			}
			if(HitParticleObj != null) {
				GameObject obj;
				// The hit effect is parented to the ship so it follows it, and it is removed after
				// three seconds.
				obj = Instantiate(HitParticleObj, transform.position, HitParticleObj.transform.localRotation) as GameObject;
				obj.transform.parent = transform;
				Destroy(obj, 3.0f);
			}
		}
	}

	/// <summary>
	/// Adds 10 health capped at HealthFull; from 95 it goes to 100, not 105.
	/// </summary>
	public void AddHealth()
	{
		HealthCurrent += 10;
		if(HealthCurrent > HealthFull) {
			HealthCurrent = HealthFull;
		}
		level.LifeBarUpdate(HealthCurrent * 100.0f / HealthFull / 100.0f);
		animation.CrossFade("rotx");
	}

	/// <summary>
	/// Same hit handling as an enemy bullet, but with a fixed loss of 5 and no bullet to remove; it
	/// is ignored after the level is completed.
	/// </summary>
	public void SubHealth()
	{
		if(levelCompleted)
			return;
		audio.volume = 6.0f;
		audio.clip = HitClip;
		audio.pan = transform.parent.transform.position.x * 0.15f;
		audio.Play();
		Camera.main.transform.SendMessage("ShowHit");
		level.SubScore();
		HealthCurrent -= 5;
		if(HealthCurrent < 0) {
			HealthCurrent = 0;
		}
		level.LifeBarUpdate(HealthCurrent * 100.0f / HealthFull / 100.0f);
		if(HealthCurrent == 0 && !levelCompleted) {
			gameObject.SetActive(false);
			isDead = true;
			if(LeftWing && RightWing) {
				LeftWing.SetActive(false);
				RightWing.SetActive(false);
			}
			Camera.main.SendMessage("GameOver", transform.position);
		}
		if(HitParticleObj != null) {
			GameObject obj;
			obj = Instantiate(HitParticleObj, transform.position, HitParticleObj.transform.localRotation) as GameObject;
			obj.transform.parent = transform;
			Destroy(obj, 3.0f);
		}
	}
	
	public void AddShield()
	{
		// Shield charge grows by 10 up to ShieldFull; from 95 it reaches 100.
		ShieldCurrent += 10;
		if(ShieldCurrent > ShieldFull) {
			ShieldCurrent = ShieldFull;
		}
		level.ShieldBarUpdate(ShieldCurrent / ShieldFull);
		animation.CrossFade("rotx");
	}
}
