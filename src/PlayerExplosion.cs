using UnityEngine;

public class PlayerExplosion : MonoBehaviour {

	public AudioClip  ExplosionClip;
	/// <summary>
	/// The sound stops when the object is destroyed, so a delay shorter than ExplosionClip cuts it
	/// off.
	/// </summary>
	public float  DestroyAfterSeconds = 0.5f; // Hide explosion after 0.5s

	// Use this for initialization
	void  Start ()
    {
		// Position clip closer to camera is louder
		audio .volume = Mathf.Clamp( (11-transform.position.z)*0.1f, 0.2f, 0.8f );

		audio .clip = ExplosionClip;

		// Horizontal position of the clip: left is left, right is right,
		// auto-panning as the camera moves!
		audio .pan = transform.position.x * 0.15f;

		// Depending on horizontal position, raise or lower the pitch of the clip
		// to create a variation between the explosions.
        // Pitch rises by one octave for every 12 units to the right.
        audio .pitch = Mathf.Pow(2f, transform.position.x/12f);

		// Volume, clip and pitch are all set before Play so the sound starts with them. For
		// example, z of 3 gives volume 0.8, z of 11 or more gives 0.2, and x of 12 doubles the
		// pitch.
		audio .Play();

		// Destroy explosion after DestroyAfterSeconds
		Destroy(gameObject, DestroyAfterSeconds);
	}
	
	// Update is called once per frame
	void  Update ()
    {
	}

}
