using UnityEngine;

public class SplashRotate : MonoBehaviour {

    private float rotationAmount = 38;
	// Update is called once per frame
	void Update () {
		// Spins 38 degrees per second about the local -z axis.
		transform.Rotate( Vector3.back , rotationAmount * Time.deltaTime );
	}
}
