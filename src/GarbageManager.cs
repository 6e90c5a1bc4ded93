/*
 * Forces a full garbage collection once every 60 rendered frames.
 */
using UnityEngine;
using System;

public class GarbageManager : MonoBehaviour {
	
	int frameFreq = 60;
	
	void Update()
	{
		if ((Time.frameCount % frameFreq) == 0)
		{
			GC.Collect();
		}
	}
}
