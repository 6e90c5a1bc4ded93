/*
 * Turns platform input into horizontal movement, shooting and shielding for the player. Start
 * builds on-screen touch buttons for Android or Apple, or none on other platforms. It stores the
 * matching per-platform routine in UpdateFunction. Update then calls that routine each frame,
 * unless the level is paused or GameOver has been received. Each routine moves this object and the
 * player's parent along x within fixed bounds, and Update tilts that parent toward the direction
 * it moved. Shield and shooting share shieldActive and shieldPressedAt, so a held shield blocks
 * firing.
 */
using UnityEngine;

public class JoystickManager : MonoBehaviour {
	
	private UIGhostJoystick leftGhostJoystick;
	public UIToolkit UIJoystickManager;
	// Player's Script object
	Player Player;

	Settings settings;

	Level level;

	delegate void CustomUpdate();

	/// <summary>
	/// Chosen once in Start from the platform flags; Update calls it directly, so Start must run
	/// before the first Update.
	/// </summary>
	CustomUpdate UpdateFunction;

	UIButton shootButton;
	UIButton shieldButton;

	UIButton mvleftButton;
	UIButton mvrightButton;

	bool shieldActive = false;
	/// <summary>
	/// Time.fixedTime of the last frame the Shield button was held; starting at -1 keeps the shield
	/// off and firing allowed from the first frame.
	/// </summary>
	float shieldPressedAt = -1;
	Vector3 lastPos;
	Vector3 curPos;

	private bool IsPlayerDead = false;

	private bool upPressed = false;

	/// <summary>
	/// Set through SendMessage by the Android arrow buttons while held; read by UpdateMobile.
	/// </summary>
	private bool AndroidLeftActive = false;

	private bool AndroidRightActive = false;

	void Start () {

		settings = Settings.instance;

		level = FindObjectOfType(typeof(Level)) as Level;

		// has to find the Object's Script
		Player = FindObjectOfType(typeof(Player)) as Player;

		// Android gets shoot, shield and two arrow buttons; Apple gets only shoot and shield,
		// since its movement comes from the accelerometer in UpdateMobile.
		if (settings.IsAndroid) {

			// create the UIButton with up and down image states
			shootButton = UIButton.create( "shot.png", "shotA.png", 0, 0 );
			shootButton.positionFromBottomRight( 0, 0 );
			// Shooting can't start while the shield is held; releasing the button always stops it.
			shootButton.onTouchDown += ( btn ) => {
				if(shieldActive == false) {
					Player.ShootAutoOn();
				} 
			};
			shootButton.onTouchUp += ( btn ) => {
				Player.ShootAutoOff();
			};

			shieldButton = UIButton.create( "shield.png", "shieldA.png", 0, 0 );
			shieldButton.positionFromBottomRight( 0, 0.11F );
			// alternative way with lambdas
			shieldButton.onTouchUp += ( btn ) => {
				shieldActive = false;
				Player.ShieldOff();
			};
			shieldButton.onTouchDown += ( btn ) => {
				shieldActive = true;
				Player.ShieldOn();
			};




			mvleftButton = UIButton.create( "left.png", "leftA.png", 0, 0 );
			mvleftButton.positionFromBottomLeft( 0, 0 );
			// alternative way with lambdas
			mvleftButton.onTouchUp += ( btn ) => {
				// SendMessage reaches SetAndroidLeftActive on this same GameObject, so the flag
				// stays true only between touch down and touch up.
				transform.SendMessage("SetAndroidLeftActive", false);
			};
			mvleftButton.onTouchDown += ( btn ) => {
				transform.SendMessage("SetAndroidLeftActive", true);
			};

			mvrightButton = UIButton.create( "right.png", "rightA.png", 0, 0 );
			mvrightButton.positionFromBottomLeft( 0, 0.11F );
			mvrightButton.onTouchUp += ( btn ) => {
				transform.SendMessage("SetAndroidRightActive", false);
			};
			mvrightButton.onTouchDown += ( btn ) => {
				transform.SendMessage("SetAndroidRightActive", true);
			};


			UpdateFunction = UpdateMobile;

		} else if (settings.IsApple) {
			
			// create the UIButton with up and down image states
			
			shootButton = UIButton.create( "shot.png", "shotA.png", 0, 0 );
			shootButton.positionFromBottomRight( 0, 0 );
			shootButton.onTouchDown += ( btn ) => {
				if(shieldActive == false) {
					Player.ShootAutoOn();
				} 
			};
			shootButton.onTouchUp += ( btn ) => {
				Player.ShootAutoOff();
			};
			
			shieldButton = UIButton.create( "shield.png", "shieldA.png", 0, 0 );
			shieldButton.positionFromBottomLeft( 0, 0 );
			// alternative way with lambdas
			shieldButton.onTouchUp += ( btn ) => {
				shieldActive = false;
				Player.ShieldOff();
			};
			shieldButton.onTouchDown += ( btn ) => {
				shieldActive = true;
				Player.ShieldOn();
			};
			
			UpdateFunction = UpdateMobile;
			
		} else {
			// Other platforms draw no buttons and read keyboard axes and buttons instead.
			UpdateFunction = UpdateWorkstation;
		}



	}

