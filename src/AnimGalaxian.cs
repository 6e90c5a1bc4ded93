using UnityEngine;

/// <summary>
/// Makes the attached animation loop indefinitely.
/// </summary>
public class AnimGalaxian : MonoBehaviour {
	// Use this for initialization
	void Start () {
		animation.wrapMode = WrapMode.Loop;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
