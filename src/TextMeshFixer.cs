using UnityEngine;

public class TextMeshFixer : MonoBehaviour {

	private MeshRenderer meshRenderer ;
	public Color TextColor;

	// Use this for initialization
	void Start () {
		// get the renderer on the object
		meshRenderer = gameObject.GetComponent<MeshRenderer> ();

		// set the material to be the one in the TextMesh
		meshRenderer.material = GetComponent<TextMesh>().font.material;

		// Alpha is forced opaque so an inspector colour left at zero alpha still shows.
		TextColor.a = 1;
		meshRenderer.material.color = TextColor;

	}
	
	// Update is called once per frame
	void Update () {

	}
}
