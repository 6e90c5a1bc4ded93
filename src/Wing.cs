using UnityEngine;

/// <summary>
/// Wing drone of the LeftWing/RightWing prefabs: joins the ship as its child, sliding in from its
/// side to its place beside the ship, and slides back out on Leave before it is removed.
/// </summary>
public class Wing : MonoBehaviour {
	
	// Place in the ship's local x (left -Distance, right +Distance). Player holds the wing
	// weapons while the left drone is beyond -0.35, so Distance must stay within 0.35.
	public float Distance = 0.3f;
	public float SlideDistance = 2.0f;
	public float SlideSeconds = 0.5f;
	
	float side;
	Vector3 fromPos;
	Vector3 toPos;
	float startTime;
	bool leaving;
	
	void JoinFromLeft (GameObject ship) {
		Join(ship, -1);
	}
	
	void JoinFromRight (GameObject ship) {
		Join(ship, 1);
	}
	
	void Join (GameObject ship, float fromSide) {
		side = fromSide;
		transform.parent = ship.transform;
		transform.localRotation = Quaternion.identity;
		toPos = new Vector3(side * Distance, 0, 0);
		Slide(toPos + new Vector3(side * SlideDistance, 0, 0), toPos);
		
		// The drone takes the wing material chosen in the menu.
		Settings settings = Settings.instance;
		if (settings != null && settings.WingMaterial != null) {
			renderer.material = settings.WingMaterial;
		}
	}
	
	void Leave () {
		leaving = true;
		Slide(transform.localPosition, transform.localPosition + new Vector3(side * SlideDistance, 0, 0));
	}
	
	void Slide (Vector3 from, Vector3 to) {
		fromPos = from;
		toPos = to;
		startTime = Time.time;
		transform.localPosition = from;
	}
	
	void Update () {
		// Not joined yet (e.g. the prefab itself).
		if (side == 0) {
			return;
		}
		float t = (Time.time - startTime) / SlideSeconds;
		transform.localPosition = Vector3.Lerp(fromPos, toPos, t);
		if (leaving && t >= 1.0f) {
			Destroy(gameObject);
		}
	}
}
