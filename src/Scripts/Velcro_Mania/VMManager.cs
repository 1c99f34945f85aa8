using UnityEngine;

public class VMManager : MonoBehaviour {

	/// <summary>
	/// Cannon used to fire hamster and the camera to aim it.
	/// </summary>
	public GameObject m_currentLauncher;
	public Camera m_currentAimCam;
	public GameObject[] m_animatedObjects;
	
	private bool m_useTouch;
	private bool m_useMultiTouch;
	
	/// <summary>
	/// Name of the score text.
	/// </summary>
	public GUIViewText m_scoreText;
	public GUIViewText m_scoreTextDark;
	
	/// <summary>
	/// The prefab to use for instantiating score changes.
	/// </summary>
	public GameObject m_GUIScoreIncrement; 
	
	/// <summary>
	/// Name of the count of lives.
	/// </summary>
	public GUIViewText m_hamsterLives;
	public GUIViewText m_hamsterLivesDark;

	/// <summary>
	/// Name of the time extended texture, in GUIView Object.
	/// </summary>
	public GUIViewTexture m_timeExtendedTexture;
	public GUIViewTexture m_timesUpTexture;
	
	private int m_hamsterLivesVal = 3;
	private int m_incrementNextNum = 500;
	private int m_nextHighScore = 500;
	//Used to determine if the player increased his score in a row without hittin a deathzone
	private float m_scoreLastFail;
	private int m_restSeconds = 60;
	private int m_countDownSeconds = 60;
	
	// The val of the score.
	private int m_scoreVal;
	// Position off screen where the hamster skin is spawned.
	private Vector3 m_offWorldPos = new Vector3(2000, 0, 0);

	// Used to reference the current instantiated object.
	private GameObject m_currentGUIIncrement;
	
	// So we can reuse the instantiated GUI pieces.
	private Texture m_GUIIncrementTexture;
	// How fast the score popups scroll up.
	public float m_GUIScrollSpeed = 0.5f;
	
	// Used to tell the cannon to stop animating on gameover.
	public bool m_failGame;
	// Used to keep track of whether the next hamster can shoot. 
	private bool m_hamsterFlying;
	
	public GUIViewText m_timeText;
	public GUIViewText m_timeTextDark;
	
	// Helosu so that when this countsdown we can increment time
	// withtout resetting the actual time.
	private float m_startTime;
	
	// Seconds counted down to zero;
	private int m_roundedRestSeconds;
	private int m_displaySeconds;
	private int m_displayMinutes;
	// Used to play the low time sound once a second.
	private float m_secondTimer = 1.0f;
	
	// If the game has ended because time has run out, we want the player to finish his flying shot before
	// switching over to then endscreen.
	private bool m_gameEnded;
	// For the hamsters which play the zero point sound on hitting a bad part of the target
	private bool m_alreadyTriggered;
	private float m_endGameTimer = 3.0f;
	public static bool m_hasHamsterSkinEquipped;
	
	private GameObject m_currentHamsterSkin;
	private string m_hamsterSkinName = "none";
	private AudioClipPlayer m_audioClipPlayer;
	
	/// <summary>
	/// State machine, controlling the flow of the game.
	/// </summary>
	private enum GameState {
		Starting,
		Playing,
		WaitingForEnd,
		ShowingEnd
	}
	private GameState m_state;
	
	// Singleton for VMManager.
	private static VMManager m_instance = null;
	
	/// <summary>
	/// Gets the instance of the VMmanager.
	/// </summary>
	/// <returns>
	/// The instance of the class.
	/// </returns>
	public static VMManager GetInstance() {
		return m_instance;
	}
	
	/// <summary>
	/// Whe player has missed shot, play the next one automatically.
	/// </summary>
	public void ShotFailure() {
		m_hamsterFlying = false;
		if (!GameEnded()) {
			// Allow who to fire again after hamster failure.
			m_currentLauncher.GetComponent<VAimCannon>().SetCanFire(true);
		}
	}
	
	/// <summary>
	/// Gets whether this is an ipad or an iPhone as they both require
	/// different mulit touch setups.
	/// </summary>
	/// <returns>
	/// true if multitouch is supported via that device.
	/// </returns>
	public bool UseMultiTouch() {
		return m_useMultiTouch;
	}
	
	/// <summary>
	/// Pitch Change in orignal soundcould be annoying to the user.
	/// </summary>
	private void PlayHiScoreSound() {
		m_audioClipPlayer.PlaySound("ScoreHigh_Once");
	}
	
	/// <summary>
	/// LO score sound.
	/// </summary>
	private void PlayLoScoreSound() {
		m_audioClipPlayer.PlaySound("ScoreLow_Once");
	}
	
