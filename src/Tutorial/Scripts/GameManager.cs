/*
 * Runs one hole of play as a scene-wide singleton. Awake chooses title, normal or endless-pepper
 * mode from inspector flags and spawns the launcher, drop area and every camera prefab; Start
 * places the cannon, reads the hole's stroke and time pars, and hides all gameplay cameras so play
 * opens on the fly-through. Shot and putt results bank pending coins, store the next position and
 * start a swipe on BaseScreenTransition, recording its kind in m_cameraTransitionType.
 * HandleMidCameraTransition and HandleEndCameraTransition act on that kind, and EndGame turns the
 * final stroke count into a golf result and tally scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Spawned as the putting hamster at m_nextShotPos by HandleMidCameraTransition whenever play
    /// moves onto the green.
    /// </summary>
    public GameObject m_hamsterPuttPrefab;
    public GameObject m_launcherPrefab;
    /// <summary>
    /// Each camera prefab is instantiated once in Awake at this object's pose; the rest of the
    /// class reaches the live instances through each camera class's GetInstance, not through these
    /// fields.
    /// </summary>
    public Camera m_aimCameraPrefab;
    public Camera m_followCameraPrefab;
    public Camera m_pipeCameraPrefab;
    public Camera m_rotationCameraPrefab;
    public Camera m_freeLookCameraPrefab;
    public Camera m_flyThroughCameraPrefab;
    public Camera m_eventCameraPrefab;
    public Camera m_dramaCatPrefab;
    /// <summary>
    /// Also instantiated in Awake, then deactivated in Start through GUICamera.GetInstance along
    /// with the gameplay cameras.
    /// </summary>
    public Camera m_GUICamera;
    /// <summary>
    /// Handed to FlythroughCamera at the end of Awake, after the fly-through camera has been
    /// spawned.
    /// </summary>
    public AnimationClip m_flyThroughAnimClip;
    public GameObject m_GUIStarCountPrefab;
    /// <summary>
    /// Instantiated by SwitchFromFlythroughToCannon on the title screen once the initial tutorial
    /// has been shown, parented beside the HUD.
    /// </summary>
    public GameObject m_practiceTexurePrefab;
    public GameObject m_TSTimerPrefab;

    public int m_numberOfLives = 3;

    /// <summary>
    /// Read in Start only for normal holes, so both stay 0 on the title screen. A stored stroke par
    /// that parses to 0 falls back to 3; the time par feeds CalculateTimeScore and the
    /// hole-completed event.
    /// </summary>
    private int m_holePar, m_timePar;
    public string m_holeName;

    /// <summary>
    /// Set in the inspector; the cannon is placed at this object's own transform in Start.
    /// </summary>
    public Transform m_puttingSpawnPoint;
    /// <summary>
    /// Spawned with the launcher in Awake for title and normal holes and destroyed by
    /// DropzoneToCannon.
    /// </summary>
    public GameObject m_dropAreaPrefab;
    /// <summary>
    /// When set, Awake makes the "MovieCap" object's controller the GUI start controller and Start
    /// stops the music.
    /// </summary>
    public bool m_makingVideo;
    /// <summary>
    /// Awake checks this flag before m_isEndlessPepper, so the title mode wins if both are set.
    /// </summary>
    public bool m_isTitleScreen;
    public bool m_isEndlessPepper;
    /// <summary>
    /// On the title screen, WaterDeathFollowCam triggers this zone with the follow target instead
    /// of switching cameras.
    /// </summary>
    public EventZone m_titleScreenDeathZone;

    public GameObject m_endTextPrefab;

    /// <summary>
    /// EndGame picks one of these from strokes relative to par and hands it to HUD.SpawnEndTexture.
    /// </summary>
    public Texture m_parTexture;
    public Texture m_EagleTexture;
    public Texture m_BirdieTexture;
    public Texture m_albatrossTexture;
    public Texture m_bogeyTexture;
    public Texture m_doubleBogey;
    public Texture m_tripleBogey;
    public Texture m_holeInOneTexture;
    public Texture m_condorTexture;

    /// <summary>
    /// Stays null when no result branch in EndGame matches, and then no end texture is spawned.
    /// </summary>
    private Texture m_currentTexture;

    /// <summary>
    /// Inspector-set item stock. The Decrement*Count methods spend from it, and Start snapshots the
    /// opening counts so EndGame can report how many were used.
    /// </summary>
    public int m_numberOfParachutes;
    public int m_numberOfJalapenos;
    public int m_numberOfRockets;
    public int m_numberOfGlues;

    /// <summary>
    /// "none" means nothing equipped; CheckShouldLoadAssets overwrites these with StatManager's
    /// current choices.
    /// </summary>
    private string m_hatName = "none";
    private string m_trailName = "none";
    private string m_hamsterSkinName = "none";

    private GameObject m_currentHat;
    private GameObject m_currentTrail;
    private GameObject m_currentHamsterSkin;

    /// <summary>
    /// Static, so they outlive this instance; this class only ever sets them to true. An equipped
    /// skin also suppresses the end-of-hole score sound in EndGame.
    /// </summary>
    public static bool m_hasHatEquipped;
    public static bool m_hasTrailEquipped;
    public static bool m_hasHamsterSkinEquipped;

    /// <summary>
    /// Per-hole inspector switches. SwitchFromFlythroughToCannon and HandleEndCameraTransition
    /// check them against StatManager's "has shown" records. m_displayLookCamTutorial additionally
    /// lets free-look and cannon firing continue while a tutorial object is active.
    /// </summary>
    public bool m_displayBackspinTutorial;
    public bool m_displayAvoidObstaclesTutorial;
    public bool m_displayPepperTutorial;
    public bool m_displayParachuteTutorial;
    public bool m_displayAimingHintTutorial;
    public bool m_displayLookCamTutorial;
    public bool m_displayKrabKillTutorial;
    public bool m_displayKatKillTutorial;
    public bool m_displayShortcutTutorial;
    public bool m_displayHurtleKillTutorial;

    /// <summary>
    /// Newly loaded cosmetic assets are parked here by LoadAssets, 2000 units along x.
    /// </summary>
    private Vector3 m_offWorldPos = new Vector3(2000, 0, 0);

    /// <summary>
    /// Created in Awake only for title and normal holes, so it stays null in endless-pepper mode
    /// and GetCannon then returns null.
    /// </summary>
    private GameObject m_currentLauncher;
    /// <summary>
    /// The hamster on the green; SWITCH_PUTTING_TO_CANNON reads its position and then destroys it.
    /// </summary>
    private GameObject m_currentHamsterPutt;
    private GameObject m_currentGUIStarCount;
    private GameObject m_currentDropArea;
    /// <summary>
    /// Whichever hamster was last registered through SetCurrentHamster; EndGame freezes its
    /// rigidbody and broadcasts the victory animation to it.
    /// </summary>
    private GameObject m_currentHamster;

    /// <summary>
    /// Stroke counts for each result, computed from the par in EndGame. For example, par 4 gives
    /// Condor 0, DoubeEagle 1, Eagle 2, Birdie 3, Bogey 5, DoubleBogey 6 and TripleBogey 7.
    /// </summary>
    private int m_Condor, m_DoubeEagle, m_Eagle, m_Birdie, m_Bogey, m_DoubleBogey, m_TripleBogey;

    private bool m_showFailGUI;
    /// <summary>
    /// Set by EndGame; afterwards RestorePreviousCamera and ShotSuccessful return without acting.
    /// </summary>
    private bool m_showSuccessGUI;
    /// <summary>
    /// Set by EndGame. It freezes IncrementScore and is required for CourseEnded to report true.
    /// </summary>
    private bool m_gameEnded;
    /// <summary>
    /// Set by ShotSuccessfulOnGreen; this class never clears it.
    /// </summary>
    private bool m_isPutting;

    private string m_finishText;
    private int m_finishScore;

    /// <summary>
    /// The homing enemy registered by ActivateTrackingCat. Failed-shot transitions send it home
    /// instantly unless it is exploding, and cannon-bound transitions end by telling it to begin
    /// the chase again.
    /// </summary>
    private GameObject m_activatedCat;

    private bool m_timerEnabled;

    private int m_timerScore;

    private int m_timeElapsed;
    /// <summary>
    /// Accumulates Time.deltaTime in Update while the timer is enabled; all displayed and scored
    /// times derive from this value, not from m_startTime.
    /// </summary>
    private float m_currentTime;
    private float m_startTime;
    /// <summary>
    /// Same whole-second floor as m_timeElapsed; CalculateTimeScore subtracts it from the time par.
    /// </summary>
    private int m_seconds;
    private string m_formattedTime;

    /// <summary>
    /// Clip name chosen by EndGame and played by PlayScoreSound after an Invoke delay; null means
    /// no sound.
    /// </summary>
    private string m_scoreSound;

    /// <summary>
    /// Coins picked up but not yet banked into StatManager. m_oldCoin holds the stored count from
    /// when the first coin of the batch arrived, so the HUD can show m_oldCoin + m_coinUpdate
    /// before banking.
    /// </summary>
    private int m_coinUpdate;
    private int m_oldCoin;

    /// <summary>
    /// Static; read as the death position in the death events that ShotFailure and PuttFailure log.
    /// </summary>
    public static Vector3 m_lastHamsterPos;

    /// <summary>
    /// Stroke count, starting at 1 for the opening shot. Each transition that puts a new shot in
    /// play adds one, so EndGame sees 1 for a hole in one.
    /// </summary>
    private int m_scoreVal = 1;

    private int m_startingNumOfPeppers;
    private int m_startingNumOfParachutes;
    private int m_startingNumOfGlues;

    /// <summary>
    /// Destroyed the first time play moves onto the green (SUCCESSFUL_SHOT_TO_PUTTING).
    /// </summary>
    public GameObject[] m_objectsToDestroyWhenPutting;

    /// <summary>
    /// The swipe kind in progress. It is written when BeginTransition accepts a swipe (or directly
    /// in TransitionToEndOfFlythrough), and it stays set until the next one, so both handlers act
    /// on the most recent kind.
    /// </summary>
    CameraTransitionType m_cameraTransitionType;

    /// <summary>
    /// Where the cannon or putting hamster goes next. m_groundTestDir, the ground normal for cannon
    /// placement, is only written by ShotSuccessful, so SWITCH_PUTTING_TO_CANNON reuses the last
    /// fairway normal.
    /// </summary>
    private Vector3 m_nextShotPos = Vector3.zero;
    private Vector3 m_groundTestDir = Vector3.zero;
    /// <summary>
    /// Captured once in Start; later resolution changes are not picked up.
    /// </summary>
    private Vector2 m_screenSize = Vector2.zero;

    /// <summary>
    /// Set only on iPhone and Android; other platforms use the mouse. Multi-touch is chosen when
    /// the screen is wider than 5 inches, for example 1536 px at 264 dpi ≈ 5.8 in.
    /// </summary>
    private bool m_useTouch;
    private bool m_useMultiTouch;

    private BaseScreenTransition m_baseScreenTransition;

    /// <summary>
    /// Each coin raises the pitch offset by m_coinPitchAdjustment and rearms a m_coinPitchInterval
    /// timer; Update zeroes the offset once that timer goes below 0. Three coins within a second
    /// therefore give an offset of 0.3.
    /// </summary>
    public float m_coinPitchAdjustment = 0.1f;
    public float m_coinPitchInterval = 1f;
    private float m_coinCollectPitchOffset = 0.0f;
    private float m_lastCoinCollectedTimer;
    private GameObject m_currentTutorialObj;

    /// <summary>
    /// Press duration used to tell a tap (under m_freeLookTapTime, 0.15 s) from a hold.
    /// m_initialTouchPos is where the press began, and both the raycast and the drag distance are
    /// measured from it.
    /// </summary>
    private float m_freeLookTouchTime;
    private float m_freeLookTapTime = 0.15f;
    private Vector2 m_initialTouchPos = Vector3.zero;
    /// <summary>
    /// Cleared whenever the cannon is placed at a new spot, so the first free-look there ignores
    /// useOld and starts a fresh view.
    /// </summary>
    private bool m_hasFreeLookedThisPosition;

    private GameType m_gameType;
    /// <summary>
    /// Assigned in Awake, so the most recently awakened GameManager is the one GetInstance returns.
    /// </summary>
    private static GameManager m_instance = null;

    /// <summary>
    /// A non-null tutorial blocks cannon firing every frame in Update and blocks free-look, unless
    /// the look-cam tutorial flag is set.
    /// </summary>
    public void SetCurrentTutorial(GameObject tutorial)
    {
        m_currentTutorialObj = tutorial;
    }

    /// <summary>
    /// Needs SetCurrentTutorial to have been given an object first; it forwards the call by message
    /// name.
    /// </summary>
    public void AdvanceTutorial()
    {
        m_currentTutorialObj.SendMessage("AdvanceTutorial");
    }

    public bool IsInTutorial()
    {
        return m_currentTutorialObj != null;
    }

    public bool IsViolenceEnabled()
    {
        return PlayerPrefsX.GetBool("ViolenceEnabled");
    }

    public float GetCollectPitchOffset()
    {
        return m_coinCollectPitchOffset;
    }

    /// <summary>
    /// Called for each coin pickup; raises the pitch step and restarts the decay window tracked in
    /// Update.
    /// </summary>
    public void CoinTriggered()
    {
        m_coinCollectPitchOffset += m_coinPitchAdjustment;
        m_lastCoinCollectedTimer = m_coinPitchInterval;
    }

    /// <summary>
    /// Names each swipe as source-to-destination. HandleMidCameraTransition and
    /// HandleEndCameraTransition branch on it to decide what to spawn, move or enable.
    /// </summary>
    enum CameraTransitionType
    {
        FLYTHROUGH_TO_PIPE,
        FLYTHROUGH_TO_END,
        START_GAME_PIPE_TO_CANNON,

        SUCCESSFUL_SHOT_TO_CANNON,
        SUCCESSFUL_SHOT_TO_PUTTING,
        SUCCESSFUL_PUTT_TO_PUTTING,

        FAIL_SHOT_TO_CANNON,
        FAIL_SHOT_TO_PUTTING,

        SWITCH_PUTTING_TO_CANNON,
        TS_TO_CANNON
    }

    /// <summary>
    /// Chosen once in Awake from m_isTitleScreen and m_isEndlessPepper; most lifecycle methods
    /// branch on it.
    /// </summary>
    enum GameType
    {
        PlayableTitle,
        Normal,
        EndlessPepper
    }

    public bool GetIsMakingMovie()
    {
        return m_makingVideo;
    }

    public bool ShouldDisplayParachuteTutorial()
    {
        return m_displayParachuteTutorial;
    }

    public bool ShouldDisplayPepperTutorial()
    {
        return m_displayPepperTutorial;
    }

    public bool ShouldDisplayBackSpinTutorial()
    {
        return m_displayBackspinTutorial;
    }

    public Boolean ShouldDisplayKatKillTutorial()
    {
        return m_displayKatKillTutorial;
    }

    public bool ShouldDisplayHurtleKillTutorial()
    {
        return m_displayHurtleKillTutorial;
    }

    public Vector2 GetScreenSize()
    {
        return m_screenSize;
    }

    public int GetNumParachutes()
    {
        return m_numberOfParachutes;
    }

    public int GetNumJalapenos()
    {
        return m_numberOfJalapenos;
    }

    public int GetNumRockets()
    {
        return m_numberOfRockets;
    }

    public int GetNumGlues()
    {
        return m_numberOfGlues;
    }

    public void ChangeLevel(string levelName)
    {
        SceneTransition.GetInstance().FadeToLoad(levelName, false);
    }

    /// <summary>
    /// Returns null until some GameManager has run Awake.
    /// </summary>
    public static GameManager GetInstance()
    {
        return m_instance;
    }

    /// <summary>
    /// Needs a launcher, which Awake creates only for title and normal holes.
    /// </summary>
    public Vector3 GetCannonPosition()
    {
        return m_currentLauncher.transform.position;
    }

    public void ActivateTrackingCat(GameObject cat)
    {
        m_activatedCat = cat;
    }

    public Camera GetCurrentCamera()
    {
        return m_baseScreenTransition.GetCurrentCamera();
    }

    public AimCannon GetCannon()
    {
        if (m_currentLauncher != null)
        {
            return m_currentLauncher.GetComponent<AimCannon>();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Sends the cat home but keeps the reference, so later cannon-bound transitions still call
    /// BeginChase on it.
    /// </summary>
    public void DeactivateTrackingCat()
    {
        if (m_activatedCat != null)
        {
            m_activatedCat.GetComponent<HomingEnemy>().ReturnHome();
        }
    }

    /// <summary>
    /// Stops the cannon firing until SetToFire or a cannon-bound transition enables it again.
    /// </summary>
    public void EatCannon(Transform attach)
    {
        GetCannon().SetCanFire(false);
    }

    public void SetToFire()
    {
        GetCannon().SetCanFire(true);
    }

    public bool UseTouch()
    {
        return m_useTouch;
    }

    public bool UseMultiTouch()
    {
        return m_useMultiTouch;
    }

    /// <summary>
    /// Returns false and does nothing during a swipe or while a non-look-cam tutorial is active.
    /// Otherwise it cuts instantly to free-look from the aim camera's transform; the first use at a
    /// cannon position forces a fresh view whatever useOld says, and later uses pass useOld
    /// through.
    /// </summary>
    public bool SwitchToFreeLookCamera(bool useOld)
    {
        if (!m_baseScreenTransition.IsTransitioning())
        {
            if (m_currentTutorialObj == null || m_displayLookCamTutorial)
            {
                if (!m_hasFreeLookedThisPosition)
                {
                    m_hasFreeLookedThisPosition = true;
                    FreeLookCamera.GetInstance().EnableFreeLookCamera(AimCamera.GetInstance().transform, false);
                }
                else
                {
                    FreeLookCamera.GetInstance().EnableFreeLookCamera(AimCamera.GetInstance().transform, useOld);
                }
                m_baseScreenTransition.InstantTransition(FreeLookCamera.GetInstance().camera);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The drama camera starts from the current camera's position and facing, so the cut does not
    /// jump.
    /// </summary>
    public void SwitchToDramaCatCamera(GameObject target, bool frameHamster = false)
    {
        DramaCatCamera.GetInstance().ActivateDramaCamera(target, GetCurrentCamera().transform.position, GetCurrentCamera().transform.forward, frameHamster);
        m_baseScreenTransition.InstantTransition(DramaCatCamera.GetInstance().camera);
    }

    /// <summary>
    /// If the aim camera is hidden, it starts a star swipe to it and records TS_TO_CANNON so the
    /// mid handler enables firing. If the aim camera is already showing, firing is enabled at once.
    /// A swipe that BeginTransition refuses leaves everything unchanged.
    /// </summary>
    public void TSCamTransition()
    {
        if (!AimCamera.GetInstance().gameObject.activeSelf)
        {
            if (m_baseScreenTransition.BeginTransition(AimCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.STAR))
            {
                HandleStartCameraTransition(CameraTransitionType.TS_TO_CANNON);
            }
        }
        else
        {
            SetToFire();
        }
    }

    /// <summary>
    /// Does nothing once the hole has ended. Otherwise it cuts back to the previous camera. Landing
    /// on the aim camera only records FAIL_SHOT_TO_CANNON for a later handler call, and when the
    /// cannon is not in use on the green, putting is re-enabled.
    /// </summary>
    public void RestorePreviousCamera()
    {
        if (m_showSuccessGUI)
        {
            return;
        }

        m_baseScreenTransition.InstantPreviousTransition();

        if(AimCamera.GetInstance().gameObject.activeInHierarchy)
        {
            HandleStartCameraTransition(CameraTransitionType.FAIL_SHOT_TO_CANNON);
        }

        if (!AimCamera.GetInstance().IsUsingCannon() && Putting.GetInstance() != null)
        {
            Putting.GetInstance().SetPuttingEnabled(true);
        }
    }

    public void InstantSwitchToAimCam()
    {
        SetToFire();
        m_baseScreenTransition.InstantTransition(AimCamera.GetInstance().camera);
    }

    /// <summary>
    /// Waits one second, then cuts to the aim camera and enables firing; see DelayTSTransition.
    /// </summary>
    public void DelaySwitchToAimCam()
    {
        StartCoroutine(DelayTSTransition());
    }

    public IEnumerator DelayTSTransition()
    {
        yield return new WaitForSeconds(1f);
        m_baseScreenTransition.InstantTransition(AimCamera.GetInstance().camera);
        SetToFire();
    }

    public void SwitchToEventCamera(GameObject target, Vector3 initialPos, bool remainStatic, int priority = 0, GameObject zone = null)
    {
        EventCamera.GetInstance().ActivateEventCamera(target, initialPos, remainStatic, priority, zone);
        m_baseScreenTransition.InstantTransition(EventCamera.GetInstance().camera);
    }

    /// <summary>
    /// Coins are banked before the early return, so they count even when this putt ended the hole.
    /// </summary>
    public void SuccessfulPutt(bool stillOnGreen = true)
    {
        UpdateCoinCount();

        if(HoleController.GetInstance().GameEnded())
        {
            return;
        }

        // On the green there is no swipe: it cuts instantly and runs the record, mid and end steps
        // back to back, which adds a stroke and disables the item buttons. The aim camera then
        // snaps to the follow camera's pose and blends toward the hole. Leaving the green uses a
        // star swipe back to the cannon instead.
        if (stillOnGreen)
        {
            m_baseScreenTransition.InstantTransition(AimCamera.GetInstance().camera);
            HandleStartCameraTransition(CameraTransitionType.SUCCESSFUL_PUTT_TO_PUTTING);
            Putting.GetInstance().SetPuttingEnabled(true);
            GetInstance().HandleMidCameraTransition();
            GetInstance().HandleEndCameraTransition();
            AimCamera.GetInstance().SnapTransform(FollowCamera.GetInstance().transform.position, FollowCamera.GetInstance().transform.forward);
            AimCamera.GetInstance().BlendFromFollow(Putting.GetInstance().GetToHole());
        }
        else
        {
            if (m_baseScreenTransition.BeginTransition(AimCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.STAR))
            {
                HandleStartCameraTransition(CameraTransitionType.SWITCH_PUTTING_TO_CANNON);
            }
        }
    }

    /// <summary>
    /// Logs the death, removes a life and, unless that ended the game, starts a death swipe that
    /// respawns the putting hamster at m_nextShotPos.
    /// </summary>
    public void PuttFailure()
    {
        UpdateCoinCount();

        if (FlurryManager.Instance != null)
        {
            // Both stay zero when no Putting instance exists.
            Vector3 launchPos = Vector3.zero;
            Vector3 launchVelocity = Vector3.zero;
            if (Putting.GetInstance() != null)
            {
                launchPos = Putting.GetInstance().GetStartingPuttPosition();
                launchVelocity = Putting.GetInstance().GetLastShotVelocity();
            }

            // Readable event: level, death and launch positions as "x:, y:, z:" text, and "Yes"
            // for putting.
            Dictionary<string, string> deathsWithParameters = new Dictionary<string, string>();
            deathsWithParameters.Add("Level", Application.loadedLevelName);
            deathsWithParameters.Add("Death Position", "x:" + m_lastHamsterPos.x + ", y:" + m_lastHamsterPos.y + ", z:" + m_lastHamsterPos.z);
            deathsWithParameters.Add("Launch Position", "x:" + launchPos.x + ", y:" + launchPos.y + ", z:" + launchPos.z);
            deathsWithParameters.Add("Was Putting?", "Yes");
            FlurryManager.Instance.LogEventWithParams("Death", deathsWithParameters);

            Dictionary<string, string> paramsD = new Dictionary<string, string>();
            // Packed event with eleven comma-separated fields: launch x,y,z, death x,y,z, level
            // name, 1 for putting (ShotFailure writes 0), then launch velocity x,y,z.
            paramsD.Add("DeathsInfo", string.Empty + launchPos.x + "," + launchPos.y + "," + launchPos.z + "," +
                                                        m_lastHamsterPos.x + "," + m_lastHamsterPos.y + "," + m_lastHamsterPos.z + "," +
                                                        Application.loadedLevelName + "," + 1 + "," + 
                                                        launchVelocity.x + "," + launchVelocity.y + "," + launchVelocity.z);
            FlurryManager.Instance.LogEventWithParams("Deaths", paramsD);
        }

        // Once HamsterLife reports the game failed, no swipe starts here.
        HamsterLife.GetInstance().DecrementLives();
        if(HamsterLife.GetInstance().GameFailed())
        {
            return;
        }

        if (m_baseScreenTransition.BeginTransition(AimCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.DEATH))
        {
            HandleStartCameraTransition(CameraTransitionType.FAIL_SHOT_TO_PUTTING);
        }
    }

    /// <summary>
    /// Ignored once the hole has ended or the hole was hit. Otherwise it stores the landing point
    /// and ground normal for the cannon move done mid-swipe.
    /// </summary>
    public void ShotSuccessful(Vector3 nextPos, Vector3 groundNormal)
    {
        UpdateCoinCount();

        if (m_showSuccessGUI || HoleController.m_hitHole)
        {
            return;
        }

        m_nextShotPos = nextPos;
        m_groundTestDir = groundNormal;

        if (m_baseScreenTransition.BeginTransition(AimCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.STAR))
        {
            HandleStartCameraTransition(CameraTransitionType.SUCCESSFUL_SHOT_TO_CANNON);
        }
    }

    /// <summary>
    /// Sets the putting flag and uses the given transform's position as the spot where the putting
    /// hamster spawns.
    /// </summary>
    public void ShotSuccessfulOnGreen(Transform nextShotPos)
    {
        UpdateCoinCount();

        m_isPutting = true;
        m_nextShotPos = nextShotPos.position;
        if (m_baseScreenTransition.BeginTransition(AimCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.STAR))
        {
            HandleStartCameraTransition(CameraTransitionType.SUCCESSFUL_SHOT_TO_PUTTING);
        }
    }

    /// <summary>
    /// Same flow as PuttFailure, but the launch position is the cannon's and the putting field is
    /// 0. It needs a launcher even to build the log entries.
    /// </summary>
    public void ShotFailure()
    {
        UpdateCoinCount();

        if (FlurryManager.Instance != null)
        {
            Dictionary<string, string> deathsWithParameters = new Dictionary<string, string>();
            deathsWithParameters.Add("Level", Application.loadedLevelName);
            deathsWithParameters.Add("Death Position", "x:" + m_lastHamsterPos.x + ", y:" + m_lastHamsterPos.y + ", z:" + m_lastHamsterPos.z);
            deathsWithParameters.Add("Launch Position", "x:" + m_currentLauncher.transform.position.x + ", y:" + m_currentLauncher.transform.position.y + ", z:" + m_currentLauncher.transform.position.z);
            deathsWithParameters.Add("Was Putting?", "No");
            FlurryManager.Instance.LogEventWithParams("Death", deathsWithParameters);
            // Velocity of the cannon's last shot, written as the last three fields of the packed
            // event.
            Vector3 launchVelocity = m_currentLauncher.GetComponent<AimCannon>().GetLastShotVelocity();

            Dictionary<string, string> paramsD = new Dictionary<string, string>();
            paramsD.Add("DeathsInfo", string.Empty + m_currentLauncher.transform.position.x + "," + m_currentLauncher.transform.position.y + "," + m_currentLauncher.transform.position.z + "," +
                                                        m_lastHamsterPos.x + "," + m_lastHamsterPos.y + "," + m_lastHamsterPos.z + "," +
                                                        Application.loadedLevelName + "," + 0 + "," +
                                                        launchVelocity.x + "," + launchVelocity.y + "," + launchVelocity.z);
            FlurryManager.Instance.LogEventWithParams("Deaths", paramsD);
        }

        HamsterLife.GetInstance().DecrementLives();
        if (HamsterLife.GetInstance().GameFailed())
        {
            return;
        }

        if (m_baseScreenTransition.BeginTransition(AimCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.DEATH))
        {
            HandleStartCameraTransition(CameraTransitionType.FAIL_SHOT_TO_CANNON);
        }
    }

    public void UpdateShotPos(Transform nextShotPos)
    {
        m_nextShotPos = nextShotPos.position;
    }

    /// <summary>
    /// Copies the current camera's pose first, so the cut to the follow camera starts where the
    /// view already was.
    /// </summary>
    public void EnableFollowCam(GameObject targetHamster, bool startStatic = false)
    {
        FollowCamera.GetInstance().transform.position = GetCurrentCamera().transform.position;
        FollowCamera.GetInstance().transform.rotation = GetCurrentCamera().transform.rotation;
        FollowCamera.GetInstance().GetComponent<FollowCamera>().SetTarget(targetHamster, startStatic);
        EventCamera.GetInstance().ResetPriority();
        m_baseScreenTransition.InstantTransition(FollowCamera.GetInstance().camera);
    }

    /// <summary>
    /// Title screen: the death zone handles the hamster. Normal: cut to the follow camera at the
    /// current pose. Endless pepper: no action.
    /// </summary>
    public void WaterDeathFollowCam()
    {
        switch (m_gameType)
        {
            case GameType.PlayableTitle:
                m_titleScreenDeathZone.TriggerEvent(FollowCamera.GetInstance().GetFollowTarget());
                break;
            case GameType.Normal:
                FollowCamera.GetInstance().transform.position = GetCurrentCamera().transform.position;
                FollowCamera.GetInstance().transform.rotation = GetCurrentCamera().transform.rotation;
                m_baseScreenTransition.InstantTransition(FollowCamera.GetInstance().camera);
                break;
            case GameType.EndlessPepper:
                break;
        }
    }

    /// <summary>
    /// Resets the next shot position to this object's transform, which is where the cannon was
    /// first placed, and removes the drop area.
    /// </summary>
    public void DropzoneToCannon()
    {
        m_nextShotPos = transform.position;
        Destroy(m_currentDropArea);

        m_currentLauncher.GetComponent<AimCannon>().RotateToFirstShot();
    }

    /// <summary>
    /// Records FLYTHROUGH_TO_END directly; the mid step then jumps the fly-through to its end, and
    /// the end step calls StartGame. Endless pepper skips this.
    /// </summary>
    public void TransitionToEndOfFlythrough()
    {
        switch (m_gameType)
        {
            case GameType.PlayableTitle:
            case GameType.Normal:
                if (m_baseScreenTransition.BeginTransition(FlythroughCamera.GetInstance().camera, BaseScreenTransition.SwipeShape.STAR))
                {
                    m_cameraTransitionType = CameraTransitionType.FLYTHROUGH_TO_END;
                }
                break;
            case GameType.EndlessPepper:
                break;
        }
    }

    /// <summary>
    /// Title screen: once the initial tutorial has been seen, it adds the practice overlay, shows
    /// the HUD and enables firing; otherwise it opens the initial tutorial.
    /// </summary>
    public void SwitchFromFlythroughToCannon()
    {
        switch (m_gameType)
        {
            case GameType.PlayableTitle:
                m_baseScreenTransition.InstantTransition(AimCamera.GetInstance().camera);
                MonoSingleton<GUIViewCore>.Instance.ObserverCamera = AimCamera.GetInstance().camera;
                if (StatManager.GetInstance().HasShownInitialTutorial())
                {
                    GameObject practiceTexture = Instantiate(m_practiceTexurePrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    practiceTexture.transform.parent = HUD.GetInstance().transform.parent.transform;
                    practiceTexture.GetComponent<GUIViewTexture>().Parent = MonoSingleton<GUIViewCore>.Instance;
                    practiceTexture.GetComponent<GUIViewTexture>().LocalPositionInPointSpace = Vector2.zero;
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
                    HUD.GetInstance().PauseButtonInputEnabled(true);
                    GetCannon().SetCanFire(true);
                }
                else
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("InitialTutorialController");
                }
                break;
            // Opens at most one tutorial per call, taking the first enabled and unseen one in this
            // fixed order. With none left, it shows the HUD with all four item buttons disabled.
            case GameType.Normal:
                m_baseScreenTransition.InstantTransition(AimCamera.GetInstance().camera);
                if (m_displayAvoidObstaclesTutorial && !StatManager.GetInstance().HasShownAvoidObstaclesTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("AvoidObstaclesTutorialController");
                }
                else if (m_displayLookCamTutorial && !StatManager.GetInstance().HasShownLookCamTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("LookCamTutorialController");
                }
                else if (m_displayAimingHintTutorial && !StatManager.GetInstance().HasShownAimHintTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("CannonHintTutorialController");
                }
                else if (m_displayKrabKillTutorial && !StatManager.GetInstance().HasShownKrabTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("KrabKillTutorialController");
                }
                else if (m_displayKatKillTutorial && !StatManager.GetInstance().HasShownKatKillTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("KatKillTutorialController");
                }
                else if (m_displayShortcutTutorial && !StatManager.GetInstance().HasShownShortcutTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("ShortcutTutorialController");
                }
                else
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
                    HUD.GetInstance().ParachuteButtonEnabled(false);
                    HUD.GetInstance().JalapenoButtonEnabled(false);
                    HUD.GetInstance().RocketButtonEnabled(false);
                    HUD.GetInstance().GlueButtonEnabled(false);
                }
                break;
            // Endless pepper starts on its own follow camera and begins the run instead of using
            // the cannon.
            case GameType.EndlessPepper:
                m_baseScreenTransition.InstantTransition(EPFollowCamera.GetInstance().camera);
                EPManager.GetInstance().StartRun();
                MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
                break;
        }
    }

    /// <summary>
    /// Only stores the kind for the mid and end handlers; no case does any further work.
    /// </summary>
    void HandleStartCameraTransition(CameraTransitionType newTransition)
    {
        m_cameraTransitionType = newTransition;

        switch (m_cameraTransitionType)
        {
            case CameraTransitionType.FLYTHROUGH_TO_PIPE:
                break;
            case CameraTransitionType.FLYTHROUGH_TO_END:
                break;
            case CameraTransitionType.START_GAME_PIPE_TO_CANNON:
                break;
            case CameraTransitionType.SUCCESSFUL_SHOT_TO_CANNON:
                break;
            case CameraTransitionType.SUCCESSFUL_SHOT_TO_PUTTING:
                break;
            case CameraTransitionType.SUCCESSFUL_PUTT_TO_PUTTING:
                break;
            case CameraTransitionType.FAIL_SHOT_TO_CANNON:
                break;
            case CameraTransitionType.FAIL_SHOT_TO_PUTTING:
                break;
            case CameraTransitionType.SWITCH_PUTTING_TO_CANNON:
                break;
            case CameraTransitionType.TS_TO_CANNON:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Acts on the stored kind while the swipe covers the screen. Every kind that puts a new shot
    /// in play calls IncrementScore; SWITCH_PUTTING_TO_CANNON and TS_TO_CANNON do not.
    /// </summary>
    public void HandleMidCameraTransition()
    {
        switch (m_cameraTransitionType)
        {
            // Failed putt: restarts the timer, hides the cannon and spawns a fresh putting hamster
            // one unit above m_nextShotPos, aimed at the hole, with a penalty stroke.
            case CameraTransitionType.FAIL_SHOT_TO_PUTTING:
                TimerEnabled(true);
                m_currentLauncher.GetComponent<AimCannon>().HideCannon();
                m_currentHamsterPutt = Instantiate(m_hamsterPuttPrefab, m_nextShotPos + Vector3.up, Quaternion.identity) as GameObject;
                SetCurrentHamster(m_currentHamsterPutt);
                Putting.GetInstance().AlignToHole();
                AimCamera.GetInstance().SetAttachObject(m_currentHamsterPutt, false);
                AimCamera.GetInstance().BlendFromFollow(Putting.GetInstance().GetToHole());

                IncrementScore();
                break;
            // First arrival on the green: this shows the putting tutorial once and removes the
            // flying hamster. It spawns the putting hamster at the landing spot with the cannon's
            // rotation, adds a stroke and destroys the listed objects.
            case CameraTransitionType.SUCCESSFUL_SHOT_TO_PUTTING:
                if (!StatManager.GetInstance().HasShownPuttingTutorial())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("PuttingTutorialController");
                }
                if (HamsterTracker.GetInstance() != null)
                {
                    HamsterTracker.GetInstance().DestroyHamster();
                }
                GetCannon().HideCannon();
                m_currentHamsterPutt = Instantiate(m_hamsterPuttPrefab, m_nextShotPos, m_currentLauncher.transform.rotation) as GameObject;
                SetCurrentHamster(m_currentHamsterPutt);
                Putting.GetInstance().AlignToHole();
                AimCamera.GetInstance().SetAttachObject(m_currentHamsterPutt, false);
                AimCamera.GetInstance().BlendFromFollow(Putting.GetInstance().GetToHole());
                IncrementScore();

                if (m_objectsToDestroyWhenPutting.Length > 0)
                {
                    foreach (GameObject obj in m_objectsToDestroyWhenPutting)
                    {
                        Destroy(obj);
                    }
                }
                break;
            case CameraTransitionType.SUCCESSFUL_PUTT_TO_PUTTING:
                IncrementScore();
                break;
            // Good shot on the fairway: the cannon moves to the landing point using the stored
            // ground normal, becomes ready to fire and gets a fresh free-look state.
            case CameraTransitionType.SUCCESSFUL_SHOT_TO_CANNON:
                if (HamsterTracker.GetInstance() != null)
                {
                    HamsterTracker.GetInstance().DestroyHamster();
                }
                GetCannon().MoveCannonPosition(m_nextShotPos, m_groundTestDir);

                GetCannon().SetCanFire(true);
                m_hasFreeLookedThisPosition = false;

                IncrementScore();
                break;
            // Failed shot: the cannon stays where it was and becomes ready to fire again; the
            // homing cat is snapped home unless it is mid-explosion.
            case CameraTransitionType.FAIL_SHOT_TO_CANNON:
                TimerEnabled(true);
                
                if(m_activatedCat != null && !m_activatedCat.GetComponent<HomingEnemy>().IsExploding())
                {
                    m_activatedCat.GetComponent<HomingEnemy>().ReturnHomeInstant();
                }

                GetCannon().SetCanFire(true);

                IncrementScore();
                break;
            case CameraTransitionType.FLYTHROUGH_TO_PIPE:
                break;
            case CameraTransitionType.FLYTHROUGH_TO_END:
                FlythroughCamera.GetInstance().GoToEnd();
                break;
            // Snaps the active follow camera to its target without blending; normal holes also
            // reset the free-look state.
            case CameraTransitionType.START_GAME_PIPE_TO_CANNON:
                switch (m_gameType)
                {
                    case GameType.PlayableTitle:
                    case GameType.Normal:
                        AimCamera.GetInstance().UpdatePositionInstant();
                        m_hasFreeLookedThisPosition = false;
                        break;
                    case GameType.EndlessPepper:
                        EPFollowCamera.GetInstance().UpdateInstant();
                        break;
                }
                break;
            // The hamster's position is read before it is destroyed. The aim camera reattaches to
            // the cannon base and the launcher is reactivated before MoveCannonPosition.
            case CameraTransitionType.SWITCH_PUTTING_TO_CANNON:
                Vector3 lastShotPos = m_currentHamsterPutt.transform.position;
                Destroy(m_currentHamsterPutt);
                AimCamera.GetInstance().SetAttachObject(GetCannon().GetCannonBase(), true);
                m_currentLauncher.SetActive(true);
                GetCannon().MoveCannonPosition(lastShotPos, m_groundTestDir);

                AimCamera.GetInstance().UpdatePositionInstant();
                m_hasFreeLookedThisPosition = false;
                GetCannon().SetCanFire(true);
                break;
            case CameraTransitionType.TS_TO_CANNON:
                SetToFire();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Acts on the stored kind once the swipe has finished. Cannon-bound kinds hide the banner ad,
    /// disable the jalapeno and glue buttons only, and restart the cat chase; putting kinds disable
    /// all four item buttons.
    /// </summary>
    public void HandleEndCameraTransition()
    {
        switch (m_cameraTransitionType)
        {
            case CameraTransitionType.FLYTHROUGH_TO_END:
                StartGame();
                break;
            case CameraTransitionType.START_GAME_PIPE_TO_CANNON:
                if (AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.HideBannerAd();
                }

                HUD.GetInstance().JalapenoButtonEnabled(false);
                HUD.GetInstance().GlueButtonEnabled(false);

                if (m_activatedCat != null)
                {
                    m_activatedCat.GetComponent<HomingEnemy>().BeginChase();
                }
                break;
            case CameraTransitionType.SUCCESSFUL_SHOT_TO_CANNON:
                // The hurtle-kill tutorial opens only if it is enabled, not yet shown, and the
                // hurtle-kill trigger exists and reports being inside it.
                if (m_displayHurtleKillTutorial && !StatManager.GetInstance().HasShownHurtleKillTutorial() &&
                    HurtleKillTutorialTrigger.GetInstance() != null && HurtleKillTutorialTrigger.GetInstance().IsInTrigger())
                {
                    MonoSingleton<GUIViewCore>.Instance.SwitchController("HurtleKillTutorialController");
                }
                if (AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.HideBannerAd();
                }

                HUD.GetInstance().JalapenoButtonEnabled(false);
                HUD.GetInstance().GlueButtonEnabled(false);

                if (m_activatedCat != null)
                {
                    m_activatedCat.GetComponent<HomingEnemy>().BeginChase();
                }
                break;
            case CameraTransitionType.FAIL_SHOT_TO_CANNON:
                if (AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.HideBannerAd();
                }

                HUD.GetInstance().JalapenoButtonEnabled(false);
                HUD.GetInstance().GlueButtonEnabled(false);

                if (m_activatedCat != null)
                {
                    m_activatedCat.GetComponent<HomingEnemy>().BeginChase();
                }
                break;
            case CameraTransitionType.SUCCESSFUL_SHOT_TO_PUTTING:
            case CameraTransitionType.SUCCESSFUL_PUTT_TO_PUTTING:
            case CameraTransitionType.FAIL_SHOT_TO_PUTTING:
                HUD.GetInstance().ParachuteButtonEnabled(false);
                HUD.GetInstance().JalapenoButtonEnabled(false);
                HUD.GetInstance().RocketButtonEnabled(false);
                HUD.GetInstance().GlueButtonEnabled(false);
                break;
            case CameraTransitionType.SWITCH_PUTTING_TO_CANNON:
                if (AdMobManager.Instance != null)
                {
                    AdMobManager.Instance.HideBannerAd();
                }

                HUD.GetInstance().JalapenoButtonEnabled(false);
                HUD.GetInstance().GlueButtonEnabled(false);

                if (m_activatedCat != null)
                {
                    m_activatedCat.GetComponent<HomingEnemy>().BeginChase();
                }
                break;
            case CameraTransitionType.FLYTHROUGH_TO_PIPE:
                break;
            case CameraTransitionType.TS_TO_CANNON:
                break;
            default:
                break;
        }
    }

    public void FollowCamSplat()
    {
        FollowCamera.GetInstance().ShowHamsterSplat();
    }

    /// <summary>
    /// The first coin of a batch snapshots the stored total. With 120 stored and three pickups, the
    /// HUD shows 123 while StatManager still holds 120 until UpdateCoinCount runs.
    /// </summary>
    public void IncrementCoinCount()
    {
        if (m_coinUpdate == 0)
        {
            m_oldCoin = StatManager.GetInstance().GetCoinCount();
        }

        m_coinUpdate++;

        GUIViewText text = HUD.GetInstance().GetGUICoinsText();
        string newText = string.Empty + (m_oldCoin + m_coinUpdate);
        // The dark copy of the text gets the same string so both layers of the label stay in step.
        HUD.GetInstance().GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
        text.DisplayText = newText;
    }

    /// <summary>
    /// Banks the pending batch into StatManager and adds the same amount to all three coin
    /// achievements, then starts a new batch. Every shot and putt result calls this first; an empty
    /// batch returns at once.
    /// </summary>
    public void UpdateCoinCount()
    {
        if (m_coinUpdate == 0)
        {
            return;
        }

        StatManager.GetInstance().IncrementCoinCount(m_coinUpdate);
        float coinCount = (float)m_coinUpdate;
        AchievementManager.GetInstance().AddAchievementProgress("CoinCountLow", coinCount);
        AchievementManager.GetInstance().AddAchievementProgress("CoinCountMed", coinCount);
        AchievementManager.GetInstance().AddAchievementProgress("CoinCountHigh", coinCount);
        m_coinUpdate = 0;
    }

    /// <summary>
    /// Frozen after EndGame, so strokes played after the hole ends do not change the result.
    /// </summary>
    public void IncrementScore()
    {
        if (!m_gameEnded)
        {
            m_scoreVal++;

            GUIViewText text = HUD.GetInstance().GetGUIScoreText();
            string newText = string.Empty + m_scoreVal;
            HUD.GetInstance().GetGUIScoreText().GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
            text.DisplayText = newText;
        }
    }

    /// <summary>
    /// Never takes the stroke count below 0.
    /// </summary>
    public void DecrementScore()
    {
        if(m_scoreVal > 0)
        {
            m_scoreVal--;

            GUIViewText text = HUD.GetInstance().GetGUIScoreText();
            string newText = string.Empty + m_scoreVal;
            HUD.GetInstance().GetGUIScoreText().GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
            text.DisplayText = newText;
        }
    }

    /// <summary>
    /// m_startTime is only stamped on the first enable. Disabling just pauses the accumulation done
    /// in Update.
    /// </summary>
    public void TimerEnabled(bool val)
    {
        if(m_startTime == 0 && val)
        {
            m_startTime = Time.time;
        }
        m_timerEnabled = val;
    }

    /// <summary>
    /// Spends a jalapeno only when a JalapenoController exists and is not already active, and never
    /// goes below 0. The current count is returned either way.
    /// </summary>
    public int DecrementJalapenoCount()
    {
        if (JalapenoController.GetInstance() != null && !JalapenoController.GetInstance().JalapenoEnabled())
        {
            if (m_numberOfJalapenos != 0)
                --m_numberOfJalapenos;
        }
        return m_numberOfJalapenos;
    }

    /// <summary>
    /// Spends a rocket only while a RocketItem exists and is not already boosting, so presses
    /// during a boost cost nothing; returns the current count.
    /// </summary>
    public int DecrementRocketCount()
    {
        if (RocketItem.GetInstance() != null && !RocketItem.GetInstance().IsBoosting())
        {
            --m_numberOfRockets;
        }
        return m_numberOfRockets;
    }

    /// <summary>
    /// Spends one glue on every call with no state check and returns the new count.
    /// </summary>
    public int DecrementGlueCount()
    {
        --m_numberOfGlues;
        return m_numberOfGlues;
    }

    /// <summary>
    /// While already parachuting the count is left alone, so only the opening of a parachute costs
    /// one.
    /// </summary>
    public int DecrementParachuteCount()
    {
        if (!IsUsingParachute())
        {
            --m_numberOfParachutes;
        }
        return m_numberOfParachutes;
    }

    /// <summary>
    /// True only after EndGame on the course's ninth hole, whose scene name is the course name plus
    /// "9"; for course "X" that is scene "X9".
    /// </summary>
    public bool CourseEnded()
    {
        string course = StatManager.GetInstance().GetCurrentCourse();
        if (m_gameEnded && (Application.loadedLevelName == course + "9"))
        {
            return true;
        }
        return false;
    }

    public string GetLevelName()
    {
        return Application.loadedLevelName;
    }

    /// <summary>
    /// Returns the stroke count as text, not the hole's par.
    /// </summary>
    public string GetCurrentPar()
    {
        return string.Empty + m_scoreVal;
    }

    public int GetCurrentScore()
    {
        return m_scoreVal;
    }

    public string GetCurrentTime()
    {
        return m_formattedTime;
    }

    public float GetCurrentTimeVal()
    {
        return m_timeElapsed;
    }

    public string GetCurrentDeaths()
    {
        return string.Empty + HamsterLife.GetInstance().GetNumOfDeaths();
    }

    public bool GameEnded()
    {
        return m_gameEnded;
    }

    /// <summary>
    /// Shows the banner ad, works out the result for the stroke count, stores hole stats, fills the
    /// tally screen and logs the completion. Call it once per hole, since later strokes no longer
    /// count.
    /// </summary>
    public void EndGame(bool useOrbit)
    {
        if (AdMobManager.Instance != null)
        {
            AdMobManager.Instance.ShowBannerAd();
        }

        m_gameEnded = true;
        // Offsets from par; see the example on m_Condor.
        m_Condor = m_holePar - 4;
        m_DoubeEagle = m_holePar - 3;
        m_Eagle = m_holePar - 2;
        m_Birdie = m_holePar - 1;
        m_Bogey = m_holePar + 1;
        m_DoubleBogey = m_holePar + 2;
        m_TripleBogey = m_holePar + 3;

        m_scoreSound = null;

        // Strokes under par earn 47 points each on top of a base 47. Par 4 in 2 strokes gives (2 +
        // 1) × 47 = 141, and any score at or over par gives 47.
        int scoreMultiplier = m_holePar - m_scoreVal;
        if (scoreMultiplier < 0)
        {
            scoreMultiplier = 0;
        }
        m_finishScore = (scoreMultiplier + 1) * 47;

        // Equals exactly 1 only when the strokes equal the par.
        float finalRatio = ((float)m_scoreVal) / ((float)m_holePar);

        m_finishText = string.Empty + m_scoreVal;

        // The first chain covers par and the over-par results. The second chain runs afterwards
        // and covers under-par results, so its choice wins when both match. Scores above triple
        // bogey match neither chain, leaving no sound and, unless set earlier, no texture.
        if (finalRatio == 1f)
        {
            m_scoreSound = "Par_Once";
            m_currentTexture = m_parTexture;
        }
        else if (m_scoreVal == m_Bogey)
        {
            m_scoreSound = "Bogey_Once";
            m_currentTexture = m_bogeyTexture;
        }
        else if (m_scoreVal == m_DoubleBogey)
        {
            m_scoreSound = "DBogey_Once";
            m_currentTexture = m_doubleBogey;
        }
        else if (m_scoreVal == m_TripleBogey)
        {
            m_scoreSound = "TBogey_Once";
            m_currentTexture = m_tripleBogey;
        }
        else if (m_scoreVal > m_TripleBogey)
        {
        }

        if (m_scoreVal == m_Condor)
        {
            m_scoreSound = "Condor_Once";
            m_currentTexture = m_condorTexture;
        }
        else if (m_scoreVal == m_DoubeEagle)
        {
            m_scoreSound = "Albatross_Once";
            m_currentTexture = m_albatrossTexture;
        }
        else if (m_scoreVal == m_Eagle)
        {
            m_scoreSound = "Eagle_Once";
            m_currentTexture = m_EagleTexture;
        }
        else if (m_scoreVal == m_Birdie)
        {
            m_scoreSound = "Birdie_Once";
            m_currentTexture = m_BirdieTexture;
            AchievementManager.GetInstance().AddAchievementProgress("Birdies", 1f);
        }
        else if (m_scoreVal == m_holePar)
        {
            m_scoreSound = "Par_Once";
            m_currentTexture = m_parTexture;
        }
        // Par plays after 2.25 s and other named results after 0.75 s. With a hamster skin
        // equipped, no score sound is played.
        if (m_scoreSound != null && m_scoreVal == m_holePar && !m_hasHamsterSkinEquipped)
        {
            Invoke("PlayScoreSound", 2.25f);
        }
        else if(m_scoreSound != null && !m_hasHamsterSkinEquipped)
        {
            Invoke("PlayScoreSound", 0.75f);
        }

        // A one-stroke hole swaps in the hole-in-one texture but keeps the sound chosen above. On
        // par 3 that sound is "Eagle_Once", since 1 = 3 - 2.
        if (m_scoreVal == 1)
        {
            m_currentTexture = m_holeInOneTexture;
            AchievementManager.GetInstance().AddAchievementProgress("HoleInOnes", 1f);
        }
        
        m_showSuccessGUI = true;

        // Freezes the hamster's physics for the orbit view; the victory animation is skipped
        // beyond triple bogey.
        if (useOrbit)
        {
            m_currentHamster.rigidbody.isKinematic = true;
            if (!IsOverTripleBogey())
            {
                m_currentHamster.BroadcastMessage("PlayVictory");
            }
        }
        // Whole-course play stores the stroke text, formatted time and deaths per hole; the raw
        // hole time is stored in every case.
        if (StatManager.GetInstance().GetWholeCourseSelected())
        {
            StatManager.GetInstance().SetHolePar(Application.loadedLevelName, m_finishText);
            StatManager.GetInstance().SetHoleFormattedTime(Application.loadedLevelName, m_formattedTime);
            StatManager.GetInstance().SetHoleDeaths(Application.loadedLevelName, string.Empty + HamsterLife.GetInstance().GetNumOfDeaths());
        }
        StatManager.GetInstance().SetHoleTime(Application.loadedLevelName, m_timeElapsed);

        // The timer is stopped before the time score is taken, so no further time accrues.
        TimerEnabled(false);
        CalculateTimeScore();

        if(m_currentTexture != null)
        {
            HUD.GetInstance().SpawnEndTexture(m_currentTexture);
        }

        string timeText = StatManager.GetInstance().GetHoleTimeParFormatted(Application.loadedLevelName);

        TallyScreenController.GetInstance().SetParText(m_finishText, string.Empty + m_holePar);
        TallyScreenController.GetInstance().SetParScore(m_finishScore);

        TallyScreenController.GetInstance().SetTimerText(m_formattedTime, timeText);
        TallyScreenController.GetInstance().SetTimerScore(m_timerScore);

        // Each death shows as 10 on the tally screen.
        TallyScreenController.GetInstance().SetDeathsText(HamsterLife.GetInstance().GetNumOfDeaths());
        TallyScreenController.GetInstance().SetDeathsScore(HamsterLife.GetInstance().GetNumOfDeaths() * 10);

        // Logs par and time differences and items used, each found by subtracting the current
        // stock from the stock snapshotted in Start.
        if (FlurryManager.Instance != null)
        {
            Dictionary<string, string> completedHoleOneWithParameters = new Dictionary<string, string>();
            completedHoleOneWithParameters.Add("Level Name", Application.loadedLevelName);
            completedHoleOneWithParameters.Add("Par Difference", string.Empty + (m_holePar - m_scoreVal));
            completedHoleOneWithParameters.Add("Time Difference", string.Empty + (m_timeElapsed - m_timePar));
            completedHoleOneWithParameters.Add("Starting Number of Parachutes", string.Empty + m_startingNumOfParachutes);
            completedHoleOneWithParameters.Add("Parchutes Used", string.Empty + (m_startingNumOfParachutes - m_numberOfParachutes));
            completedHoleOneWithParameters.Add("Starting Number of Peppers", string.Empty + m_startingNumOfPeppers);
            completedHoleOneWithParameters.Add("Peppers Used", string.Empty + (m_startingNumOfPeppers - m_numberOfJalapenos));
            FlurryManager.Instance.LogEventWithParams("Hole Completed", completedHoleOneWithParameters);
        }
    }

    /// <summary>
    /// Reached by name through Invoke from EndGame.
    /// </summary>
    void PlayScoreSound()
    {
        GetComponent<AudioClipPlayer>().PlaySound(m_scoreSound);
    }

    /// <summary>
    /// Par 4 reaches this from 8 strokes upward.
    /// </summary>
    public bool IsOverTripleBogey()
    {
        if (m_scoreVal > (m_holePar + 3))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the current camera's pose into the follow camera before cutting to it. BeginParachute
    /// is told whether the follow camera was not already the active one.
    /// </summary>
    public void UseParachuteCam()
    {
        FollowCamera.GetInstance().transform.position = GetCurrentCamera().transform.position;
        FollowCamera.GetInstance().transform.rotation = GetCurrentCamera().transform.rotation;

        Parachute.GetInstance().BeginParachute();

        FollowCamera.GetInstance().BeginParachute(GetCurrentCamera().gameObject != FollowCamera.GetInstance().gameObject);
        GetInstance().GetComponent<BaseScreenTransition>().InstantTransition(FollowCamera.GetInstance().camera);
    }

    public bool IsUsingParachute()
    {
        return Parachute.m_isParachuting;
    }

    public bool IsPutting()
    {
        return m_isPutting;
    }

    public GameObject GetCurrentHamster()
    {
        return m_currentHamster;
    }

    public void SetCurrentHamster(GameObject hamster)
    {
        m_currentHamster = hamster;
    }

    /// <summary>
    /// Preloads an interstitial ad if an ad manager exists. Outside endless pepper it also marks
    /// the pipe system's start; it runs at the end of the fly-through.
    /// </summary>
    public void StartGame()
    {
        if(AdMobManager.Instance != null)
        {
            AdMobManager.Instance.PreLoadInterstitialAd(false);
        }
        if (m_gameType != GameType.EndlessPepper)
        {
            PipeSystem.GetInstance().SetStart();
        }
    }

    /// <summary>
    /// Runs before Start, so the instance, game type, launcher and cameras exist before other
    /// objects' Start methods ask for them.
    /// </summary>
    void Awake()
    {
        m_instance = this;

        if (m_isTitleScreen)
        {
            m_gameType = GameType.PlayableTitle;
        }
        else if(m_isEndlessPepper)
        {
            m_gameType = GameType.EndlessPepper;
        }
        else
        {
            m_gameType = GameType.Normal;
        }

        // Resets time scale and caps the frame rate at 60 each time a hole loads.
        Time.timeScale = 1;
        Application.targetFrameRate = 60;

        if (m_makingVideo)
        {
            GameObject movieCap = GameObject.Find("MovieCap");
            MonoSingleton<GUIViewCore>.Instance.StartController = movieCap.GetComponent<GUIViewController>();
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_useTouch = true;
            // Converts pixel width to inches using the reported dpi.
            float screenWidth = Screen.width / Screen.dpi;

            m_useMultiTouch = (screenWidth > 5);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            m_useTouch = true;
            float screenWidth = Screen.width / Screen.dpi;

            Debug.Log("Screen Width - " + screenWidth);

            m_useMultiTouch = (screenWidth > 5);
        }
        switch (m_gameType)
        {
            case GameType.PlayableTitle:
            case GameType.Normal:
                m_currentLauncher = Instantiate(m_launcherPrefab, transform.position, transform.rotation) as GameObject;
                m_currentDropArea = Instantiate(m_dropAreaPrefab, transform.position, transform.rotation) as GameObject;
                break;
            case GameType.EndlessPepper:
                break;
        }
        // The cameras are spawned before SetCurrentCam, so the fly-through instance can be the
        // starting camera.
        Instantiate(m_aimCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_followCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_pipeCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_rotationCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_freeLookCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_flyThroughCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_eventCameraPrefab, transform.position, transform.rotation);
        Instantiate(m_dramaCatPrefab, transform.position, transform.rotation);
        Instantiate(m_GUICamera, transform.position, transform.rotation);
        
        m_baseScreenTransition = GetComponent<BaseScreenTransition>();
        m_baseScreenTransition.SetCurrentCam(FlythroughCamera.GetInstance().camera);

        FlythroughCamera.GetInstance().SetAnimationClip(m_flyThroughAnimClip);
    }

    /// <summary>
    /// Places the cannon at this object's position with its up vector as the ground normal, and
    /// aims it at the pipe start. It hides every gameplay camera so only the fly-through shows,
    /// then starts loading equipped cosmetics.
    /// </summary>
    void Start()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;

        switch (m_gameType)
        {
            case GameType.PlayableTitle:
                AimCamera.GetInstance().SetAttachObject(GetCannon().GetCannonBase(), true);
                GetCannon().MoveCannonPosition(transform.position, transform.up);
                AimCamera.GetInstance().InitializePosition();
                GetCannon().SetPipePosition(PipeSystem.GetInstance().GetStartObject().transform.position);
                break;
            case GameType.Normal:
                // int.Parse throws on a stored value that is not numeric.
                m_holePar = int.Parse(StatManager.GetInstance().GetHoleParExpected(Application.loadedLevelName));
                if (m_holePar == 0)
                {
                    m_holePar = 3;
                }

                m_timePar = (int)StatManager.GetInstance().GetHoleTimeParVal(Application.loadedLevelName);
                AimCamera.GetInstance().SetAttachObject(GetCannon().GetCannonBase(), true);
                GetCannon().MoveCannonPosition(transform.position, transform.up);
                AimCamera.GetInstance().InitializePosition();
                GetCannon().SetPipePosition(PipeSystem.GetInstance().GetStartObject().transform.position);
                HUD.GetInstance().SetHoleData();
                break;
            case GameType.EndlessPepper:
                break;
        }
        
        m_screenSize.x = Screen.width;
        m_screenSize.y = Screen.height;

        if (m_makingVideo)
        {
            AudioManager.GetInstance().StopMusic();
        }

        // The fly-through camera is deliberately left out so the hole opens on it.
        AimCamera.GetInstance().gameObject.SetActive(false);
        FollowCamera.GetInstance().gameObject.SetActive(false);
        PipeCamera.GetInstance().gameObject.SetActive(false);
        RotationCamera.GetInstance().gameObject.SetActive(false);
        FreeLookCamera.GetInstance().gameObject.SetActive(false);
        EventCamera.GetInstance().gameObject.SetActive(false);
        DramaCatCamera.GetInstance().gameObject.SetActive(false);
        GUICamera.GetInstance().gameObject.SetActive(false);

        if(AdMobManager.Instance != null)
        {
            AdMobManager.Instance.ShowBannerAd();
        }

        CheckShouldLoadAssets();

        // Snapshot of the opening item stock, compared with the remaining stock in EndGame's
        // completion event.
        m_startingNumOfPeppers = m_numberOfJalapenos;
        m_startingNumOfParachutes = m_numberOfParachutes;
        m_startingNumOfGlues = m_numberOfGlues;

        if (DeathInfo.Instance != null)
        {
            DeathInfo.Instance.ClearAllFlurryDeathInfo();
        }
    }

    /// <summary>
    /// Title and normal holes block cannon firing each frame while a non-look-cam tutorial is
    /// active, and advance the timer. Every mode decays the coin pitch and then processes input.
    /// </summary>
    void Update()
    {
        switch (m_gameType)
        {
            case GameType.PlayableTitle:
            case GameType.Normal:
                if (m_currentTutorialObj != null && !m_displayLookCamTutorial)
                {
                    GetCannon().SetCanFire(false);
                }
                if (m_timerEnabled)
                {
                    // 75.4 s accumulated gives 1 minute and 15 seconds, shown as "1:15".
                    m_currentTime += Time.deltaTime;
                    m_timeElapsed = Mathf.FloorToInt(m_currentTime);
                    int minutesElapsed = Mathf.FloorToInt(m_currentTime / 60);
                    int secondsElapsed = Mathf.FloorToInt(m_currentTime - minutesElapsed * 60);
                    m_seconds = Mathf.FloorToInt(m_currentTime);
                    m_formattedTime = string.Format("{0:0}:{1:00}", minutesElapsed, secondsElapsed);
                    // The title screen keeps timing but never writes it to the HUD.
                    if (!m_isTitleScreen)
                    {
                        HUD.GetInstance().SetTimeText(m_formattedTime);
                    }
                }
                break;
            case GameType.EndlessPepper:
                break;
        }

        // The pitch offset drops back to 0 once no coin has arrived for m_coinPitchInterval
        // seconds.
        m_lastCoinCollectedTimer -= Time.deltaTime;
        if (m_lastCoinCollectedTimer < 0f)
        {
            m_coinCollectPitchOffset = 0f;
        }
        
        ProcessInput();
    }

    public string GetEndGameText()
    {
        return m_finishText;
    }

    public bool IsTitleScreen()
    {
        return m_isTitleScreen;
    }

    public bool IsEndlessPepper()
    {
        return m_isEndlessPepper;
    }

    /// <summary>
    /// Awards 5 points per whole second under the time par. A 60 s par finished in 45 s gives 15 ×
    /// 5 = 75; finishing at or over the par gives 0.
    /// </summary>
    public int CalculateTimeScore()
    {
        int scoreMultiplier = m_timePar - m_seconds;
        if (scoreMultiplier < 0)
        {
            scoreMultiplier = 0;
        }
        m_timerScore = scoreMultiplier * 5;
        Debug.Log("TimePar: " + m_timePar + ", TimeScore: " + m_timerScore);

        return m_timerScore;
    }

    /// <summary>
    /// Gathers every equipped hat, trail and skin into one asset group and loads them together,
    /// with LoadAssets as the completion callback. When nothing is equipped, no load starts and the
    /// Get* accessors keep returning null.
    /// </summary>
    void CheckShouldLoadAssets()
    {
        m_hatName = StatManager.GetInstance().GetCurrentHat();
        m_trailName = StatManager.GetInstance().GetCurrentTrail();
        m_hamsterSkinName = StatManager.GetInstance().GetCurrentHamsterSkin();
        if (m_hatName != "none" || m_trailName != "none" || m_hamsterSkinName != "none")
        {
            AssetFactory.AssetsGroupNeeded assetsNeeded = new AssetFactory.AssetsGroupNeeded();

            if (m_hatName != "none")
            {
                m_hasHatEquipped = true;
                assetsNeeded.AddAssetToList(AssetFactory.RegisteredAssetTypes.Hats, m_hatName, m_hatName);
            }
            if (m_trailName != "none")
            {
                m_hasTrailEquipped = true;
                assetsNeeded.AddAssetToList(AssetFactory.RegisteredAssetTypes.Trails, m_trailName, m_trailName);
            }
            if (m_hamsterSkinName != "none")
            {
                m_hasHamsterSkinEquipped = true;
                assetsNeeded.AddAssetToList(AssetFactory.RegisteredAssetTypes.HamsterSkins, m_hamsterSkinName, m_hamsterSkinName);
            }

            AssetFactory.Instance.LoadAssetGroup(assetsNeeded, LoadAssets, null);
        }
    }

    /// <summary>
    /// Instantiates each loaded cosmetic at the off-world point on layer 0. Hat and trail get their
    /// first child's animation disabled. The trail is skipped when an endless-pepper manager
    /// exists. For the skin only its first child is kept, detached from its parent, relayered
    /// across its whole hierarchy and tagged "Hamster".
    /// </summary>
    void LoadAssets(object obj)
    {
        if (m_hasHatEquipped)
        {
            GameObject hat = AssetFactory.Instance.Instantiate(AssetFactory.RegisteredAssetTypes.Hats, m_hatName, m_hatName);
            hat.transform.GetChild(0).GetComponent<Animation>().enabled = false;
            hat.transform.position = m_offWorldPos;
            hat.layer = 0;
            hat.transform.GetChild(0).gameObject.layer = 0;
            m_currentHat = hat;
        }
        if (EPManager.GetInstance() == null && m_hasTrailEquipped)
        {
            GameObject trail = AssetFactory.Instance.Instantiate(AssetFactory.RegisteredAssetTypes.Trails, m_trailName, m_trailName);
            trail.transform.GetChild(0).GetComponent<Animation>().enabled = false;
            trail.transform.position = m_offWorldPos;
            m_currentTrail = trail;
            m_currentTrail.layer = 0;
        }
        if(m_hasHamsterSkinEquipped)
        {
            GameObject hamsterSkin = AssetFactory.Instance.Instantiate(AssetFactory.RegisteredAssetTypes.HamsterSkins, m_hamsterSkinName, m_hamsterSkinName);
            hamsterSkin.transform.position = m_offWorldPos;
            m_currentHamsterSkin = hamsterSkin.transform.GetChild(0).gameObject;
            m_currentHamsterSkin.GetComponent<HamsterModelObjects>().GetModelObjects();
            m_currentHamsterSkin.transform.parent = null;
            MoveToLayer(m_currentHamsterSkin.transform, 0);
            m_currentHamsterSkin.tag = "Hamster";
        }
    }

    /// <summary>
    /// Recurses depth-first so every descendant, not just the direct children, ends up on the
    /// layer.
    /// </summary>
    private void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
        {
            MoveToLayer(child, layer);
        }
    }

    public GameObject GetHat()
    {
        return m_currentHat;
    }
    public GameObject GetTrail()
    {
        return m_currentTrail;
    }
    public GameObject GetHamsterSkin()
    {
        return m_currentHamsterSkin;
    }

    /// <summary>
    /// Normal holes only. It reads the first touch or the left mouse button, then either treats a
    /// quick release as a tap that opens free-look on its old view, or a drag as opening it on a
    /// fresh view.
    /// </summary>
    void ProcessInput()
    {
        if (m_gameType != GameType.Normal)
        {
            return;
        }

        bool touchDown = false;
        bool touchUp = false;
        Vector2 touchPosition = Vector2.zero;

        if(m_useTouch)
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                touchPosition = touch.position;

                // Timing restarts only when a single finger goes down, so a second finger cannot
                // restart it.
                if (touch.phase == TouchPhase.Began && Input.touchCount == 1)
                {
                    m_freeLookTouchTime = 0f;
                    m_initialTouchPos = touchPosition;
                }
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    m_freeLookTouchTime += Time.deltaTime;
                    touchDown = true;
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    touchUp = true;
                }
            }
        }
        else
        {
            touchPosition = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                m_freeLookTouchTime = 0f;
                m_initialTouchPos = touchPosition;
            }
            else if(Input.GetMouseButton(0))
            {
                m_freeLookTouchTime += Time.deltaTime;
                touchDown = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                touchUp = true;
            }
        }

        if (touchDown)
        {
            m_freeLookTouchTime += Time.deltaTime;
           
        }
        // A tap is a release within m_freeLookTapTime while the aim camera shows, free-look is off
        // and no GUI element holds the input.
        if(touchUp && m_freeLookTouchTime < m_freeLookTapTime && 
           AimCamera.GetInstance().gameObject.activeInHierarchy && !FreeLookCamera.GetInstance().gameObject.activeInHierarchy &&
            MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.ActiveInput == null)
        {
            if (m_currentTutorialObj == null || m_displayLookCamTutorial)
            {
                Ray ray = FreeLookCamera.GetInstance().gameObject.camera.ScreenPointToRay(m_initialTouchPos);
                RaycastHit hit = new RaycastHit();

                // The ray is cast from the original press point against layer 27 only; a hit there
                // stops free-look from opening.
                int layerMask = 1 << 27;
                // Free-look also needs no putting in progress, an idle cannon, and neither the
                // pause screen nor the score card active.
                if (!Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask) && Putting.GetInstance() == null && 
                    GetCannon().IsIdle() && MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "PauseScreen" &&
                    MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "ScoreCard" && !m_isTitleScreen)
                {
                    SwitchToFreeLookCamera(true);
                }
            }
        }

        // A press that moves more than 10 pixels from its start opens free-look on a fresh view,
        // under the same camera, GUI and raycast conditions as a tap.
        if (touchDown && Vector3.Distance(m_initialTouchPos, touchPosition) > 10f &&
            AimCamera.GetInstance().gameObject.activeInHierarchy && !FreeLookCamera.GetInstance().gameObject.activeInHierarchy &&
            MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.ActiveInput == null)
        {
            if (m_currentTutorialObj == null || m_displayLookCamTutorial)
            {
                Ray ray = FreeLookCamera.GetInstance().gameObject.camera.ScreenPointToRay(m_initialTouchPos);
                RaycastHit hit = new RaycastHit();

                int layerMask = 1 << 27;
                if (!Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask) && Putting.GetInstance() == null &&
                    GetCannon().IsIdle() && MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "PauseScreen" && MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "ScoreCard")
                {
                    SwitchToFreeLookCamera(false);
                }
            }
        }
    }
}
