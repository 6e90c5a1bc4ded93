using UnityEngine;

public class ShipRotate : MonoBehaviour {

    private float rotationAmount = 30;
	// Use this for initialization
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {
		// Tumbles 30 degrees per second about two local axes, independent of frame rate.
		transform.Rotate( Vector3.forward , rotationAmount * Time.deltaTime );
		transform.Rotate( Vector3.left , rotationAmount * Time.deltaTime );
	}
}
