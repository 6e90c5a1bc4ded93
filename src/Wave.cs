/*
 * Builds one formation of pre-made enemy objects into an EnemiesLines × EnemiesPerLine grid,
 * copying the wave's movement, audio filter, shooting and effect settings into each Enemy along
 * with its row and column. LINES gives each enemy WaveMovement; PULSE splits each row into left-
 * and right-moving halves, and an odd centre keeps WaveMovement. EnemyRefCount starts at the grid
 * size, and AddDeadToCounter or EnemyLeft each take one off. Fly acts only while the count is
 * full, and at zero the count refills, with a kill also reporting to Level and dropping the bonus.
 */
using UnityEngine;

public class Wave : MonoBehaviour {
	
	public enum WaveTypes{LINES = 1, PULSE = 2}
	
	/// <summary>
	/// These numbers are cast straight to Enemy.freq at spawn, so they must line up with that
	/// enum's values.
	/// </summary>
	public enum freq{BASS = 0, BASS1 = 1, MEDIUM = 2, MEDIUM1 = 3, VOICE = 4, VOICE1 = 5,
						HIGH = 6, HIGH1 = 7, RANDOM = 8
	}
	
	public enum movt{STREIGHT = 0, AUDIO_X_LF = 1, AUDIO_X_RT = 2, AUDIO_Y_UP = 3, AUDIO_Y_DW = 4,
						AUDIO_SIN_X_LF = 5, AUDIO_SIN_X_RT = 6, AUDIO_SIN_Y_LF = 7, AUDIO_SIN_Y_RT = 8,
						AUDIO_2_STEPS = 9
	}
	
	public bool SpawnBonus;
	public GameObject BonusObject;
	
	
	[HideInInspector]
	public enum  shoot{STREIGHT = 0, DOUBLE = 1, TRIPLE = 2, QUAD = 3, 
						MUSIC1 = 4, MUSIC2 = 5, MUSIC3 = 6
	}
	public WaveTypes WaveType;
		
	public int EnemiesPerLine;
	public int EnemiesLines;
	public GameObject Monster;
	
	
	
		
	/// <summary>
	/// Grid origin: x is re-randomised in Start, columns step right from it and rows step 2.5
	/// further in z.
	/// </summary>
	public Vector3 EnemyHorizon;
	
		
	Player player;
	Level level;
	
	float BoundsX;
	float SizeY;
	
	
	
	//Monster Setting
	public movt WaveMovement;
	
	[HideInInspector]
	public freq FrequecyFilter;
	
	[HideInInspector]
	public float FrequencyMultiplier = 1.0f;
	
	[HideInInspector]
	public GameObject Bullet;
	
	[HideInInspector]
	public GameObject ExplosionObject;
	
	
	[HideInInspector]
	public shoot ShootType;
		
	[HideInInspector]
	public float SinValue = 1.0f;
	
	
	public int EnemyRefCount = 0;
	
	
	/// <summary>
	/// Indexed [row][column], with row 0 at the lowest z. A cell stays null when its object has no
	/// Enemy component.
	/// </summary>
	Enemy[][] EnemyHolder;
	
	
	/// <summary>
	/// Objects are used in order, one per cell, so this array needs at least
	/// EnemiesLines*EnemiesPerLine entries.
	/// </summary>
	public GameObject[] MonsterObjects;
	
	void Start(){
		
		
		EnemyRefCount = EnemiesLines * EnemiesPerLine;
		EnemyHolder = new Enemy[EnemiesLines][];
		
		// Zeroing makes GetBoundsX and GetSizeY measure the Monster prefab again.
		BoundsX = 0.0f;
		SizeY = 0.0f;
		
		// This narrows the random start so the row fits: with 4 per line and extents 0.5 the upper
		// limit is 3.9-4*0.5*2.3 = -0.7, so x lies between -1.9 and -0.7. The clamp then bounds x
		// to ±3.9.
		EnemyHorizon.x = Random.Range(-1.9f, 3.9f - EnemiesPerLine * GetBoundsX() * 2.3f);
		EnemyHorizon.x = Mathf.Clamp(EnemyHorizon.x, -3.9f , 3.9f);
		
		if(WaveType == WaveTypes.LINES){			
			SpawnLines();
		}else{
			SpawnPulseLines();		
		}
 
		
		
		// Any assigned BonusObject turns the bonus on, whatever the inspector flag says.
		if(BonusObject){
			SpawnBonus = true;
		}
		
	
		player = GameObject.Find ("Player1").GetComponent("Player") as Player;
		level = Camera.main.GetComponent("Level") as Level;

	}
	public void Create(){
 
	}
 