	/// <summary>
	/// When hamster hits target, increment the score, and do sounds.
	/// </summary>
	public void IncrementScore(int hitScore) {
		m_audioClipPlayer.PlaySound("HitSound_Once");
		
		// If the user hit a low score play a sad sound, if high play happy one.
		if (hitScore <= 40) {
			Invoke("PlayLoScoreSound", 0.25f);
		}
		else {
			Invoke("PlayHiScoreSound", 0.25f);
		}
		
		// The time has ended.
		if(!m_failGame && m_restSeconds > 0) {
			m_scoreVal += hitScore;
			m_scoreTextDark.DisplayText = m_scoreText.DisplayText = "Score " + m_scoreVal;
			// Tally score in case they get over 900.
			if (m_scoreVal >= AchievementManager.GetInstance().m_achievementDictionary["VelcroPoints"]) {
				AchievementManager.GetInstance().AddAchievementProgress
					("VelcroPoints", 999);
			}
		}
		// They got a score to add 10 more seconds.
		if (m_scoreVal > m_nextHighScore) {
			m_restSeconds += 10;
			m_countDownSeconds += 10;
			// Next time they will need the increment amount of extra score.
			m_nextHighScore = m_incrementNextNum + m_nextHighScore;
			m_timeExtendedTexture.gameObject.SetActive(true);
			m_timeExtendedTexture.Toggle = true;

		}
	}
	
	/// <summary>
	/// Sets the hamster.
	/// </summary>
	/// <param name='val'>
	/// Value.
	/// </param>
	public void SetHamsterFlying(bool val) {
		m_hamsterFlying = val;	
	}
	
