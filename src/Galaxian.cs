/*
 * A Galaxian enemy that stays idle until RealStart, then shuttles between leftPos and rightPos,
 * stepping both 0.2 along z after each sweep and reversing that drift every seventh sweep. Each
 * leg lerps over time measured from lastUpdate, and the arrived, goLeft and goRight flags choose
 * the leg. At z 6 or nearer it fires BulletObj on a timer. A PlayerBullet trigger lowers Health,
 * spawns an explosion and sends GalaxianInjured or GalaxianKilled to its parent.
 */
using UnityEngine;

public class Galaxian : MonoBehaviour
{
	public int Health;
	
	
	public Vector3 StartPos;
	public Vector3 leftPos;
	public Vector3 rightPos;	
	Vector3 tmpPos;
	
	/// <summary>
	/// arrived is false during the short approach to an edge. goLeft or goRight then selects the
	/// full sweep that follows.
	/// </summary>
	bool arrived; // left or right ?
	bool goLeft;
	bool goRight;	
	bool realStart;
	
	float lastUpdate;		
	float t;
	/// <summary>
	/// Seconds for one full sweep; the approach legs take a third of a second whatever its value.
	/// </summary>
	public int TimeMultiplier;
	
	
	public Animation anim;	
	Vector3 tmpRot;
	
	/// <summary>
	/// Sweeps 1–6 lower z by 0.2 each. The 7th flips GoForward and raises it, and the following
	/// sweeps keep raising it until the next flip.
	/// </summary>
	int NumberStep;
	
	bool GoForward = true;
	
	
	
	//shoot destriction
	public GameObject ExplosionObj;
	public GameObject BulletObj;
	
	
	private float ShootingTime;
	
	
	public float TimeoutShooting;
	public float ShootingWarmTime;
	
	
	private bool AlreadyDead = false;
	
	// Use this for initialization
	void Start ()
	{
		lastUpdate = Time.fixedTime;
		

		anim = gameObject.GetComponentInChildren<Animation>();
		anim["idle1"].wrapMode = WrapMode.Loop;
		anim["idle1"].speed = 2;
		
		
		tmpPos = Vector3.zero;
	}
	
	/// <summary>
	/// Until this runs, Update returns at once. The first frame jumps from zero to the lerp from
	/// StartPos, and the first shot waits ShootingWarmTime seconds.
	/// </summary>
	public void RealStart(){
		realStart = true;
		lastUpdate = Time.fixedTime;
		transform.position = Vector3.zero;
		tmpPos = Vector3.zero;;
		ShootingTime = Time.fixedTime + ShootingWarmTime;
	}
	
	// Update is called once per frame
	void Update ()
	{		
		
		if(!realStart || AlreadyDead){return;}
		if(!anim.isPlaying){
			anim.Play("idle1");
		}
		// Fraction of a sweep elapsed: with TimeMultiplier 4 and 2 s since lastUpdate, t = 0.5.
		t = (Time.fixedTime - lastUpdate) / TimeMultiplier;		
		
		
		if(!arrived){
			// Multiplying back gives t = elapsed*3, so an approach finishes in a third of a
			// second.
			t *= TimeMultiplier * 3;
			// An exact x match with leftPos means the enemy settles at leftPos and then sweeps
			// right; any other x approaches rightPos and then sweeps left.
			if(StartPos.x == leftPos.x){				
				tmpPos = Vector3.Lerp(StartPos, leftPos, t);
				
			}else{
				tmpPos = Vector3.Lerp(StartPos, rightPos, t);
				
			}							
			
			if(t >= 1.0f){
				arrived = true;
				if(StartPos.x == leftPos.x){
					goRight = true;						
				}else{
					goLeft = true;						
				}
				
				lastUpdate = Time.fixedTime;						
			}			
		}else if(goLeft){
			tmpPos  = Vector3.Lerp(rightPos, leftPos, t);
			if(t >= 1.0f){
				
				goRight = false;
				goLeft = false;
				arrived = false;
				lastUpdate = Time.fixedTime;
				
				// Lerp clamps at t≥1, so tmpPos is exactly the old leftPos. After the z step
				// below, the next approach leg moves the enemy 0.2 onto the shifted edge.
				StartPos = tmpPos;
				
				NumberStep ++;
				if(NumberStep > 6){
					if(GoForward){
						GoForward = false;
					}else{
						GoForward = true;
					}
					NumberStep = 0;
				}
				if(GoForward){
					rightPos.z -= 0.2f;
					leftPos.z -= 0.2f;
				}else{
					rightPos.z += 0.2f;
					leftPos.z += 0.2f;
				}
				
				anim.CrossFade("jump");
				anim.CrossFade("idle2");
				anim.CrossFade("attack1");
			}
			
			
			
		}else if(goRight){			
			tmpPos  = Vector3.Lerp(leftPos, rightPos, t);			
			if(t >= 1.0f){

				goRight = false;
				goLeft = false;
				arrived = false;
				lastUpdate = Time.fixedTime;
				
				StartPos = tmpPos;
				
				NumberStep ++;
								
				if(NumberStep > 6){
					if(GoForward){
						GoForward = false;
					}else{
						GoForward = true;
					}
					NumberStep = 0;
				}
				if(GoForward){
					rightPos.z -= 0.2f;
					leftPos.z -= 0.2f;
				}else{
					rightPos.z += 0.2f;
					leftPos.z += 0.2f;
				}
				
				anim.CrossFade("jump");
			}
			
		}
		
		transform.position = tmpPos;
		
		
		Shoot ();
	}
	