	// Called from Level
	public void Fly(bool action){
		// Only a full formation flies; once any enemy has died or left, calls do nothing until the
		// count refills.
		if(EnemyRefCount != (EnemiesLines * EnemiesPerLine)){ return;}
					
		
		for(int i=0; i<EnemiesLines; i++){
			for(int j=0; j<EnemiesPerLine; j++){
				
				if(EnemyHolder[i][j] != null){
					
					EnemyHolder[i][j].Fly(action);
					
					// Only row 0 starts armed; deeper rows are armed one column at a time as the
					// enemy in front dies.
					if(i == 0){						
						EnemyHolder[i][j].SetShoot(true);							
					}
				}
				
			}
		}

		
	}

	
	public void AddDeadToCounter(int wx, int wy, Vector3 eposition){
		
		
		
		// Arms the enemy directly behind in the same column; the last row has none. This assumes
		// that cell holds an Enemy.
		if(wx + 1 < EnemiesLines){			
			EnemyHolder[wx + 1][wy].SetShoot(true);
		}		
		
		EnemyRefCount --;
		// On the final kill the full grid size goes to Level, the bonus appears at eposition, and
		// the refilled count lets Fly act again.
		if(EnemyRefCount == 0){
			
			level.AddKilledWave(EnemiesLines * EnemiesPerLine);
			
			if(SpawnBonus){				
				Instantiate(BonusObject, eposition, Quaternion.identity);   
			}
						
			if(gameObject != null)EnemyRefCount = EnemiesLines * EnemiesPerLine;
			
		}

	}
	/// <summary>
	/// An enemy leaving counts down without a Level report or bonus, and the count still refills at
	/// zero.
	/// </summary>
	public void EnemyLeft(){
		EnemyRefCount --;
		
		if(EnemyRefCount == 0){
			if(gameObject != null)EnemyRefCount = EnemiesLines * EnemiesPerLine;
			
		}
	}
	
	/// <summary>
	/// Half-width of Monster, measured once and cached. It tries the world bounds of its own or
	/// first child renderer, then the SkinnedMeshRenderer's local extents, then falls back to 1. A
	/// measured 0 is not cached, so it is measured again on the next call.
	/// </summary>
	float GetBoundsX(){
		
		if(BoundsX == 0.0f){
			Renderer r;
			if(Monster.renderer){
				r = Monster.renderer;
				
			}else{
				r = Monster.GetComponentInChildren<Renderer>();				
			}
			if(r){
				
				if(r.bounds.extents.x != 0.0f){
					BoundsX =  r.bounds.extents.x;				
					return BoundsX;
				}
				
				
			}
			
			
			SkinnedMeshRenderer smr = Monster.GetComponent<SkinnedMeshRenderer>();
			if(smr != null){
				BoundsX = smr.localBounds.extents.x;								
			}else{
				BoundsX = 1.0f;
			}
			
		}
		return BoundsX;
	}
	
	/// <summary>
	/// Uses the same lookup order as GetBoundsX but for full height, which lifts each enemy above
	/// EnemyHorizon.y.
	/// </summary>
	float GetSizeY(){
		if(SizeY == 0.0f){
			Renderer r;
			if(Monster.renderer){
				r = Monster.renderer;
				
			}else{
				r = Monster.GetComponentInChildren<Renderer>();				
			}
			if(r){
				
				if(r.bounds.size.y != 0.0f){
					SizeY =  r.bounds.size.y;				
					return SizeY;
				}
				
				
			}
			
			
			SkinnedMeshRenderer smr = Monster.GetComponent<SkinnedMeshRenderer>();
			if(smr != null){
				SizeY = smr.localBounds.size.y;								
			}else{
				SizeY = 1.0f;
			}
			
		}
		return SizeY;
	}

