/*
 * Keeps a boss hidden, still and without collisions until Enable is called, then lerps it upward
 * from its spawn point. After that, each counted trigger hit costs a life and shrinks the boss by
 * ten percent.
 */
using UnityEngine;

public class Boss : MonoBehaviour {
	public int lives;
	private bool bossEnabled = false;
	private Vector3 SpawnPoint;
	private Vector3 UpPoint;
	private float t0;
	private bool MovingUp;
	
	public float TimeMovingUp;
	public ParticleSystem[] particleSystems;
	// Use this for initialization
	void Start () {
		SpawnPoint = new Vector3(-0.5f, -2, 3);
		UpPoint = new Vector3(-0.5f, 3.5f, 4f);
		transform.position = SpawnPoint;
		renderer.enabled = false;
		foreach (ParticleSystem ps in particleSystems)
		{
			ps.Clear();
		}
		foreach (ParticleSystem ps in particleSystems)
		{
			ps.Stop();
		}
		rigidbody.isKinematic = true;
		collider.enabled = false;
	}

    void Update()
    {
		if (!bossEnabled)
			return;
		if (MovingUp)
		{
			transform.position = Vector3.Lerp(SpawnPoint, UpPoint, 
	                                  (Time.fixedTime-t0)/TimeMovingUp);
			// The rise stops once y passes 3.3, short of UpPoint's 3.5.
			if (transform.position.y > 3.3f)
			{
				MovingUp = false;
			}
			return;
		}
    }
	
	public bool Enable()
	{
		bossEnabled = true;
		MovingUp = true;
		t0 = Time.fixedTime;
		renderer.enabled = true;
		foreach (ParticleSystem ps in particleSystems)
		{
			ps.Play();
		}
		rigidbody.isKinematic = false;
		collider.enabled = true;
		return true;
	}

	void OnTriggerEnter(Collider other) {
		if (transform.position.z > 6.5f)
				return;
		// Enemy bullets neither cost a life nor get destroyed.
		var enemyBullet = other.gameObject.GetComponent("EnemyBullet") as EnemyBullet;
		if (enemyBullet)
				return;

		lives--;
		// Only exactly zero destroys the boss. Every counted hit also destroys the other object.
		if (lives == 0)
	    	Destroy (this.gameObject);
		else
		if (lives > 0)
				transform.localScale = transform.localScale * 0.9f;
		Destroy (other.gameObject);
	}
}
