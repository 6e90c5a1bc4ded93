/*
 * Runs one level's on-screen play and end-of-level flow. Start builds the score and pop-up text,
 * the vertical life and shield bars, a pause button and ten hidden pop-up images, and other
 * objects then call the public methods to change the score, move the bars and flash pop-ups. Each
 * score change is scaled by ScoreMultiplier and shown at once. LevelEnd and GameOver share the
 * static EndBanner guard, so only the first of them to be called in a level runs. LevelEnd banks
 * the score into the saved Settings, unlocks the next level and ships, and shows the result.
 * Update keeps visible banners lined up with this object's x.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Level : MonoBehaviour {

	public float EnemySpawnTime;
	[HideInInspector]
	public bool DontSpawn;
	public Vector3 EnemyHorizon;
	int lastupdate=0;
	[HideInInspector]
	public bool pauseStatus=false;
	int scoreCounter=0;
	Music music;
	[HideInInspector]
	public bool GameOverStatus=false;
	[HideInInspector]
	public bool EndLevelStatus=false;
	int WaveCounter=0;
	string levelname;
	/// <summary>
	/// Static, so it is shared by every Level and kept across scene loads; Start clears it. Once
	/// set, LevelEnd and GameOver return early and ShowEmoticon stops rewriting the score text.
	/// </summary>
	public static bool EndBanner=false;
	
	public UIToolkit textToolkit;
	public UIToolkit buttonToolkit;

	UITextInstance score;
	UITextInstance bonus;
	
	UIProgressBar LifeBar;
	UIProgressBar ShieldBar;
	UIButton pauseButton;
	UIButton LifeBarBorder;
	UIButton ShieldBarBorder;
	UIButton BackToMenu;
	UIButton NextLevel;
	UIButton[] Emo;

	[HideInInspector]
	public bool StrongerEnemies;
	/// <summary>
	/// Fixed at 100 here; a plain kill with no combo adds 10*100 = 1000 points.
	/// </summary>
	public int ScoreMultiplier {
	    get {
	      return pScoreMultiplier;
	    }
	}
	int pScoreMultiplier = 100;

	GameObject MusicInvaders;
	GameObject	Gameover;
	GameObject	EndLevel;
	public string NextLevelName;
	public string IntroText;
	public AudioClip TouchSound;
	
	AudioListener MainListener;
	List<AudioSource> audioSourceComponents = new List<AudioSource>();
	[HideInInspector]
	public int KilledWave;
	GameObject InfoWin;
	Vector3 tmpPos;
	/// <summary>
	/// -1 means no pop-up is showing; otherwise it holds the index of the visible one, which allows
	/// only one at a time.
	/// </summary>
	int EmoIndex=-1;
	[HideInInspector]
	public bool EnemyFreeze;
	Settings settings;

	[HideInInspector]
	public int BossTime;
	
	/// <summary>
	/// Objects are looked up by scene name here; Start reads the renderers of the ones named
	/// GameOver and MusicInvaders, so both must exist in the scene.
	/// </summary>
	void Awake()
	{
		MusicInvaders=GameObject.Find("MusicInvaders");
		Gameover=GameObject.Find("GameOver");
		EndLevel=GameObject.Find("MusicInvaders");
		InfoWin=GameObject.Find("MessageWindow");
	}
	
	
	void Start () {
		
					
		if (!Application.genuine) {
			Application.Quit();
		}
		TapjoyPluginIOS.HideDisplayAd();
		// The end flags are reset here; EndBanner most of all, since as a static it would
		// otherwise keep its true value from the previous level.
		GameOverStatus=false;
		EndLevelStatus=false;
		EndBanner=false;
		Gameover.renderer.enabled=false;
		MusicInvaders.renderer.enabled=false;
		lastupdate=0;
		music = gameObject.GetComponent("Music") as Music;
		WaveCounter=0;
		settings = Settings.instance;
		
		UIText t = new UIText(textToolkit, "Music", "Music.png");
		t.alignMode = UITextAlignMode.Center;
		
		// Score text is anchored top right and the pop-up text top left; both use the same UIText.
		score = t.addTextInstance(string.Format("Score {0}", scoreCounter), Screen.width, 900, 1, 5, Color.green, UITextAlignMode.Right, UITextVerticalAlignMode.Top);
		score.positionFromTopRight(0.0f,0.15f);
		
		bonus = t.addTextInstance(string.Format(""), Screen.width, 900, 1, 5, Color.green, UITextAlignMode.Left, UITextVerticalAlignMode.Top);
		bonus.positionFromTopLeft(0.0f,0.15f);
		
				
		// Each border and its bar share a position and are turned 90 degrees to run upright, life
		// at the left edge and shield at the right; value 1 is a full bar.
		LifeBarBorder = UIButton.create("Barborder.png", "Barborder.png",0,0);
		LifeBarBorder.positionFromBottomLeft(0.438f, 0.025f);
		LifeBarBorder.eulerAngles=new Vector3(0,0,90);
		
		ShieldBarBorder = UIButton.create("Barborder.png", "Barborder.png",0,0);
		ShieldBarBorder.positionFromBottomLeft(0.438f, 0.965f);
		ShieldBarBorder.eulerAngles=new Vector3(0,0,90);
		
		LifeBar	= UIProgressBar.create("lifebar.png",0,0);
		LifeBar.positionFromBottomLeft(0.438f, 0.025f);
		LifeBar.eulerAngles=new Vector3(0,0,90);
		LifeBar.resizeTextureOnChange=true;
		LifeBar.value=1;
		
		ShieldBar = UIProgressBar.create("shieldbar.png",0,0);
		ShieldBar.positionFromBottomLeft(0.438f, 0.965f);
		ShieldBar.eulerAngles=new Vector3(0,0,90);
		ShieldBar.resizeTextureOnChange=true;
		ShieldBar.value=1;
		
		pauseButton = UIButton.create("pause.png", "play.png",0,0);
		pauseButton.positionFromTopRight(0,0);
		pauseButton.touchDownSound=TouchSound;
		
		// Every touch-up toggles pause through the Pause coroutine.
		pauseButton.onTouchUp += delegate(UIButton sender) {
			StartCoroutine(Pause(false));
		};
		
		// The main camera's AudioSource is set to 0.6 volume and looped; Welcome shows the intro
		// text after 0.2 s.
		MainListener = Camera.main.GetComponent<AudioListener>();
		MainListener.audio.volume = 0.6f;
		MainListener.audio.loop = true;
		StartCoroutine(Welcome());
		
		// Images P0 to P9 sit hidden at top left; the array index is the number ShowEmoticon takes
		// and matches its switch cases.
		Emo=new UIButton[10];
		Emo[0]=UIButton.create("P0.png","P0.png",0,0);
		Emo[0].positionFromTopLeft(0,0);
		Emo[0].hidden=true;

		Emo[1]=UIButton.create("P1.png","P1.png",0,0);
		Emo[1].positionFromTopLeft(0,0);
		Emo[1].hidden=true;

		Emo[2]=UIButton.create("P2.png","P2.png",0,0);
		Emo[2].positionFromTopLeft(0,0);
		Emo[2].hidden=true;

		Emo[3]=UIButton.create("P3.png","P3.png",0,0);
		Emo[3].positionFromTopLeft(0,0);
		Emo[3].hidden=true;

		Emo[4]=UIButton.create("P4.png","P4.png",0,0);
		Emo[4].positionFromTopLeft(0,0);
		Emo[4].hidden=true;

		Emo[5]=UIButton.create("P5.png","P5.png",0,0);
		Emo[5].positionFromTopLeft(0,0);
		Emo[5].hidden=true;

		Emo[6]=UIButton.create("P6.png","P6.png",0,0);
		Emo[6].positionFromTopLeft(0,0);
		Emo[6].hidden=true;
		
		Emo[7]=UIButton.create("P7.png","P7.png",0,0);
		Emo[7].positionFromTopLeft(0,0);
		Emo[7].hidden=true;

		Emo[8]=UIButton.create("P8.png","P8.png",0,0);
		Emo[8].positionFromTopLeft(0,0);
		Emo[8].hidden=true;


		Emo[9]=UIButton.create("P9.png","P9.png",0,0);
		Emo[9].positionFromTopLeft(0,0);
		Emo[9].hidden=true;

	}
		
	IEnumerator Welcome() {
		yield return new WaitForSeconds(0.2f);
		InfoWin.SendMessage("ShowMessage",IntroText);
	}
	
	/// <summary>
	/// With unlock text it shows that text, then waits so the final message comes 5 s after the
	/// call; without it, after 0.2 s. The final message uses the levelname set by LevelEnd.
	/// </summary>
	IEnumerator EndPoints(string unlocks) {
		
		if (unlocks.Length>0) { 
			yield return new WaitForSeconds(0.2f);
			InfoWin.SendMessage("ShowMessageUnlocks",unlocks);
			yield return new WaitForSeconds(4.8f);
		} else {
			yield return new WaitForSeconds(0.2f);
		}

		string msg=string.Format("{0} Completed!\r\n Score {1}",levelname,scoreCounter);
		InfoWin.SendMessage("ShowPermanentMessage",msg);
	}

	/// <summary>
	/// A call made while another pop-up shows is dropped, not queued. number must be 0 to 9 or
	/// Emo[number] goes out of bounds. Case 7 reads KilledWave when the pop-up starts.
	/// </summary>
	IEnumerator ShowEmoticon(int number){
	
		if (EmoIndex!=-1) {yield break;}
		EmoIndex=number;
		Emo[number].hidden=false;
		bonus.hidden=false;
		
		switch (number) {
			case 0: 
					bonus.text=string.Format("Mhh \r\n");
					bonus.color=Color.green;
					break;
			case 1: 
					bonus.text=string.Format("Super!\r\n");
					bonus.color=Color.white;
					break;
			case 2: 
					bonus.text=string.Format("Speed \r\n");
					bonus.color=Color.green;
					break;
			case 3: 
					bonus.text=string.Format("Weapon \r\n");
					bonus.color=Color.white;
					break;
			case 4: 
					bonus.text=string.Format("Volume \r\n");
					bonus.color=Color.grey;
					break;
			case 5: 
					bonus.text=string.Format("Shield \r\n");
					bonus.color=Color.blue;
					break;
			case 6: 
					bonus.text=string.Format("Hit!\r\n");
					bonus.color=Color.red;
					break;
			case 7: 
					bonus.text=string.Format("Combo x{0}!!!\r\n",KilledWave);
					bonus.color=Color.green;
					break;
			case 8: 
					bonus.text=string.Format("Wow\r\n");
					bonus.color=Color.green;
					break;
			case 9: 
					bonus.text=string.Format("Life!!!\r\n");
					bonus.color=Color.green;
					break;
	
		}
	
		// WaitForSeconds runs on scaled time, so a pop-up stays on screen while the game is paused
		// at timeScale 0.
		yield return new WaitForSeconds(2);
		// Once the pop-up ends, the score text is refreshed, which also picks up any change made
		// while it was shown; after a level end or game over it stays cleared.
		if (!EndBanner) {score.text=string.Format("Score {0}",scoreCounter);}
		Emo[number].hidden=true;
		bonus.hidden=true;
		EmoIndex=-1;
	}
	
	/// <summary>
	/// Pausing creates a centred menu button at 1.5 scale that loads the Menu scene, and resuming
	/// destroys it. Then every enabled AudioSource is paused if playing, or played if stopped, and
	/// the camera's grayscale effect is switched only when at least one source matches.
	/// </summary>
	IEnumerator Pause(bool pause) {
		
		if (pauseStatus) { pauseStatus=false; } else { pauseStatus=true; }
		Time.timeScale=pauseStatus ? 0:1;

		if (pauseStatus) {
			BackToMenu=UIButton.create("menu.png","menu.png",0,0);
			BackToMenu.positionCenter();
			BackToMenu.scale=new Vector3(1.5f,1.5f,1.5f);
		
			BackToMenu.onTouchUp += delegate(UIButton sender) {
				Application.LoadLevelAsync("Menu");
			};
		} else {
			BackToMenu.destroy();
		}
		
		Object[] objects = FindObjectsOfType(typeof(AudioSource));
        	foreach (Object obj in objects) {
            		AudioSource source = (AudioSource)obj;
            		if(source != null && source.enabled) {
                		if (pauseStatus && source.isPlaying) {
					Camera.main.GetComponent<GrayscaleEffect>().enabled=true;
                    			source.Pause();
                		}else if (!pauseStatus && !source.isPlaying){
                    			Camera.main.GetComponent<GrayscaleEffect>().enabled=false;
                    			source.Play();
                	}
            	}
        }
		// All the work above runs at once when StartCoroutine is called; this yield just ends the
		// routine one frame later.
		yield return 0;
	}
	
	/// <summary>
	/// Start fills both bars with 1, so callers pass a fill fraction.
	/// </summary>
	public void LifeBarUpdate(float val){
		LifeBar.value=val;
	}
	
	public void ShieldBarUpdate(float val){
		ShieldBar.value=val;
	}
	
	public void Combo(){
		 StartCoroutine(ShowEmoticon(7));
	}
		
	public void SetEnemyFreeze(bool freeze){
		EnemyFreeze=freeze;
	}
	
	/// <summary>
	/// With no combo a kill adds 1000; with KilledWave 3 it adds 10*100*3 = 3000.
	/// </summary>
	public void AddKilling(){
		if (KilledWave==0) {scoreCounter+=10*ScoreMultiplier;} else {scoreCounter+=10*ScoreMultiplier*KilledWave;}
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.green;
	}
	
	public void AddGalaxianInjured() {
		scoreCounter+=10*ScoreMultiplier;
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.green;	
	}

	/// <summary>
	/// Adds 10*100*3 = 3000.
	/// </summary>
	public void AddGalaxianDead() {
		scoreCounter+=10*ScoreMultiplier*3;
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.green;		
	}
	
	/// <summary>
	/// Adds 100*100*5 = 50000.
	/// </summary>
	public void AddGalaxianKilledAll() {
		scoreCounter+=100*ScoreMultiplier*5;
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.green;		
	}

	/// <summary>
	/// Adds 500 and shows pop-up 8.
	/// </summary>
	public void AddDecoKilling(){
		scoreCounter+=5*ScoreMultiplier;
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.green;
		StartCoroutine(ShowEmoticon(8));
	}
	
	public void ShowHit(){
		StartCoroutine(ShowEmoticon(6));
	}
	
	public void ShowShield(){
		StartCoroutine(ShowEmoticon(5));
	}
	
	public void ShowWeapons(){
		StartCoroutine(ShowEmoticon(3));
	}
	
	public void ShowSpeed(){
		StartCoroutine(ShowEmoticon(2));
	}
	
	public void ShowEnergy() {
		StartCoroutine(ShowEmoticon(9));
	}
	
	public void ShowPitchMinus() {
		StartCoroutine(ShowEmoticon(0));
	}

	public void ShowPitchPlus() {
		StartCoroutine(ShowEmoticon(1));
	}

	public void ShowVolume() {
		StartCoroutine(ShowEmoticon(4));
	}

	/// <summary>
	/// Points are scaled by 12*100, so 5 becomes 6000. The combo pop-up starts from the second wave
	/// counted before a ResetCombo.
	/// </summary>
	public void AddKilledWave(int points) {
		points *= 12 * ScoreMultiplier;
		scoreCounter+=points;
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.yellow;
		KilledWave++;
		if (KilledWave>1) {	Combo();	}
	}
	
	public void ResetCombo() {
		KilledWave=0;
	}
	
	/// <summary>
	/// Takes away 2000 and clamps at zero: 1500 and exactly 2000 both drop to 0, since the test is
	/// strictly greater.
	/// </summary>
	public void SubScore() {
		if (scoreCounter>20*ScoreMultiplier) {scoreCounter-=20*ScoreMultiplier;} else {scoreCounter=0;}	
		score.text=string.Format("Score {0}",scoreCounter);
		score.color=Color.red;
	}
	
	// Update is called once per frame
	void Update () {
		// While rendered, each banner's x follows this object's x every frame; y and z keep what
		// LevelEnd or GameOver set.
		if (MusicInvaders.renderer.enabled) {
			Vector3 pos=MusicInvaders.transform.position;
			pos.x=transform.position.x;
			MusicInvaders.transform.position=pos;
		}
		if (Gameover.renderer.enabled) {
			Vector3 pos=Gameover.transform.position;
			pos.x=transform.position.x;
			Gameover.transform.position=pos;
		}
	}

	/// <summary>
	/// Sets up analytics, waits 1 s, then logs the event with the level name, device model and
	/// score; both calls swallow any exception so a failure cannot stop the game.
	/// </summary>
	IEnumerator GoogleAnalyticsGameOver() {

		try {	GoogleAnalyticsHelper.Instance.Settings("YOUR_GA_TRACKING_ID","game.example");} catch {}
		yield return new WaitForSeconds(1);
		
		try {
			GoogleAnalyticsHelper.Instance.LogEvent("GameOver", Application.loadedLevelName, Application.loadedLevelName, SystemInfo.deviceModel, scoreCounter);
		} catch {}
		
		yield return new WaitForSeconds(1);
	}

	IEnumerator GoogleAnalyticsLevelEnd() {

		try {	GoogleAnalyticsHelper.Instance.Settings("YOUR_GA_TRACKING_ID","game.example");} catch {}
		yield return new WaitForSeconds(1);
		
		try {
			GoogleAnalyticsHelper.Instance.LogEvent("LevelEnd", Application.loadedLevelName, Application.loadedLevelName, SystemInfo.deviceModel, scoreCounter);
		} catch {}
		yield return new WaitForSeconds(1);
	}
	
	/// <summary>
	/// EndBanner is set first, so a later GameOver or a second LevelEnd returns at once.
	/// </summary>
	public void LevelEnd(Vector3 playerpos) {
		
		if (EndBanner) {return;}
		EndBanner=true;
		if (EndLevelStatus) {return;}
		EndLevelStatus=true;
		// Analytics run only when the device reports a local-area (Wi-Fi or cable) connection, not
		// carrier data.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			StartCoroutine(GoogleAnalyticsLevelEnd());
		}
		// The banner moves to the player's x and 0.6 lower in z, but no lower than 3.4: z 3.8
		// gives 3.2, raised to 3.4.
		tmpPos=MusicInvaders.transform.position;
		tmpPos.x=playerpos.x;
		tmpPos.z-=0.6f;
		if (tmpPos.z<3.4f) {tmpPos.z=3.4f;}
		MusicInvaders.transform.position=tmpPos;
		ShieldBarBorder.hidden=true;
		LifeBarBorder.hidden=true;
		LifeBar.hidden=true;
		ShieldBar.hidden=true;
		pauseButton.hidden=true;
		// EndLevel was looked up under the name MusicInvaders, so this shows that banner.
		EndLevel.renderer.enabled=true;
		score.text=string.Empty;
		levelname=Application.loadedLevelName;
		Camera.main.transform.SendMessage("HideJoystickButtons");

		GameObject p1=GameObject.Find("Player1");
		if (p1!=null) {
			 p1.transform.SendMessage("LevelCompleted");
						       }
		EndLevelStatus=true;
		
		// Add score
		settings.Score+=scoreCounter;

		// Unlock level		
		int alevel=0;
		string unlocks=string.Empty;
		if (Application.loadedLevelName!=null && Application.loadedLevelName.Length>0) {
			if (settings.LevelNames.ContainsKey(Application.loadedLevelName)) {
				alevel=settings.LevelNames[Application.loadedLevelName];
			} else {
				alevel = 0;
			}

			unlocks=string.Empty;
			int nlevel=alevel+1;
			if (nlevel<settings.LevelLock.Length) {
				if (settings.LevelLock[nlevel]) {unlocks+=string.Format("Level {0} unlocked\r\n",alevel+2);}
				settings.LevelLock[nlevel]=false;
			}
		}
		
		// Unlock ships
		if (settings.ShipPoints.Length==settings.WeaponsPoints.Length) {
			for (int j=0;j<settings.ShipPoints.Length;j++) {
				if ((settings.Score>settings.ShipPoints[j] && settings.ShipLocks[j])) {
					settings.ShipLocks[j]=false;
					settings.WeaponLocks[j]=false;
					unlocks+=string.Format("Ship {0} unlocked\r\n",settings.ShipNames[j]);
				}
			}
		}
		// Level15 replaces all unlock text with "Game Complete".
		if (Application.loadedLevelName!=null && Application.loadedLevelName=="Level15") {
			unlocks="Game Complete";
		}
		
		// Saving comes before the message and buttons, so progress is stored even if the player
		// leaves at once.
		settings.Save();
		StartCoroutine(EndPoints(unlocks));
		
		BackToMenu=UIButton.create("menu.png","menu.png",0,0);
		BackToMenu.positionFromBottomLeft(0.1f,0.1f);
		BackToMenu.touchDownSound=TouchSound;
		
		BackToMenu.onTouchUp += delegate(UIButton sender) {
			Application.LoadLevelAsync("Menu");
		};

		// MusicAttack gets no Next button, only Menu.
		if (Application.loadedLevelName!="MusicAttack") {
			NextLevel=UIButton.create("next.png","next.png",0,0);
			NextLevel.positionFromBottomRight(0.1f,0.1f);
			NextLevel.touchDownSound=TouchSound;

			NextLevel.onTouchUp += delegate(UIButton sender) {
				Application.LoadLevelAsync(NextLevelName);
			};
		}
	}
	
	/// <summary>
	/// Shares the EndBanner guard with LevelEnd but leaves Settings alone, so a lost level adds no
	/// score. It shows both banners, GameOver clamped at z 1.4.
	/// </summary>
	public void GameOver(Vector3 playerpos) {
		if (EndBanner) {return;}
		EndBanner=true;

		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			StartCoroutine(GoogleAnalyticsGameOver());
		}

		GameOverStatus=true;
		
		tmpPos=Gameover.transform.position;
		tmpPos.x=playerpos.x;
		tmpPos.z-=0.6f;
		if (tmpPos.z<1.4f) {tmpPos.z=1.4f;}
		Gameover.transform.position=tmpPos;
		
		tmpPos=MusicInvaders.transform.position;
		tmpPos.x=playerpos.x;
		tmpPos.z-=0.6f;
		if (tmpPos.z<3.4f) {tmpPos.z=3.4f;}
		MusicInvaders.transform.position=tmpPos;
		
		MusicInvaders.renderer.enabled=true;
		Gameover.renderer.enabled=true;
		ShieldBarBorder.hidden=true;
		LifeBarBorder.hidden=true;
		LifeBar.hidden=true;
		ShieldBar.hidden=true;
		pauseButton.hidden=true;
		Camera.main.SendMessage("HideJoystickButtons");

		score.text=string.Empty;
		levelname=Application.loadedLevelName;
		
		BackToMenu=UIButton.create("menu.png","menu.png",0,0);
		BackToMenu.positionFromBottomLeft(0.1f,0.1f);
		BackToMenu.touchDownSound=TouchSound;
		BackToMenu.onTouchUp += delegate(UIButton sender) {
			Application.LoadLevelAsync("Menu");
		};

		NextLevel=UIButton.create("retry.png","retry.png",0,0);
		NextLevel.positionFromBottomRight(0.1f,0.1f);
		NextLevel.touchDownSound=TouchSound;
		// Retry reloads the current scene; in MusicAttack it first copies the retry clip into
		// MusicAttackClip.
		NextLevel.onTouchUp += delegate(UIButton sender) {
			if (Application.loadedLevelName=="MusicAttack") {
				Settings st=Settings.instance;
				st.MusicAttackClip=st.MusicAttackClipRetry;
			}
			Application.LoadLevelAsync(Application.loadedLevelName);

		};
		
	}
}