	void SpawnLines(){
		int monsterIdx =0;
		for(int i=0;i<EnemiesLines;i++){
			EnemyHolder[i] = new Enemy[EnemiesPerLine];
			
			for(int j=0; j<EnemiesPerLine;j++){
				
				// Columns sit one half-width apart, so extents 0.5 put column 3 at x+1.5.
				Vector3 tmp = new Vector3(EnemyHorizon.x + GetBoundsX() * j * 1.0f, EnemyHorizon.y + GetSizeY(), EnemyHorizon.z + 2.5f * i);				
			
				
				GameObject m = MonsterObjects[monsterIdx];
				monsterIdx++;
				m.transform.position = tmp;
				
				
				if((EnemyHolder[i][j] = m.GetComponent("Enemy") as Enemy)){					

					// Enum casts go by number, so a value with no name in Enemy.movt passes
					// through as an unnamed number.
					EnemyHolder[i][j].MovmentType = (Enemy.movt)WaveMovement;		
					EnemyHolder[i][j].FrequecyFilter = (Enemy.freq)FrequecyFilter;
					EnemyHolder[i][j].ShootType = (Enemy.shoot)ShootType;
					EnemyHolder[i][j].FrequencyMultiplier = FrequencyMultiplier;
					EnemyHolder[i][j].Bullet = Bullet;
					EnemyHolder[i][j].ExplosionObject = ExplosionObject;
					
					EnemyHolder[i][j].SinValue = SinValue;
					
					EnemyHolder[i][j].wave = this;
					EnemyHolder[i][j].wx = i;
					EnemyHolder[i][j].wy = j;
										
					EnemyHolder[i][j].Restart();
				}
			}
		}
	
	}
	void SpawnPulseLines(){
		// With 5 per line the odd layout is used, with 4 the even one.
		if(EnemiesPerLine % 2 == 1){
			SpawnPulseLinesOdd();
		}else{ 
			SpawnPulseLinesEven();
		}
		
	}
	
	void SpawnPulseLinesOdd(){
		// With 5 per line, half=2: columns 0-1 go left, 3-4 go right, and column 2 keeps
		// WaveMovement. The middle one is filled last, so it takes the last object of each row.
		int half = EnemiesPerLine / 2;
		int monsterIdx = 0;
		for(int i=0;i<EnemiesLines;i++){
			EnemyHolder[i] = new Enemy[EnemiesPerLine];
			
			for(int j=0; j<half;j++){
				
				Vector3 tmp = new Vector3(EnemyHorizon.x + GetBoundsX() * j * 1.0f, EnemyHorizon.y + GetSizeY(), EnemyHorizon.z + 2.5f * i);							
				GameObject m = MonsterObjects[monsterIdx];
				monsterIdx++;
				m.transform.position = tmp;
				
				if((EnemyHolder[i][j] = m.GetComponent("Enemy") as Enemy)){					
				

					EnemyHolder[i][j].MovmentType = Enemy.movt.AUDIO_X_LF;		
					EnemyHolder[i][j].FrequecyFilter = (Enemy.freq)FrequecyFilter;
					EnemyHolder[i][j].ShootType = (Enemy.shoot)ShootType;
					EnemyHolder[i][j].FrequencyMultiplier = FrequencyMultiplier;
					EnemyHolder[i][j].Bullet = Bullet;
					EnemyHolder[i][j].ExplosionObject = ExplosionObject;
					
					EnemyHolder[i][j].SinValue = SinValue;
					
					EnemyHolder[i][j].wave = this;
					EnemyHolder[i][j].wx = i;
					EnemyHolder[i][j].wy = j;
					
										
					EnemyHolder[i][j].Restart();
				}
			}
			
			// This starts at half+1 to leave column half for the centre enemy placed after the loop.
			for(int j0 = half+1; j0<EnemiesPerLine;j0++){
				
				Vector3 tmp = new Vector3(EnemyHorizon.x + GetBoundsX() * j0 * 1.0f, EnemyHorizon.y + GetSizeY(), EnemyHorizon.z + 2.5f * i);				
			
				
				GameObject m = MonsterObjects[monsterIdx];
				monsterIdx++;
				m.transform.position = tmp;
				if((EnemyHolder[i][j0] = m.GetComponent("Enemy") as Enemy)){					
				

					EnemyHolder[i][j0].MovmentType = Enemy.movt.AUDIO_X_RT;			
					EnemyHolder[i][j0].FrequecyFilter = (Enemy.freq)FrequecyFilter;
					EnemyHolder[i][j0].ShootType = (Enemy.shoot)ShootType;
					EnemyHolder[i][j0].FrequencyMultiplier = FrequencyMultiplier;
					EnemyHolder[i][j0].Bullet = Bullet;
					EnemyHolder[i][j0].ExplosionObject = ExplosionObject;
					EnemyHolder[i][j0].SinValue = SinValue;
					
					EnemyHolder[i][j0].wave = this;
					EnemyHolder[i][j0].wx = i;
					EnemyHolder[i][j0].wy = j0;	
					
					EnemyHolder[i][j0].Restart();
				}
			}
			Vector3 tmpo = new Vector3(EnemyHorizon.x + GetBoundsX() * half * 1.0f, EnemyHorizon.y + GetSizeY(), EnemyHorizon.z + 2.5f * i);				
			
			
			GameObject mo = MonsterObjects[monsterIdx];
			monsterIdx++;
			mo.transform.position = tmpo;
			if((EnemyHolder[i][half] = mo.GetComponent("Enemy") as Enemy)){					
			

				EnemyHolder[i][half].MovmentType = (Enemy.movt)WaveMovement;		
				EnemyHolder[i][half].FrequecyFilter = (Enemy.freq)FrequecyFilter;
				EnemyHolder[i][half].ShootType = (Enemy.shoot)ShootType;
				EnemyHolder[i][half].FrequencyMultiplier = FrequencyMultiplier;
				EnemyHolder[i][half].Bullet = Bullet;
				EnemyHolder[i][half].ExplosionObject = ExplosionObject;
				EnemyHolder[i][half].SinValue = SinValue;
					
				EnemyHolder[i][half].wave = this;
				EnemyHolder[i][half].wx = i;
				EnemyHolder[i][half].wy = half;	
					
				EnemyHolder[i][half].Restart();
			}
			
		}
	
	}
	
	
		