	public void SetAndroidRightActive( bool val ) {
		AndroidRightActive = val;
	}

	public void SetAndroidLeftActive( bool val ) {
		AndroidLeftActive = val;
	}
	
	void Update () {

		// While paused or after GameOver nothing moves and the tilt stays as it was.
		if (level.pauseStatus) {
			return;
		}

		if (IsPlayerDead) {
			return;
		}

		// The parent position is sampled before and after the platform routine to learn which way
		// it moved this frame.
		lastPos = Player.transform.parent.transform.position;

		UpdateFunction();

		curPos = Player.transform.parent.transform.position;

		// Banks the ship 3.8 degrees about z: moving right gives -3.8, moving left gives 3.8, and
		// no movement levels it at 0; x rotation is kept and y is forced to 0.
		if (curPos.x > lastPos.x) {
			Player.transform.parent.transform.eulerAngles = new Vector3 (Player.transform.parent.transform.eulerAngles.x, 0, -3.8F);
		} else if (curPos.x < lastPos.x) {
			Player.transform.parent.transform.eulerAngles = new Vector3 (Player.transform.parent.transform.eulerAngles.x, 0, 3.8F);
		} else {
			Player.transform.parent.transform.eulerAngles = new Vector3 (Player.transform.parent.transform.eulerAngles.x, 0, 0);
		}
	}
	
	// needed to simulate the button push in order
	// to support grabbing until released
	void UpdateShield() {
		// The shield counts as held while the last Shield press is at most 0.1 s of fixed time
		// old; pressed at 5.00, it is still on at 5.10 and turned off once at 5.12, because
		// ShieldOff is sent only while shieldActive is true.
		if ( Time.fixedTime - shieldPressedAt <= 0.1F ) {
			shieldActive = true;
			Player.ShieldOn();
		} else {
			if ( shieldActive == true ) {
				shieldActive = false;
				Player.ShieldOff();
			}

		}
	}
	
	void UpdateIpad() {
		// left/right movement, ignore it when rotate to
		// landscape left/landscape right
		var x = leftGhostJoystick.joystickPosition.x / 5;

		if (Camera.main.transform.eulerAngles.z > 90) {
			if (Camera.main.transform.eulerAngles.z < 270) {
				x = -x;
			}
		}

		base.transform.Translate(x * 0.9F, 0, 0);
		// touch movement
		base.transform.position = new Vector3(	Mathf.Clamp(base.transform.position.x, -4.6F, 4.28F), 
		                                      	6,
		                                      	0);

		// move the pg
		Player.transform.parent.transform.position = new Vector3(	Mathf.Clamp( Player.transform.parent.transform.position.x + x, -4.3f, 4.0f),
		                                                	Player.transform.parent.transform.position.y,
		                                                	1);



	}

