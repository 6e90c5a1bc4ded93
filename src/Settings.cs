using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player progress and choices, kept across scene loads. The first copy stays; a copy in a later
/// scene removes itself. Progress is saved in PlayerPrefs.
/// </summary>
public class Settings : MonoBehaviour {
	
	public static Settings instance;
	
	// chosen ship and weapon (Achievements.SyncSettings)
	public Material ShipMaterial;
	public Material WingMaterial;
	public int ShipIndex;
	public int BulletIndex;
	public int ShipDefaultHealth = 100;
	public int ShipDefaultShield = 100;
	public int DefaultShootingPower;
	public float DefaultShootingSpeed;
	
	public int Score;
	public int starcoins;
	
	// "Level1".."Level15" to 0..14; only the first level is open at start
	[HideInInspector]
	public Dictionary<string, int> LevelNames = new Dictionary<string, int>();
	public bool[] LevelLock = new bool[15];
	
	// Ship j and weapon j open once the total score passes ShipPoints[j]
	public string[] ShipNames = {"Falcon", "Viper", "Nova", "Titan"};
	public int[] ShipPoints = {0, 100000, 300000, 600000};
	public bool[] ShipLocks = new bool[4];
	public int[] WeaponsPoints = {0, 100000, 300000, 600000};
	public bool[] WeaponLocks = new bool[4];
	
	// a picked song for MusicAttack, and the one to play again on retry
	public AudioClip MusicAttackClip;
	public AudioClip MusicAttackClipRetry;
	public bool GalaxianReplace;
	
	public bool IsAndroid;
	public bool IsApple;
	public bool IsIPad;
	public bool IsOSX;
	public bool IsWindows;
	
	void Awake () {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		for (int i = 0; i < LevelLock.Length; i++) {
			LevelNames["Level" + (i + 1)] = i;
		}
		
		IsAndroid = Application.platform == RuntimePlatform.Android;
		IsApple = Application.platform == RuntimePlatform.IPhonePlayer;
		IsIPad = IsApple && SystemInfo.deviceModel.Contains("iPad");
		IsOSX = Application.platform == RuntimePlatform.OSXPlayer;
		IsWindows = Application.platform == RuntimePlatform.WindowsPlayer;
		
		Load();
	}
	
	// Locks are stored as 1 (locked) or 0; what was never saved takes the default: index 0 open.
	void Load () {
		Score = PlayerPrefs.GetInt("Score", 0);
		ShipIndex = PlayerPrefs.GetInt("ShipIndex", 0);
		BulletIndex = PlayerPrefs.GetInt("BulletIndex", 0);
		for (int i = 0; i < LevelLock.Length; i++) LevelLock[i] = PlayerPrefs.GetInt("LevelLock" + i, i > 0 ? 1 : 0) == 1;
		for (int i = 0; i < ShipLocks.Length; i++) ShipLocks[i] = PlayerPrefs.GetInt("ShipLock" + i, i > 0 ? 1 : 0) == 1;
		for (int i = 0; i < WeaponLocks.Length; i++) WeaponLocks[i] = PlayerPrefs.GetInt("WeaponLock" + i, i > 0 ? 1 : 0) == 1;
	}
	
	public void Save () {
		PlayerPrefs.SetInt("Score", Score);
		PlayerPrefs.SetInt("ShipIndex", ShipIndex);
		PlayerPrefs.SetInt("BulletIndex", BulletIndex);
		for (int i = 0; i < LevelLock.Length; i++) PlayerPrefs.SetInt("LevelLock" + i, LevelLock[i] ? 1 : 0);
		for (int i = 0; i < ShipLocks.Length; i++) PlayerPrefs.SetInt("ShipLock" + i, ShipLocks[i] ? 1 : 0);
		for (int i = 0; i < WeaponLocks.Length; i++) PlayerPrefs.SetInt("WeaponLock" + i, WeaponLocks[i] ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	// Sent by MainMenu: the coins are the ad network's currency balance.
	void UpdateStarcoins () {
		starcoins = TapjoyPluginIOS.GetTapPoints();
	}
}