	void SpawnPulseLinesEven(){
		// With 4 per line, half=2: columns 0-1 go left and 2-3 go right, with no centre enemy.
		int half = EnemiesPerLine / 2;
		int monsterIdx = 0;
		for(int i=0;i<EnemiesLines;i++){
			EnemyHolder[i] = new Enemy[EnemiesPerLine];
			
			for(int j=0; j<half;j++){
				
				Vector3 tmp = new Vector3(EnemyHorizon.x + GetBoundsX() * j * 1.0f, EnemyHorizon.y + GetSizeY(), EnemyHorizon.z + 2.5f * i);				
			
				
				GameObject m = MonsterObjects[monsterIdx];
				monsterIdx++;
				m.transform.position = tmp;
				
				
				if((EnemyHolder[i][j] = m.GetComponent("Enemy") as Enemy)){					
				

					EnemyHolder[i][j].MovmentType = Enemy.movt.AUDIO_X_LF;			
					EnemyHolder[i][j].FrequecyFilter = (Enemy.freq)FrequecyFilter;
					EnemyHolder[i][j].ShootType = (Enemy.shoot)ShootType;
					EnemyHolder[i][j].FrequencyMultiplier = FrequencyMultiplier;
					EnemyHolder[i][j].Bullet = Bullet;
					EnemyHolder[i][j].ExplosionObject = ExplosionObject;
					
					EnemyHolder[i][j].SinValue = SinValue;
					
					EnemyHolder[i][j].wave = this;
					EnemyHolder[i][j].wx = i;
					EnemyHolder[i][j].wy = j;	
					
					EnemyHolder[i][j].Restart();
				}
			}
			
			// Starting at half leaves no gap, since the even layout has no centre column.
			for(int j0 = half; j0<EnemiesPerLine;j0++){
				
				Vector3 tmp = new Vector3(EnemyHorizon.x + GetBoundsX() * j0 * 1.0f, EnemyHorizon.y + GetSizeY(), EnemyHorizon.z + 2.5f * i);				
			
				
				GameObject m = MonsterObjects[monsterIdx];
				monsterIdx++;
				m.transform.position = tmp;
				
				
				if((EnemyHolder[i][j0] = m.GetComponent("Enemy") as Enemy)){					
				

					EnemyHolder[i][j0].MovmentType = Enemy.movt.AUDIO_X_RT;			
					EnemyHolder[i][j0].FrequecyFilter = (Enemy.freq)FrequecyFilter;
					EnemyHolder[i][j0].ShootType = (Enemy.shoot)ShootType;
					EnemyHolder[i][j0].FrequencyMultiplier = FrequencyMultiplier;
					EnemyHolder[i][j0].Bullet = Bullet;
					EnemyHolder[i][j0].ExplosionObject = ExplosionObject;
					EnemyHolder[i][j0].SinValue = SinValue;
					
					EnemyHolder[i][j0].wave = this;
					EnemyHolder[i][j0].wx = i;
					EnemyHolder[i][j0].wy = j0;
					
					EnemyHolder[i][j0].Restart();
				}
			}
		}
	
	}
	
	
}
