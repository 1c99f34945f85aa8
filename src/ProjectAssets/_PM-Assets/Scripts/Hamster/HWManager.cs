/*
 * Sets up and runs a level. Awake registers the static instance, picks touch input on Android and
 * iPhone, spawns the hamster, follow camera and first pepper, and gives the camera to the GUI.
 * Every m_crabSpawnDelay seconds, Update spawns a crab near the crab island closest to the
 * hamster. It also spawns a pepper at a random location whenever the last one is gone and the
 * hamster is not on fire. The class also keeps the HUD coin count, and Reset puts the hamster back
 * at this object's position with zero coins.
 */
using System;
using UnityEngine;

public class HWManager : MonoBehaviour 
{
	//Singleton
	private static HWManager m_instance = null;
	public static HWManager GetInstance() { return m_instance; }

	//Prefabs and links.
	public GameObject 	m_hamsterPrefab;
	public Camera 		m_followCameraPrefab;
	public GameObject[]	m_crabIsland;
	public GameObject	m_crabEnemyPrefab;
	
	public GameObject	m_pepperPrefab;
	/// <summary>
	/// Must hold at least one entry, since Awake reads index 0.
	/// </summary>
	public GameObject[]	m_pepperSpawnLocations;

	public float		m_crabSpawnDelay		= 5f;
	public float		m_minPepperSpawnDelay	= 10f;
	public float		m_maxPepperSpawnDelay	= 20f;

	//Timers.
	float				m_crabSpawnTimer;
	
	int					m_coinsEarned = 0;

	GameObject			m_currentPepper;

	bool				m_useTouch;

	public bool UseTouch()
	{
		return m_useTouch;
	}

	public bool IsViolenceEnabled()
	{
		return PlayerPrefsX.GetBool ("ViolenceEnabled", false);
	}

	void Awake ()
	{
		//Singleton
		m_instance = this;

		//Spawn stuff.
		if (Application.platform == RuntimePlatform.Android)
			m_useTouch = true;
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			m_useTouch = true;
		
		Instantiate (m_hamsterPrefab, transform.position, Quaternion.identity);
		Instantiate (m_followCameraPrefab, transform.position, transform.rotation);

		//Spawn one pepper to start.
		m_currentPepper = Instantiate (m_pepperPrefab, m_pepperSpawnLocations[0].transform.position, Quaternion.identity) as GameObject;

		// This works right after Instantiate because Unity runs Awake on active objects at once,
		// which sets the camera's instance.
		MonoSingleton<GUIViewCore>.Instance.ObserverCamera = HWFollowCamera.GetInstance().camera;
	}

	void Start ()
	{
		m_crabSpawnTimer		= 0;
	}

	void Update ()
	{
		float dt = Time.deltaTime;

		//Update time.
		m_crabSpawnTimer += dt;
		if (m_crabSpawnTimer > m_crabSpawnDelay)
		{
			//Reset Timer.
			m_crabSpawnTimer = 0;

			//Get closest island.
			float dist = 9999;
			// Index 0 is the fallback when no island is closer than 9999 units. The array must not
			// be empty.
			int bestIndex = 0;
			for (int i = 0; i < m_crabIsland.Length;  i++)
			{
				float checkDist = Vector3.Distance (HWHamster.GetInstance().transform.position,  m_crabIsland[i].transform.position);
				if (checkDist < dist)
				{
					dist = checkDist;
					bestIndex = i;
				}
			}

			//Spawn one there.
			Vector3 spawnLoc = m_crabIsland[bestIndex].transform.position;
			// Random offset of up to 20 units on x and z, with height unchanged.
			spawnLoc += new Vector3(UnityEngine.Random.Range (-20f, 20f), 0, UnityEngine.Random.Range (-20f, 20f));

			//Spawn a crab.
			Instantiate (m_crabEnemyPrefab, spawnLoc, Quaternion.identity);
		}

		//Check if a new pepper needs to be spawned.
		if (m_currentPepper == null && !HWHamster.GetInstance().IsOnFire())
		{
			//Select one from the array.
			int randIndex = UnityEngine.Random.Range (0, m_pepperSpawnLocations.Length);
			// The integer Range excludes its maximum, so any location from 0 to Length-1 can be
			// chosen. m_currentPepper reads as null once the pepper object is destroyed.
			m_currentPepper = Instantiate (m_pepperPrefab, m_pepperSpawnLocations[randIndex].transform.position, Quaternion.identity) as GameObject;
		}
	}

	public void IncrementCoinCount()
	{
		//Increment and update the UI.
		m_coinsEarned++;

		// Writes the same count into the coin label and into its TextReaction's dark text.
		HUD.GetInstance().GetGUICoinsText().DisplayText = HUD.GetInstance().GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + m_coinsEarned;
	}

	public void Reset()
	{
		//Move back to the spawn point.
		HWHamster.GetInstance().transform.position = transform.position;
		HWHamster.GetInstance().transform.rotation = Quaternion.identity;
		// Ground is checked again after teleporting, and SetNormal then restores normal speed,
		// stops the fire and sets the camera to moving.
		HWHamster.GetInstance().GetComponent<GroundClamp>().CheckForGround();
		HWHamster.GetInstance().SetNormal();
		
		//Reset coin count.
		m_coinsEarned = 0;

		//Update the UI.
		HUD.GetInstance().GetGUICoinsText().DisplayText = HUD.GetInstance().GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + m_coinsEarned;
	}
}
