/*
 * Weapon counterpart of the ship selector page. Next and Previous step WingMaterial through the
 * weapon slots, recolour the displayed wings, and show power, speed and lock status taken from
 * settings.WeaponLocks and settings.WeaponsPoints. The hull is not chosen on this page: Show gives
 * it settings.ShipMaterial, and Update reapplies that material whenever the renderer's shared
 * material differs. Update also cycles the displayed wing style every 1.2 seconds while the page
 * is shown, and SyncSettings writes the weapon slot's in-game material and stats back to Settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsWeapons : MenuObject {
	public UnityEngine.GameObject ShipRoot;
	public  GameObject[] 	cursors;
	GameObject 				LeftWing;
	GameObject 				RightWing;
	
	public 	GameObject[]	LeftWings;
	public 	GameObject[]	RightWings;
	
	public 	Material[]		Materials;
	public 	Material[]		LockedMaterials;
    public Material[] InGameMaterials;
    /// <summary>
    /// For each weapon slot, the locked or normal material. Start allocates it with four entries,
    /// so LockedMaterials can have at most four.
    /// </summary>
    Material[] CurMaterials;

    public string[] Names;
    /// <summary>
    /// Unlock score for each weapon slot, taken from settings.WeaponsPoints.
    /// </summary>
    int[] Points;

	List<Transform>			Engines = new List<Transform>();
	/// <summary>
	/// Wing style index advanced by Update, kept separate from the weapon slot in WingMaterial.
	/// </summary>
	int						WingTypeIndex;

	/// <summary>
	/// Selected weapon slot; it indexes CurMaterials, ShootPower, ShootSpeed, Names, Points and
	/// settings.WeaponLocks.
	/// </summary>
	int						WingMaterial;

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
    public int[] ShootPower;
    public float[] ShootSpeed;

	public	Transform		PlayButton;
	public	Transform		ShipButton;

	void Start () {
		settings = Settings.instance;

		// Four thresholds are copied, so settings.WeaponsPoints needs at least four entries.
		Points 			= new int[4];
		Points[0] 		= settings.WeaponsPoints[0];
		Points[1] 		= settings.WeaponsPoints[1];
		Points[2] 		= settings.WeaponsPoints[2];
		Points[3] 		= settings.WeaponsPoints[3];

		// Only active objects whose names contain "Engine" are found here, because the
		// parameterless call skips inactive ones.
		foreach(Transform t in gameObject.GetComponentsInChildren<Transform>())
		{
			if(t.name.Contains("Engine"))
			{
				Engines.Add(t);
			}
		}
		
		CurMaterials = new Material[4];
		for (int i = 0; i < LockedMaterials.Length; i++)
		{
			if(settings.WeaponLocks[i])
			{
				CurMaterials[i] = LockedMaterials[i];
			}
			else
			{
				CurMaterials[i] = Materials[i];
			}
		}
		
		// The page starts on the weapon slot saved in settings.BulletIndex.
		LeftWing 			= LeftWings[settings.BulletIndex];
		RightWing 			= RightWings[settings.BulletIndex];
		WingMaterial 		= settings.BulletIndex;

		NextUpdate 			= Time.fixedTime+1.2f;
		DescTextMesh 		= DescText.GetComponent<TextMesh>();
		TitleTextMesh 		= TitleText.GetComponent<TextMesh>();

		// The speed line shows the raw ShootSpeed value, not the reciprocal that SyncSettings
		// stores.
		DescTextMesh.text 	= "Power " + string.Format("\r\n{0}", ShootPower[WingMaterial]) + "\r\nSpeed " + string.Format("\r\n{0}", ShootSpeed[WingMaterial]) ;

		TitleTextMesh.text = Names[WingMaterial] + "\r\nStatus: unlocked";
	}
	
	/// <summary>
	/// Steps to the next weapon slot and wraps to 0 after the last one. Only the wing style on
	/// display is recoloured, and then the stats, buttons and title are refreshed.
	/// </summary>
	public void Next(string s)
	{
		
		WingMaterial++;
		
		if(WingMaterial  >= CurMaterials.Length )
		{
			WingMaterial = 0;
		}
		
		LeftWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		RightWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		
		DescTextMesh.text = "Power " + string.Format("\r\n{0}", ShootPower[WingMaterial]) + "\r\nSpeed " + string.Format("\r\n{0}", ShootSpeed[WingMaterial]) ;
		// A locked weapon turns off the renderer and collider of both the play and ship buttons,
		// so neither can be seen or clicked.
		if(settings.WeaponLocks[WingMaterial])
		{
			PlayButton.gameObject.renderer.enabled = false;
			PlayButton.gameObject.collider.enabled = false;
			ShipButton.gameObject.renderer.enabled = false;
			ShipButton.gameObject.collider.enabled = false;

			TitleTextMesh.text = Names[WingMaterial] + "\r\nStatus: locked\r\nUnlock at " + Points[WingMaterial] + " points" ;
		}
		else
		{
			PlayButton.gameObject.renderer.enabled = true;
			PlayButton.gameObject.collider.enabled = true;
			ShipButton.gameObject.renderer.enabled = true;
			ShipButton.gameObject.collider.enabled = true;

			TitleTextMesh.text = Names[WingMaterial] + "\r\nStatus: unlocked" ;
		}
	}

	/// <summary>
	/// Same as Next, but backwards: from slot 0 it wraps to CurMaterials.Length - 1.
	/// </summary>
	public void Previous(string s)
	{
		
		WingMaterial--;
		if(WingMaterial  < 0)
		{
			WingMaterial = CurMaterials.Length - 1;
		}
		
		LeftWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		RightWings[WingTypeIndex].renderer.material = CurMaterials[WingMaterial];
		
		DescTextMesh.text = "Power " + string.Format("\r\n{0}", ShootPower[WingMaterial]) + "\r\nSpeed " + string.Format("\r\n{0}", ShootSpeed[WingMaterial]);
		if(settings.WeaponLocks[WingMaterial])
		{
			PlayButton.gameObject.renderer.enabled = false;
			PlayButton.gameObject.collider.enabled = false;
			ShipButton.gameObject.renderer.enabled = false;
			ShipButton.gameObject.collider.enabled = false;

			TitleTextMesh.text = Names[WingMaterial] + "\r\nStatus: locked\r\nUnlock at " + Points[WingMaterial] + " points" ;
		}
		else
		{
			PlayButton.gameObject.renderer.enabled = true;
			PlayButton.gameObject.collider.enabled = true;
			ShipButton.gameObject.renderer.enabled = true;
			ShipButton.gameObject.collider.enabled = true;

			TitleTextMesh.text = Names[WingMaterial] + "\r\nStatus: unlocked" ;
		}
	}
	
	public void ChangeWingsTexture(int TextureIndex)
	{
	}
	
	/// <summary>
	/// Refreshes the locked or normal weapon materials, activates the model, engines, cursors and
	/// texts, and swaps the background sets. The wings keep their current material until Next,
	/// Previous or Update repaints them.
	/// </summary>
	public override void  Show ()
	{
		Camera.mainCamera.SendMessage("DisplayAdLoaded");
		
		ShipRoot.SetActive(true);
		
		for (int i = 0; i < LockedMaterials.Length; i++)
		{
			if(settings.WeaponLocks[i])
			{
				CurMaterials[i] = LockedMaterials[i];
			}
			else
			{
				CurMaterials[i] = Materials[i];
			}
		}

		// The ship body keeps the chosen ship's material.
		ShipRoot.renderer.material = settings.ShipMaterial;

		LeftWing = LeftWings[settings.BulletIndex];
		RightWing = RightWings[settings.BulletIndex];
		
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
	/// Undoes Show and also deactivates the wing pair Update last showed, which may differ from
	/// LeftWing and RightWing.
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
	/// Pushes only weapon data to Settings. Speed is stored as 1/ShootSpeed, so 2 becomes 0.5.
	/// </summary>
	void SyncSettings()
    {		
		settings.WingMaterial 			= InGameMaterials[WingMaterial];	
		settings.BulletIndex 			= WingMaterial;			
		settings.DefaultShootingPower 	= ShootPower[WingMaterial];
		settings.DefaultShootingSpeed 	= 1/ShootSpeed[WingMaterial];
	}
	
	/// <summary>
	/// Every 1.2 seconds of fixed time while the page is shown, swaps to the next wing style,
	/// wrapping at LeftWings.Length, and paints it with the current weapon material.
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

		// Keeps the hull matched to settings.ShipMaterial even if that value changes while this
		// page exists. Any exception raised here is caught and ignored, so the rest of Update is
		// not affected.
		try
		{
			if(ShipRoot.renderer.sharedMaterial != settings.ShipMaterial)
				ShipRoot.renderer.material = settings.ShipMaterial;
		}
		catch
		{
		}
	}
}