	/// <summary>
	/// Sets the can fire on the cannon, can fire when hamster is successfully shot 
	/// after hitting a target or is notified he has missed the target.
	/// </summary>
	public void SetCannonToFire() {
		VAimCannon cannon = m_currentLauncher.GetComponent<VAimCannon>();
		if (!GameEnded()) {
			cannon.SetCanFire(true);
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether device supports touch input.
	/// iphone and ipad only, iphone5 requires one touch, and wifi ipad requires
	/// mutitouch, cannot support both.
	/// </summary>
	/// <returns>
	/// true if use touch input.
	/// </returns>
	public bool UseTouch() {
		return m_useTouch;
	}
	
	/// <summary>
	/// NotifyS the score increment, and sets up a gui dialog image in the direction the hamster 
	/// flew from.
	/// </summary>
	/// <param name="scoreGUI">
	/// Score GU.
	/// </param>
	/// <param name="collisionNormal">
	/// Collision normal. The normal of the plane the hamster hits.
	/// </param>
	public void NotifyScoreIncrement(Texture scoreGUI, Vector3 collisionNormal) {
		if (m_currentGUIIncrement != null) {
			// Destroy if it still exists
			Destroy(m_currentGUIIncrement);
		}
		
		Vector3 spawnPos = VHamsterTracker.GetInstance().transform.forward * 3;
		
		// Instantiate at the hamsters position, dialogs are behind the target.
		m_currentGUIIncrement = Instantiate(m_GUIScoreIncrement, VHamsterTracker.GetInstance().GetHamsterPos() + spawnPos, Quaternion.identity) as GameObject;
		
		// Show the gui yup way that is towards the camera.
		m_currentGUIIncrement.transform.right = -VAimCamera.GetInstance().gameObject.transform.forward.normalized;
		m_currentGUIIncrement.transform.rotation = Quaternion.Euler(0, m_currentGUIIncrement.transform.eulerAngles.y, 0);
		
		// Set the texture.
		m_currentGUIIncrement.renderer.material.mainTexture = scoreGUI;

	}
	
	/// <summary>
	/// Decrements the lives when player hits a death zone by -1.
	/// </summary>
	public void DeathZoneDecrementLives() {
		if (!m_failGame) {
			// Achievements, if user gets less than 10 points and loses a life, he didnt hit anything
			// so can't get the right velcro style.
			m_scoreLastFail = m_scoreVal;
			--m_hamsterLivesVal;
			if (m_hamsterLivesVal > -1) {
				m_hamsterLivesDark.DisplayText = m_hamsterLives.DisplayText = ""+m_hamsterLivesVal;
			}
			if (m_hamsterLivesVal == -1) {
				m_failGame = true;
				VAimCannon cannon = m_currentLauncher.GetComponent<VAimCannon>();
				cannon.LockCannon();
				// If not already in the endscreen, show the GameOverHUD
				if (MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "EndGameScreen") {
					for(int i = 0; i < m_animatedObjects.Length; ++i) {
						m_animatedObjects[i].BroadcastMessage("StopAnimations");
					}
					if(!m_gameEnded) {
						MonoSingleton<GUIViewCore>.Instance.SwitchController("GameOverHUD");
						AudioManager.GetInstance().StopMusic();
						m_audioClipPlayer.PlaySound("Fail_Once");
					}
					// If game has ended, wait for hamster to finish bouncing.
					else {
						// Set to zero so display is not -1 when showing in endgame screen.
						m_hamsterLivesVal = 0;
						ChangeState(GameState.ShowingEnd);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the game, turns on the game objects that need a time to 
	/// gain their renderers after 'VMManager.Start'.
	/// </summary>
	public void ChangeStateToPlaying() {
		if (!m_alreadyTriggered) {
			m_alreadyTriggered = true;
			
			// Start animating the objects
			foreach(GameObject go in m_animatedObjects) {
				go.SetActive(true);
			}
			m_restSeconds = m_countDownSeconds = 60;
			m_startTime = Time.time;
			ChangeState(GameState.Playing);	
			m_timeText.Toggle = m_timeTextDark.Toggle = true;
		}
	}
	
	/// <summary>
	/// Determines whether this instance is a failed game or has ended due
	/// to the time in the game being complete.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is a failed game or time is up in the game
	/// <c>false</c>.
	/// </returns>
	public bool GameEnded() {
		return m_failGame || m_gameEnded;
	}
	public int GetScoreVal() {
		return m_scoreVal;
	}
	public int GetScore() {
		return m_scoreVal;
	}
	public int GetLives() {
		return m_hamsterLivesVal;
	}
	public void SetLives(int lives) {
		m_hamsterLivesVal = lives;
	}
	public GameObject GetHamsterSkin() {
		return m_currentHamsterSkin;
	}
	
	/// <summary>
	/// Awake is called before Initilization of any other script.
	/// </summary>
	/// <sequence>
	/// Purpose is to setup multitoch device type.
	/// </sequence>
	private void Awake() {
		
		// Setup the static instance.
		m_instance = this;
		
		// Used in the lateload method of the render init script, makes sure it only runs once
		// on first initialization.
		m_alreadyTriggered = false;
			
		// Setup the instatiated platform objects
	    if (Application.platform == RuntimePlatform.IPhonePlayer) {
			m_useTouch = true;
			float screenWidthInch = Screen.width/Screen.dpi; 
			// iphone 5
			m_useMultiTouch = screenWidthInch > 5; // careful, this is just a rought estimate        
		}
		else if (Application.platform == RuntimePlatform.Android) {
			m_useTouch = true;
			float screenWidthInch = Screen.width/Screen.dpi; 
			Debug.Log("Screen Width - " + screenWidthInch);
			m_useMultiTouch = screenWidthInch > 5; // tablet if true        
		}
	
	}

	/// <summary>
	/// Sets up the camera, the cannon and the timer display, then checks if a
	/// hamster skin has been equipped and loads it.
	/// </summary>
	void Start() {
		Time.timeScale = 1.0f;
		
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		
		// Hide the timer.
		m_timeText.Toggle = m_timeTextDark.Toggle = false;
		
		// Set the fixedTransform of the camera as the cannon.
		m_currentAimCam.GetComponent<VAimCamera>().SetAttachObject(
			m_currentLauncher.GetComponent<VAimCannon>().GetCannonBase());
		m_currentLauncher.GetComponent<VAimCannon>().SetCanFire(true);
		
		MonoSingleton<GUIViewCore>.Instance.ObserverCamera = m_currentAimCam;
		
		// Do inital settings.
		m_gameEnded = false;
		
		m_state = GameState.Starting;
		
		// Check for a hamster skin equiped.
		CheckShouldLoadAssets();
	}
	
	/// <summary>
	/// Checks the should load assets.
	/// </summary>
	private void CheckShouldLoadAssets() {
		// Load the hamster for the corner of the view.
		m_hamsterSkinName = StatManager.GetInstance().GetCurrentHamsterSkin();
		if (m_hamsterSkinName != "none") {
			AssetFactory.AssetsGroupNeeded assetGroup = new AssetFactory.AssetsGroupNeeded();
			m_hasHamsterSkinEquipped = true;
			// Load the equipped skin
			assetGroup.AddAssetToList(AssetFactory.RegisteredAssetTypes.HamsterSkins, m_hamsterSkinName, m_hamsterSkinName);
			AssetFactory.Instance.LoadAssetGroup(assetGroup, LoadAssets, null);
		}
	}
	
	/// <summary>
	/// Loads the assets.
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	private void LoadAssets(object obj)
	{
		// Load the Equipped skin, and set a slot before.
		if(m_hasHamsterSkinEquipped) {
			GameObject clone = AssetFactory.Instance.Instantiate(
				AssetFactory.RegisteredAssetTypes.HamsterSkins,
				m_hamsterSkinName, 
				m_hamsterSkinName);
			
			clone.transform.position = m_offWorldPos;
			m_currentHamsterSkin = clone.transform.GetChild(0).gameObject;
			m_currentHamsterSkin.GetComponent<HamsterModelObjects>().GetModelObjects();
			m_currentHamsterSkin.transform.parent = null; 
			
			// Change the layers to 0, orginator class has additional scripts and cameras.
			m_currentHamsterSkin.layer = 0;
			m_currentHamsterSkin.tag = "Hamster";
			MoveToLayer(m_currentHamsterSkin.transform, 0);
		}
			
		// Jump to CannonHamsterController class, and makes sure that this objet is 
		// always moving and doesn't have Animation.CullingType.BasedOnRenderers set
		// because he is always in player view.
		m_currentLauncher.GetComponent<VAimCannon>().SetHamsterSkin(m_currentHamsterSkin);
	}
	
	//This function will set the layer to every child of the transform.
	private void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
            MoveToLayer(child, layer);
    }
	
	private void ChangeState(GameState state) {
		switch(state) {
		case GameState.Playing:
			
			// Only do ads when playing is initially intitialized, otherwise cannot use this GUIScreen
			// due to the bug which holds any activated GUIScreen down below the next given one.
			if (AdMobManager.Instance != null) {
				// Force hide the admob banner.
				AdMobManager.Instance.HideBannerAd();
			}
		
			break;
		case GameState.WaitingForEnd:
			m_gameEnded = true;

			m_currentLauncher.GetComponent<VAimCannon>().LockCannon();
			m_audioClipPlayer.PlaySound("TimesUp_Once");
			m_timesUpTexture.gameObject.SetActive(true);
			m_currentLauncher.GetComponent<VAimCannon>().LockCannon();
			
			break;
		case GameState.ShowingEnd:
			// Stop Velcro Mania animations.
			for(int i = 0; i < m_animatedObjects.Length; ++i) {
				m_animatedObjects[i].BroadcastMessage("StopAnimations");
			}
			MonoSingleton<GUIViewCore>.Instance.SwitchController("EndGameScreen");
			// Won the game coins and winning sounds, final dialog box (updates scoreboards and achievements.
			AudioManager.GetInstance().StopMusic();
			m_audioClipPlayer.PlaySound("HappyMusic");
			break;
		default:
			break;
		}
		m_state = state;
	}
	
	/// <summary>
	/// This method handles the achievement which involves scoring high consecutive points.
	/// Iterated every second.
	/// </summary>
	private void Update() {
		// Tally high score powerup if it is too late to do so in score() method
		if (m_scoreVal - m_scoreLastFail > AchievementManager.GetInstance().m_achievementDictionary["VelcroConsecutivePoints"]) {
			AchievementManager.GetInstance().AddAchievementProgress("VelcroConsecutivePoints", 999);
		}
		
		// Slide the scores up the screen.
		if (m_currentGUIIncrement != null) {
			m_currentGUIIncrement.transform.position += Vector3.up * Time.deltaTime * m_GUIScrollSpeed;
			// Destroy after a certain time to clean up.
			Destroy(m_currentGUIIncrement.gameObject, 2);
		}
		
		switch(m_state) {
		case GameState.Playing:
			if (!m_failGame) {
				// Count down the seconds.
				float t = Time.time - m_startTime;
				// Cumilative gemae timer is added to if hit a good points.
				if (m_restSeconds > 0 && !m_failGame) {
					m_restSeconds = m_countDownSeconds - (int)t; 
				}
				m_roundedRestSeconds = Mathf.CeilToInt(m_restSeconds);
		
				// Convert the seconds into a string out of minutes:seconds
				m_displaySeconds = m_roundedRestSeconds % 60; 
				m_displayMinutes = m_roundedRestSeconds/60;
		
				m_timeTextDark.DisplayText = m_timeText.DisplayText = string.Format("{0:0}:{1:00}", m_displayMinutes, m_displaySeconds);
				
				// Play iterating seconds sound.
				if (m_displaySeconds <= 10) {
					m_secondTimer -= Time.deltaTime;
					if (m_secondTimer < 0) {
						m_audioClipPlayer.PlaySound("TimeLow_Once");
						m_secondTimer = 1;
					}
				}
				if (m_restSeconds == 0) {
					// No more time has ended the level, should not be able to play but to let hamster land.
					ChangeState(GameState.WaitingForEnd);
				}
			}
			else {
				// No more lives lock the cannon.
				VAimCannon cannon = m_currentLauncher.GetComponent<VAimCannon>();
				cannon.LockCannon();
			}
			break;
		case GameState.WaitingForEnd:
			// Wait for hamster to land.
			m_endGameTimer -= Time.deltaTime;
			if (m_endGameTimer < 0 && !m_hamsterFlying && !m_failGame) {
				ChangeState(GameState.ShowingEnd);
			}
			break;
		case GameState.ShowingEnd:
			// Game has ended no more animations.
			break;
		}
	
	}

}
