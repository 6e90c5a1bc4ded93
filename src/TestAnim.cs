/*
 * Crossfades this object's Animation to "loop_x" two seconds after Start and to "loop_z" seven
 * seconds after, through two independent coroutines.
 */
using UnityEngine;
using System.Collections;

public class TestAnim : MonoBehaviour 
{
	public Animation anim;
	
	void Start ()
	{
		anim = GetComponent<Animation> ();
		StartCoroutine(Anim1());
		StartCoroutine(Anim2());
	}
	
	IEnumerator Anim1()
	{
		yield return new WaitForSeconds(2.0f);
		anim.CrossFade("loop_x");
	}
	
	IEnumerator Anim2()
	{
		yield return new WaitForSeconds(7.0f);
		anim.CrossFade("loop_z");
	}

	void Update () 
	{
	}
}
