/*
 * Plays an explosion sound shaped by where it spawned, tints the text mesh opaque and destroys its
 * object after DestroyAfterSeconds. SetPoints only raises a flag, and the next Update shows the
 * score as "+N".
 */
using UnityEngine;

public class EnemyExplosionController : MonoBehaviour
{
		public AudioClip ExplosionClip;
		public Color TextColor;
		public TextMesh textMesh;
	
	
	private MeshRenderer meshRenderer;
	private bool SetText = false;
	private int Points;

	public float DestroyAfterSeconds = 0.5f;
	// Use this for initialization
	void Start ()
	{
		// Nearer z is louder: z=5 gives (11-5)*0.1=0.6, while z=10 gives 0.1, which the clamp
		// lifts to 0.2.
		audio.volume = Mathf.Clamp ((11 - transform.position.z) * 0.1f, 0.2f, 0.8f);
		audio.clip = ExplosionClip;
		audio.pan = transform.position.x * 0.15f;
		audio.pitch = Mathf.Pow (2, transform.position.x / 12); // SEMITONE
		audio.Play ();
		
		meshRenderer = 	  GetComponent<MeshRenderer> ();
		textMesh = GetComponent<TextMesh> ();
		
		meshRenderer.material = textMesh.font.material;
		
		TextColor.a = 1;
		
		meshRenderer.material.color = TextColor;
		
 		
		// Start runs after the spawner's code that follows Instantiate, so a DestroyAfterSeconds
		// assigned right after spawning is the one used here.
		Destroy (gameObject, DestroyAfterSeconds);
		
	}
	
	void SetPoints(int pts){
		
		SetText = true;
		Points = pts;		
	}

	
	
	// Update is called once per frame
	void Update ()
	{
		if(SetText){
			
			SetText = false;
			textMesh.renderer.enabled = true;
			textMesh.text = string.Format ("+{0}", Points);
			
		}
	}
}
