using UnityEngine;

/// <summary>
/// Enemy and galaxian bullet: flies toward the player (-z) and removes itself once past him.
/// The player takes its strength off his health.
/// </summary>
public class EnemyBullet : MonoBehaviour {
	
	public float Speed = 4.0f;	// units per second
	public float RemoveZ = -1.0f;	// the player flies at z 1
	int Strenght = 10;
	
	void SetStrenght (int strenght) {
		Strenght = strenght;
	}
	
	public int GetStrenght () {
		return Strenght;
	}
	
	void Update () {
		Vector3 pos = transform.position;
		pos.z -= Speed * Time.deltaTime;
		transform.position = pos;
		if (pos.z < RemoveZ) {
			Destroy(gameObject);
		}
	}
}