	void Killed(){
	
		// The guard keeps a second hit during the death animation from reporting the kill twice.
		if(AlreadyDead){return;}
		AlreadyDead = true;
		transform.parent.SendMessage ("GalaxianKilled");
		
		anim.Play("death_1");
		// The object lasts as long as the death clip, so the animation plays out.
		Destroy (gameObject, anim["death_1"].length);
	}
	
	
	public void Shoot(){
		
		if(transform.position.z > 6){
			return;
		}
		
		if(Time.fixedTime > ShootingTime){
			// The bullet starts ahead of the body by its own half-depth in z, and the next shot is
			// due TimeoutShooting seconds later.
			Vector3 tmpPos = new Vector3(transform.position.x,transform.position.y,transform.position.z - BulletObj.renderer.bounds.extents.z);
			GameObject tmpBullet = Instantiate(BulletObj, tmpPos, Quaternion.identity) as GameObject;
			tmpBullet.SendMessage("SetStrenght", 10);					
			ShootingTime = Time.fixedTime + TimeoutShooting;
		}
		
	}
	

	void OnTriggerEnter (Collider other){
		
		//check if ttht we are behind the firth line
		if (transform.position.z > 6.5f || AlreadyDead){
			// A bullet hitting from this range is left alive, since it is destroyed only further
			// down.
			return;
		}
		
		PlayerBullet b = other.gameObject.GetComponent("PlayerBullet") as PlayerBullet;
		
		if(b){
			
			//if used by player kill bullet
			Destroy (other.gameObject);
			
			// Strength is truncated to int, so 2.7 removes 2 health.
			Health -= (int) b.Strength;
			if(Health <= 0){
				Killed ();
				
				if(ExplosionObj){
					// Parented to this object, the explosion goes with it when the death clip
					// ends, if it has not timed out already.
					GameObject explosion = Instantiate(ExplosionObj, transform.position ,Quaternion.identity) as GameObject;			
					explosion.transform.parent = transform;
				}
				
			}else{
				anim.CrossFade("powerdown");
				transform.parent.SendMessage("GalaxianInjured");
				if(ExplosionObj){	
					GameObject explosion = Instantiate(ExplosionObj, transform.position ,Quaternion.identity) as GameObject;			
					explosion.transform.parent = transform;
				
					EnemyExplosionController c = explosion.GetComponent<EnemyExplosionController>();
					if(c != null){
						// On a non-fatal hit the explosion lasts the death clip length plus 0.5 s
						// instead of its own default.
						c.DestroyAfterSeconds = anim["death_1"].length + 0.5f;
					}
					
					
				}
			}
			
		}
		
		
	}
	
	
}
