/*
 * Per-frame movement steps for one enemy, each with the MovUpdate shape. Most lerp from SpawnPoint
 * to EndPoint and then shift x or y by the caller's freqShift, or replace one axis with a sine of
 * z scaled by SinValue. MovementWayPoints instead chains lerps through WayPoints. All of them
 * advance the shared TimePosition and write transform.position directly, so switching method
 * mid-flight carries on from the same progress.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
	/// <summary>
	/// Every movement method below has this signature, so a caller can hold any of them in one
	/// MovUpdate variable.
	/// </summary>
	public delegate void MovUpdate(float freqShift, float SpeedTimeFreq);
    public Vector3 SpawnPoint;
	public Vector3 EndPoint;
	public Vector3[] WayPoints;
	int wIdx;
		
	float TimePosition;
	Vector3 tmpPos;
	Vector3 tmpStartPos = Vector3.zero;
	Vector3 tmpEndPos = Vector3.zero;
	
	[HideInInspector]
	public float SpeedMPS = 1.0f;
	
	public float SinValue = 2.0f;
 
	
	/// <summary>
	/// TimePosition advances SpeedMPS a second, whatever the frame rate. Lerp clamps it at 1, which
	/// holds the enemy at EndPoint.
	/// </summary>
	public void MovementStreight(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		
		transform.position = tmpPos;
	}
	
	public void MovementAudioXLeft(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		// freqShift is applied after the lerp, so it offsets the path for this frame without
		// accumulating; a freqShift of 0 gives the straight path.
		tmpPos.x -= freqShift;		
		transform.position = tmpPos;
	}
	
	public void MovementAudioXRight(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		tmpPos.x += freqShift;		
		transform.position = tmpPos;
	}	
	
	public void MovementAudioYUp(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		tmpPos.y += freqShift;		
		transform.position = tmpPos;
	}	
	
	public void MovementAudioYDown(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		
		
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		tmpPos.y -= freqShift;		
		transform.position = tmpPos;
	}	
	
	
	
	
	
	public void MovementAudioSinXLeft(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		// Y stays at spawn height plus freqShift instead of following the lerp, and x swings
		// within ±1 of SpawnPoint.x: with SinValue 2 and z=π/4, sin(π/2)=1, so x = SpawnPoint.x+1.
		tmpPos.y = SpawnPoint.y + freqShift;
		tmpPos.x = Mathf.Sin(tmpPos.z * SinValue)	 + SpawnPoint.x;		
		transform.position = tmpPos;
	}	
		
	public void MovementAudioSinXRight(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		tmpPos.y += freqShift;
		// Here x swings within ±1 of zero with no SpawnPoint.x offset, and y adds freqShift to the
		// lerped height.
		tmpPos.x = -Mathf.Sin(tmpPos.z * SinValue);		
		transform.position = tmpPos;
	}	
	
	
	public void MovementAudioSinYLeft(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		tmpPos.x -= freqShift;		
		// Y is replaced by a bob of amplitude 0.3 around 3.4, so it stays between 3.1 and 3.7
		// whatever the spawn height.
		tmpPos.y = Mathf.Sin(tmpPos.z * SinValue) * 0.3f + 3.4f;		
		transform.position = tmpPos;
	}	
		
	public void MovementAudioSinYRight(float freqShift, float SpeedTimeFreq){
 
		TimePosition += SpeedMPS * Time.deltaTime;
		
		tmpPos = Vector3.Lerp(SpawnPoint, EndPoint, TimePosition);
		tmpPos.x += freqShift;		
		tmpPos.y = Mathf.Sin(tmpPos.z * SinValue) * 0.3f + 3.4f;		
		transform.position = tmpPos;
	}	
	
	
	
	public void MovementWayPoints(float freqShift, float SpeedTimeFreq){
		
		
		// Both temp positions start at Vector3.zero, so a zero y marks the first call. WayPoints
		// needs at least one entry, or WayPoints[0] throws.
		if(tmpStartPos.y == 0){
			tmpStartPos = SpawnPoint;
			tmpEndPos = WayPoints[0];			
			// A first waypoint with y=0 counts as absent, and the enemy heads straight for
			// EndPoint.
			if(tmpEndPos.y == 0){tmpEndPos = EndPoint;}			
			TimePosition = 0;
			
		}
		TimePosition += SpeedMPS * Time.deltaTime;
		
		tmpPos = Vector3.Lerp(tmpStartPos, tmpEndPos, TimePosition);
		transform.position = tmpPos;

		// Each leg takes 1/SpeedMPS seconds; with SpeedMPS 0.5 a leg lasts 2 s. Progress past 1 is
		// dropped by the reset to 0, not carried into the next leg.
		if(TimePosition >= 1.0f){
			
			wIdx ++;
			// After the last waypoint both ends become EndPoint, so from the next frame the enemy
			// sits at EndPoint, with wIdx held at the last index.
			if(wIdx >= WayPoints.Length){
				wIdx = WayPoints.Length -1;
				tmpStartPos = EndPoint;
				tmpEndPos = EndPoint;
				
			}else{
				tmpStartPos = tmpEndPos;
				tmpEndPos = WayPoints[wIdx];
			}
			TimePosition = 0;
				
			
			
			
		}
		
		
	}
}