	void UpdateMobile() {
		// left/right movement, ignore it when rotate to
		// landscape left/landscape right
		Vector3 movement = Vector3.zero;
		if (settings.IsAndroid) {
			// If both arrows are held, the right one wins, since it is checked last.
			if (AndroidLeftActive == true) {
				movement.x = -0.2F;
			}
			if (AndroidRightActive == true) {
				movement.x = 0.2F;
			}

		} else {
			if (Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
				movement.x = Input.acceleration.x;
			} else {
				movement.x = Input.acceleration.x;
			}

			// Keeps the accelerometer vector at length 1 or less before scaling.
			if (movement.sqrMagnitude > 1)
				movement.Normalize();
		}
		// Example: with Android right held at deltaTime 0.02, x is 0.2 × 0.02 = 0.004, then ×20
		// gives 0.08 units this frame, or ×30 gives 0.12 on iPad.
		movement.x *= Time.deltaTime;

		var x = 0F;


		if (settings.IsIPad) {
			x = movement.x * 30F;
		}
		else { 
			x = movement.x * 20F;
		}

		// A camera rolled between 90 and 270 degrees shows the scene upside down, so the direction
		// is mirrored to keep input matching the screen.
		if (Camera.main.transform.eulerAngles.z > 90) {
			if (Camera.main.transform.eulerAngles.z < 270) {
				x = -x;
			}
		}
		
		// This object moves by x scaled by 1.07 and is pinned to y 6, z 0 within -4.6 to 4.28,
		// while the player's parent moves by the unscaled x within -4.3 to 4.0 and is held at z 1.
		base.transform.Translate(x * 1.07F, 0, 0);
		// touch movement
		base.transform.position = new Vector3(	Mathf.Clamp(base.transform.position.x, -4.6F, 4.28F), 
		                                      	6,
		                                      	0);
		
		// move the pg
		Player.transform.parent.transform.position = new Vector3(	Mathf.Clamp( Player.transform.parent.transform.position.x + x, -4.3f, 4.0f),
		                                                	Player.transform.parent.transform.position.y,
		                                                	1);
		
		
		
	}
	
	void UpdateWorkstation() {
		// left/right movement
		var x = Input.GetAxisRaw("Horizontal") * Time.deltaTime * 5.0f;

		if (Camera.main.transform.eulerAngles.z > 90) {
			if (Camera.main.transform.eulerAngles.z < 270) {
				x = -x;
			}
		}


		base.transform.Translate(x * 1.07F, 0, 0);
		
		base.transform.position = new Vector3(Mathf.Clamp(base.transform.position.x, -4.6F, 4.6F), 
		                                      6, 0);
		Player.transform.parent.transform.position = new Vector3(	Mathf.Clamp( Player.transform.parent.transform.position.x + x, -4.3f, 4.3f),
		                                                	Player.transform.parent.transform.position.y,
		                                                	1);
		// receive shield input
		if(Input.GetButton("Fire")  && (Time.fixedTime - shieldPressedAt > 0.1F ))
		{
			Player.Shoot();
		}

		// Holding Shield refreshes the timestamp every frame; UpdateShield runs every frame
		// regardless, so the shield drops 0.1 s after release.
		if(Input.GetButton("Shield"))
		{
			shieldPressedAt = Time.fixedTime;
		} 
			UpdateShield();

	}
	
	/// <summary>
	/// Hides the touch buttons only on Apple builds; Android buttons stay visible.
	/// </summary>
	void HideJoystickButtons() {
		if (settings.IsApple) {
			shootButton.hidden = true;
			shieldButton.hidden = true;
		}
		
	}
	
	
	/// <summary>
	/// Stops all further work in Update for good, since nothing in this class clears the flag.
	/// </summary>
	void GameOver() {
		IsPlayerDead = true;
	}
}
