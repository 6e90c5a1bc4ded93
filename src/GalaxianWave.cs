/*
 * Holds four rows of pre-placed Galaxian objects and activates them after a delay, counting kills
 * until the wave is cleared. Start totals the row sizes, takes the delay from the level's boss
 * time or Settings, and runs a coroutine that stops the ordinary spawner 6 s before activation.
 * GalaxianKilled and GalaxianInjured messages update the Level, and the last kill ends it.
 */
using UnityEngine;
using System.Collections;

public class GalaxianWave : MonoBehaviour
{
	public float  SpawnSecond;
	public GameObject[] Line1;
	public GameObject[] Line2;
	public GameObject[] Line3;
	public GameObject[] Line4;
	
	public Level levelc;
	
	Player playerc;
	
	int GalaxianN;
	WavePreload wavePreload;
	Settings settings;

	// Use this for initialization
	void Awake ()
	{	
		playerc = GameObject.Find ("Player1").GetComponent<Player>();
		
		settings = Settings.instance;
		if(settings && settings.GalaxianReplace && settings.MusicAttackClip){
			// The wave is timed to start 20 s before the attack music ends, and the flag is
			// cleared so only this wave takes the replacement.
			SpawnSecond = settings.MusicAttackClip.length - 20;
			settings.GalaxianReplace = false;
		}
		
		
		
	}
	
	void Start(){
		
		GalaxianN = 0;
		if(Line1 != null){GalaxianN += Line1.Length;}
		if(Line2 != null){GalaxianN += Line2.Length;}
		if(Line3 != null){GalaxianN += Line3.Length;}
		if(Line4 != null){GalaxianN += Line4.Length;}
		
		wavePreload = Camera.main.GetComponent<WavePreload>();
		
		if(levelc){
			if(levelc.BossTime != 0){
				
				Music m = Music.instance;
				if(m){
					
					// This overrides the Awake value: with a 180 s track and BossTime 30, the wave
					// is due at 150 s.
					SpawnSecond = m.LevelAudioClip.length - levelc.BossTime;
				}
				
				
				
			}
		}
		// A zero delay schedules nothing here, so WaveStart must be called some other way.
		if(SpawnSecond != 0){
			StartCoroutine (SpawnGalaxianWave(SpawnSecond));	
		}
		
	}
	
	IEnumerator SpawnGalaxianWave(float secs){
		// With secs 150 the spawner stops at 144 s and the rows activate at 150 s.
		yield return new WaitForSeconds(secs - 6);
		wavePreload.StopSpawn();		
		yield return new WaitForSeconds(6);
		WaveStart();
		
		
	}
	
	public void WaveStart(){
		
		foreach(GameObject go in Line1){	
			go.SetActiveRecursively(true);
			go.SendMessage ("RealStart");
		}
		foreach(GameObject go in Line2){	
			go.SetActiveRecursively(true);
			go.SendMessage ("RealStart");
		}
		foreach(GameObject go in Line3){			
			go.SetActiveRecursively(true);
			go.SendMessage ("RealStart");
		}
		foreach(GameObject go in Line4){			
			go.SetActiveRecursively(true);
			go.SendMessage ("RealStart");
		}
		
		
	}
	
	void GalaxianKilled(){
		
		levelc.AddGalaxianDead();
		// The guard keeps extra kill messages from taking the count below zero, and the level ends
		// on the kill that reaches zero.
		if(GalaxianN > 0){GalaxianN--;}
		if(GalaxianN <= 0 && playerc != null){
			levelc.LevelEnd(playerc.transform.position);
		}
	}
	
	void GalaxianInjured(){
		
		levelc.AddGalaxianInjured();
	}
	
}
