using UnityEngine;

/// <summary>
/// Spinning planet that loads its level when clicked or touched, unless the level is locked.
/// </summary>
class PlanetRotate : MonoBehaviour {

    public	float rotationAmount 		= 1;
	private	bool  dragging				= false;
	private	float distance 				= 0;
	
	public	string LevelName ;
	public	int    LevelNumber ;
	public	Material LockMaterial ;
	public	TextMesh LevelNameTextMesh ;
	
	private bool LevelLoading = false ;
	private float StartLoadTime ;
	private Vector3 tmpPos ;
	private Vector3 startPos ;
	private Settings settings ;
	
	// Use this for initialization
	void Start () {
		settings	=	Settings.instance ;
		
		// LevelNumber indexes LevelLock and must be within its length.
		if( settings.LevelLock[ LevelNumber ] ){
			renderer.material	=	LockMaterial ;
			LevelNameTextMesh.text	= "locked" ;
		}
	}
	
	void OnMouseEnter() {
    }
	
	void OnMouseExit() {
    }
	
	void OnMouseDown() {
		dragging	= true ;
		Vector3 tmpRotation	= transform.rotation.eulerAngles ;
				
        float rotationAmountRot = 400;
        tmpRotation.y = tmpRotation.y + ( rotationAmountRot * Time.deltaTime );
		if (tmpRotation.y > 360){tmpRotation.y -= 360;}
		else if (tmpRotation.y < 360){tmpRotation.y += 360;}
		tmpRotation.z = tmpRotation.z + ( rotationAmountRot * Time.deltaTime );
		if (tmpRotation.z > 360){tmpRotation.z -= 360;}
		else if (tmpRotation.z < 360){tmpRotation.z += 360;}
		transform.eulerAngles = tmpRotation ;
    	
		LoadEvent();

    }
	
	void OnMouseUp() {
		dragging	= false;
	}
	
	void LoadEvent() {
      // Locked levels ignore the click or tap, and so does a level already loading.
      if( ! settings.LevelLock[ LevelNumber ] && ! LevelLoading ) {
        Camera.mainCamera.transform.SendMessage("CloseAdLoaded");	// Tell other MonoBehaviors we're showing the TextPane so they should back off
		
		// Loads the level in the background while the camera flies toward the planet.
		Application.LoadLevelAsync(LevelName);
        LevelLoading  = true ;
        StartLoadTime = Time.fixedTime ;
        startPos      = Camera.main.transform.position ;
       
        Camera.main.transform.LookAt( this.transform.position );
        // The grandparent receives FocusOperation with this planet's name.
        transform.parent.transform.parent.SendMessage("FocusOperation", this.gameObject.name ) ;
      }
    }

    void LevelLoadingAnim() {

      // The fly-in stops after 1.3 s. The Lerp uses elapsed/2, so the camera covers at most 65% of
      // the distance (at 1 s, halfway).
      if ( ( Time.fixedTime - StartLoadTime ) > 1.3 ) return ;

      tmpPos = Vector3.Lerp( startPos , this.transform.position , ( Time.fixedTime - StartLoadTime ) / 2) ;

      Camera.main.transform.position = tmpPos ; 
        
    }

	// Update is called once per frame
	void Update () {
		Vector3 tmpRotation	= transform.rotation.eulerAngles ;
		
		// Spins rotationAmount degrees per second about y and z.
		tmpRotation.y = tmpRotation.y + ( rotationAmount * Time.deltaTime );
		// Adding or removing 360 gives an equivalent angle, so the wrap doesn't change the
		// orientation.
		if (tmpRotation.y > 360){tmpRotation.y -= 360;}
		else if (tmpRotation.y < 360){tmpRotation.y += 360;}
		tmpRotation.z = tmpRotation.z + ( rotationAmount * Time.deltaTime );
		if (tmpRotation.z > 360){tmpRotation.z -= 360;}
		else if (tmpRotation.z < 360){tmpRotation.z += 360;}
		
		transform.eulerAngles = tmpRotation ;
        
        // Run Away
        if( LevelLoading ) LevelLoadingAnim() ;
        else {
			// Touch activation
			if ( ! dragging ) {
				// Touch is checked only while no mouse press is held. Mouse clicks reach LoadEvent
				// through OnMouseDown.
				foreach(Touch touch in Input.touches)
				{
					if(touch.phase == TouchPhase.Began) 
					{
						// The ray hits the nearest collider. The level loads only when that
						// collider sits at this planet's position.
						Ray ray = Camera.main.ScreenPointToRay(touch.position);
						RaycastHit hit;
						
						// Hit just this one planet?
						if ( Physics.Raycast(ray, out hit) ) 
							if ( hit.transform.position == this.transform.position ) LoadEvent();
						
					} // End Touch phase began
				} // End evaluation of each finger that touched the screen
			} // End not dragging
        } // End not loading
	}
}
