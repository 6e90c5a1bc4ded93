using UnityEngine;

public class ToremoveText : MonoBehaviour {
	public Color	TextColor ;
	
	private MeshRenderer meshRenderer ;
		
	// Use this for initialization
	void Start () {
		meshRenderer	= GetComponent<MeshRenderer>() ;
        // Draws with the font's own material, then tints it. Alpha is forced to 1 so the text
        // can't be invisible.
        meshRenderer.material	= GetComponent<TextMesh>().font.material ;
		TextColor.a				= 1.0f ;
		meshRenderer.material.color	=	TextColor ;
	}
	// Update is called once per frame
	void Update () {
		
	}
}
