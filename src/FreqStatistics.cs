using UnityEngine;

public class FreqStatistics : MonoBehaviour {

	Music    music ;
	// Use this for initialization
	void Start () {
		// Music must sit on the same GameObject, or this is null.
		music	= gameObject.GetComponent("Music") as Music ;
	}
	// Update is called once per frame
	void Update () {
	}
}
