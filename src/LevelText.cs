/*
 * Orbits a text mesh around its original parent planet at 40 degrees per second about world up,
 * drawn in TextColor at full alpha.
 */
using UnityEngine;

public class LevelText : MonoBehaviour 
{
	public Color TextColor; 

	MeshRenderer meshRenderer;
	Transform planet;
	void Awake ()
	{
		planet = transform.parent;
		transform.parent = transform.parent.transform.parent;
	}

	Vector3 tmpPos;
	void Start()
	{
		meshRenderer = GetComponent<MeshRenderer> ();
		TextColor.a = 1;
		meshRenderer.material.color = TextColor;
		tmpPos = transform.position;
		tmpPos.z -= 0.45f;
		transform.position = tmpPos;
	}
	void Update()
	{
		transform.RotateAround(planet.transform.position, Vector3.up, 40 * Time.deltaTime);
	}
}
