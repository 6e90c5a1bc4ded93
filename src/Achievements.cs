/*
 * Drives a menu page where the player steps through ships with Next and Previous, showing each
 * ship's material, health, shield and lock status on a model with swappable wings. Start copies
 * unlock thresholds from the shared Settings singleton and builds CurMaterials, which picks a
 * normal or locked material for each slot; Show rebuilds it so that later unlocks appear. The hull
 * index and the wing material index move in step by one in Next and Previous. Update cycles the
 * visible wing style every 1.2 seconds while the page is shown, and SyncSettings copies the chosen
 * slot's in-game materials and stats back into Settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements : MenuObject {
	public  UnityEngine.GameObject ShipRoot;
	public  GameObject[] 	cursors;
	GameObject 				LeftWing;
	GameObject 				RightWing;
	
	public 	GameObject[]	LeftWings;
	public 	GameObject[]	RightWings;
	
	public 	Material[]		Materials;
	public 	Material[]		LockedMaterials;
    public Material[] InGameMaterials;
    /// <summary>
    /// For each slot, the material actually displayed: LockedMaterials[i] when
    /// settings.ShipLocks[i] is set, otherwise Materials[i].
    /// </summary>
    Material[] CurMaterials;

    public string[] Names;
    /// <summary>
    /// Unlock score for each ship slot, copied from settings.ShipPoints and shown only in the
    /// locked title text.
    /// </summary>
    int[] Points;
    int[] WeaponPoints;

	List<Transform>			Engines = new List<Transform>();
	/// <summary>
	/// Index into LeftWings and RightWings of the wing style now on display; Update advances it
	/// independently of the material slot.
	/// </summary>
	int						WingTypeIndex;
	
	/// <summary>
	/// Wing material slot, with ShipMaterial below as the hull slot; both wrap at
	/// CurMaterials.Length.
	/// </summary>
	int						WingMaterial;
	int						ShipMaterial;
	
	/// <summary>
	/// Time.fixedTime after which Update swaps to the next wing style.
	/// </summary>
	float					NextUpdate;
	
	bool 					isActive;

	public Transform		DescText;
	public Transform		TitleText;

	private TextMesh		DescTextMesh;
	private TextMesh		TitleTextMesh;

	//  hide and show objects
	public  Settings 		settings;
	
	public  Transform[] 	BgObjectsToHide;  // hide objects
    public Transform[] BgObjectsToShow; // show objects

	// real change objects
    public int[] Healths;         // in game
    public int[] Shieldes;        // in game
    public int[] ShootPower;
    public float[] ShootSpeed;

	public	Transform		PlayButton;
	public	Transform		WeaponButton;

	void Start () {
		settings = Settings.instance;
		
		// Exactly four entries are copied, so settings.ShipPoints must hold at least four, and
		// Points covers ship slots 0 to 3.
		Points 			= new int[4];
		Points[0] 		= settings.ShipPoints[0];
		Points[1] 		= settings.ShipPoints[1];
		Points[2] 		= settings.ShipPoints[2];
		Points[3] 		= settings.ShipPoints[3];

		WeaponPoints 			= new int[4];
		WeaponPoints[0] 		= settings.WeaponsPoints[0];
		WeaponPoints[1] 		= settings.WeaponsPoints[1];
		WeaponPoints[2] 		= settings.WeaponsPoints[2];
		WeaponPoints[3] 		= settings.WeaponsPoints[3];

		// Gathers this object and its active descendants whose names contain "Engine"; the
		// parameterless call skips inactive objects, so an engine inactive at Start is never
		// toggled by Show or Hide.
		foreach(Transform t in gameObject.GetComponentsInChildren<Transform>())
		{
			if(t.name.Contains("Engine"))
			{
				Engines.Add(t);
			}
		}
		
		// A locked ship can still be browsed but renders with its locked material.
		CurMaterials = new Material[Materials.Length];
		for (int i = 0; i < LockedMaterials.Length; i++)
		{
			if(settings.ShipLocks[i])
			{
				CurMaterials[i] = LockedMaterials[i];
			}
			else
			{
				CurMaterials[i] = Materials[i];
			}
		}
		
		// The page opens on the ship and wing slots last saved in Settings.
		ShipMaterial = settings.ShipIndex;
		LeftWing = LeftWings[settings.BulletIndex];
		RightWing = RightWings[settings.BulletIndex];
		WingMaterial = settings.BulletIndex;

		DescTextMesh = DescText.GetComponent<TextMesh>();
		TitleTextMesh = TitleText.GetComponent<TextMesh>();

		
		// The first wing swap happens 1.2 seconds after Start.
		NextUpdate 		= Time.fixedTime+1.2f;

		// Each number sits on its own line under its label, giving four lines such as "Health ",
		// "100", "Shield ", "50".
		DescTextMesh.text = "Health " + string.Format("\r\n{0}", Healths[ShipMaterial]) + 
			"\r\nShield " + string.Format("\r\n{0}", Shieldes[ShipMaterial]) ;

		TitleTextMesh.text = Names[ShipMaterial] + "\r\nStatus: unlocked";
	}
	
	/// <summary>
	/// Advances to the next slot and wraps at the end: with four materials, ShipMaterial 3 becomes
	/// 0. The wing material steps the same way. Then the stats text, the buttons and the title are
	/// refreshed for the new slot.
	/// </summary>
	public void Next(string s)
	{
		ShipMaterial++;
		
		if(ShipMaterial  >= CurMaterials.Length )
		{
			ShipMaterial = 0;
		}
		
		ShipRoot.renderer.material = CurMaterials[ShipMaterial];
		
		WingMaterial++;
		
		if(WingMaterial  >= CurMaterials.Length )
		{
			WingMaterial = 0;
		}
		
		// Only the wing style currently on display is recoloured; Update paints each newly shown
		// style with CurMaterials[WingMaterial].
		LeftWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		RightWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];

		DescTextMesh.text = "Health " + string.Format("\r\n{0}", Healths[ShipMaterial]) + 
			"\r\nShield " + string.Format("\r\n{0}", Shieldes[ShipMaterial]) ;

		// For a locked slot, both the renderer and the collider of the play and weapon buttons are
		// turned off, so the buttons are invisible and receive no mouse clicks. The title then
		// shows the unlock score from Points.
		if(settings.ShipLocks[ShipMaterial])
		{
			PlayButton.gameObject.renderer.enabled = false;
			PlayButton.gameObject.collider.enabled = false;
			WeaponButton.gameObject.renderer.enabled = false;
			WeaponButton.gameObject.collider.enabled = false;

			TitleTextMesh.text = Names[ShipMaterial] + "\r\nStatus: locked\r\nUnlock at " + Points[ShipMaterial] + " points" ;
		}
		else
		{
			PlayButton.gameObject.renderer.enabled = true;
			PlayButton.gameObject.collider.enabled = true;
			WeaponButton.gameObject.renderer.enabled = true;
			WeaponButton.gameObject.collider.enabled = true;

			TitleTextMesh.text = Names[ShipMaterial] + "\r\nStatus: unlocked" ;
		}
	}

	/// <summary>
	/// Works like Next, but backwards: stepping back from slot 0 wraps to CurMaterials.Length - 1,
	/// which is 3 with four materials.
	/// </summary>
	public void Previous(string s)
	{
		ShipMaterial--;
		if(ShipMaterial  < 0)
		{
			ShipMaterial = CurMaterials.Length - 1;
		}
				
		ShipRoot.renderer.material = CurMaterials[ShipMaterial];

		WingMaterial--;
		if(WingMaterial  < 0)
		{
			WingMaterial = CurMaterials.Length - 1;
		}
		
		LeftWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		RightWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		
		DescTextMesh.text = "Health " + string.Format("\r\n{0}", Healths[ShipMaterial]) + "\r\nShield " + string.Format("\r\n{0}", Shieldes[ShipMaterial]) ;

		if(settings.ShipLocks[ShipMaterial])
		{
			PlayButton.gameObject.renderer.enabled = false;
			PlayButton.gameObject.collider.enabled = false;
			WeaponButton.gameObject.renderer.enabled = false;
			WeaponButton.gameObject.collider.enabled = false;

			TitleTextMesh.text = Names[ShipMaterial] + "\r\nStatus: locked\r\nUnlock at " + Points[ShipMaterial] + " points"  ;
		}
		else
		{
			PlayButton.gameObject.renderer.enabled = true;
			PlayButton.gameObject.collider.enabled = true;
			WeaponButton.gameObject.renderer.enabled = true;
			WeaponButton.gameObject.collider.enabled = true;
			TitleTextMesh.text = Names[ShipMaterial] + "\r\nStatus: unlocked" ;
		}
	}
	
	/// <summary>
	/// Opens the page. It messages the main camera, refreshes CurMaterials from the current lock
	/// flags, paints and activates the hull, wings, engines, cursors and texts, and then swaps the
	/// two background sets.
	/// </summary>
	public override void  Show ()
	{
		// SendMessage invokes a method named DisplayAdLoaded on the components of the main
		// camera's object.
		Camera.mainCamera.SendMessage("DisplayAdLoaded");
		
		ShipRoot.SetActive(true);

		for (int i = 0; i < LockedMaterials.Length; i++)
		{
			if(settings.ShipLocks[i])
			{
				CurMaterials[i] = LockedMaterials[i];
			}
			else
			{
				CurMaterials[i] = Materials[i];
			}
		}

		// The hull takes the slot saved in settings.ShipIndex.
		ShipRoot.renderer.material = CurMaterials[settings.ShipIndex];
		LeftWing = LeftWings[settings.BulletIndex];
		RightWing = RightWings[settings.BulletIndex];

		LeftWing.renderer.material = CurMaterials[WingMaterial];
		RightWing.renderer.material = CurMaterials[WingMaterial];

		LeftWing.SetActive(true);
		RightWing.SetActive(true);
		
		foreach(Transform t in Engines)
		{
			t.gameObject.SetActive(true);
		}
		
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(true);
		}

		DescText.gameObject.SetActive(true);
		TitleText.gameObject.SetActive(true);
		
		// Lets Update start cycling wing styles.
		isActive = true;

		// hide and show objects
		foreach(Transform t in BgObjectsToHide)
		{
			t.gameObject.SetActive(false);
		}
		foreach(Transform t in BgObjectsToShow)
		{
			t.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Reverses Show: it sends CloseAdLoaded, deactivates everything Show turned on, and returns
	/// both background sets to their opposite state.
	/// </summary>
	public override void  Hide ()
	{
		Camera.mainCamera.SendMessage("CloseAdLoaded");
		
		ShipRoot.SetActive(false);
		LeftWing.SetActive(false);
		RightWing.SetActive(false);
		
		foreach(Transform t in Engines)
		{
			t.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].SetActive(false);
		}

		DescText.gameObject.SetActive(false);
		TitleText.gameObject.SetActive(false);

		isActive = false;
		
		// Update may have switched to a different wing style than LeftWing and RightWing, so the
		// pair it last showed is deactivated too.
		LeftWings[WingTypeIndex].SetActive(false);
		RightWings[WingTypeIndex].SetActive(false);

		// hide and show objects
		foreach(Transform t in BgObjectsToHide)
		{
			t.gameObject.SetActive(true);
		}
		foreach(Transform t in BgObjectsToShow)
		{
			t.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Writes the current slots back to Settings for gameplay, using InGameMaterials rather than
	/// the menu materials, along with the indices, health, shield and weapon stats.
	/// </summary>
	void SyncSettings()
	{			
		settings.ShipMaterial 			= InGameMaterials[ShipMaterial];	
		settings.ShipIndex 				= ShipMaterial;
		settings.ShipDefaultHealth 		= Healths[ShipMaterial];
		settings.ShipDefaultShield 		= Shieldes[ShipMaterial];	
		settings.WingMaterial 			= InGameMaterials[WingMaterial];	
		settings.BulletIndex 			= WingMaterial;			
		settings.DefaultShootingPower 	= ShootPower[WingMaterial];
		// Stored as a reciprocal: a ShootSpeed of 4 gives 0.25.
		settings.DefaultShootingSpeed 	= 1 / ShootSpeed[WingMaterial];
	}
	
	/// <summary>
	/// While the page is shown and every 1.2 seconds of fixed time, hides the current wing pair and
	/// advances WingTypeIndex, wrapping at LeftWings.Length. It then shows the next pair and paints
	/// it with the current wing material. RightWings must therefore be at least as long as
	/// LeftWings.
	/// </summary>
	void Update ()
	{
		if(Time.fixedTime > NextUpdate && isActive)
		{
			NextUpdate = Time.fixedTime + 1.2f;
			
			LeftWings[WingTypeIndex].SetActive(false);
			RightWings[WingTypeIndex].SetActive(false);
		
			WingTypeIndex++;
			if(WingTypeIndex >= LeftWings.Length)
			{
				WingTypeIndex = 0;
			}

			LeftWings[WingTypeIndex].SetActive(true);
			RightWings[WingTypeIndex].SetActive(true);
			
			LeftWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
			RightWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		}
	}
}
