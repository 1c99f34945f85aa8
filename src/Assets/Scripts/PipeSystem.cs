/*
 * Runs the launch pipe and the warp pipes as a small state machine. SetStart raises the start
 * pipe; when its "Up" clip ends the state becomes SpawningHamster, and one second later
 * RetractPipe lowers it and goes Idle. A hamster entering this trigger or a PipeShortcut switches
 * to Warping. The hamster is frozen and hidden, moved to the shortcut's "ShortcutPos" a second
 * later, and the shortcut pipe rises a second after that. Once that rise ends, WarpComplete
 * retracts the pipe after one more second. The m_shortcut fields are shared state set by
 * EnableShortcut and used by every later warp step.
 */
using UnityEngine;

public class PipeSystem : MonoBehaviour 
{
	enum PipeState
	{
		Idle,
		Waiting_to_Start,
		Starting,
		SpawningHamster,
		Warping,
		WarpComplete
	}
	
	public GameObject m_startSpawnPoint;
	public Animation m_pipeAnim;
	
	public GameObject m_hamsterGameObject;
	
	GameObject m_startHamster;
	
	GameObject m_shortcuttingHamster;
	
	float m_force = 10.0f;
	float m_angularForce = 500.0f;
	
	AudioClipPlayer m_audioPlayer;
	
	private static PipeSystem m_instance = null;
		
	void Awake()
	{
		m_instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		// m_state is declared further down; ChangeState is bypassed here, so no entry actions run.
		m_state = PipeState.Waiting_to_Start;
		PipeCamera.GetInstance().SetTarget(m_startSpawnPoint);
		m_audioPlayer = GetComponent<AudioClipPlayer>();
	}
	
	public void SetStart()
	{
		ChangeState(PipeState.Starting);
	}
	
	Animation m_shortcutPipeAnim;
	GameObject m_shortcutSpawnPoint;
	AudioClipPlayer m_shortcutAudioPlayer;
	bool m_hasPlayedUp = false;
	bool m_enableParachute = false;
	
	public void EnableShortcut(GameObject hamster, GameObject shortcutPipe, bool enableParachute)
	{
		// Counts one warp toward the achievement before the sequence starts.
		AchievementManager.GetInstance().AddAchievementProgress("WarpsUsed", 1.0f);
		m_shortcuttingHamster = hamster;
		m_shortcutPipeAnim = shortcutPipe.GetComponentInChildren<Animation>();
		m_shortcutSpawnPoint = shortcutPipe.transform.FindTransformNamed("ShortcutPos").gameObject;
		m_shortcutAudioPlayer = shortcutPipe.GetComponent<AudioClipPlayer>();
		
		m_enableParachute = enableParachute;
		
		ChangeState(PipeState.Warping);
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(m_state)
		{
		case PipeState.Waiting_to_Start:
			break;
			
		case PipeState.Starting:
			if(!m_pipeAnim.IsPlaying("Up"))
			{
				ChangeState(PipeState.SpawningHamster);
			}
			break;
			
		case PipeState.SpawningHamster:
			break;
			
		case PipeState.Warping:
			// Until DelayRaiseWarpTube sets m_hasPlayedUp, Warping just waits on the Invoke chain.
			if(m_hasPlayedUp)
			{
			  // While still kinematic, the hamster is pinned to the spawn point each frame;
			  // SpawnWarpedHamster turns physics back on.
			  if(m_shortcuttingHamster.rigidbody.isKinematic)
			  {
			  	m_shortcuttingHamster.transform.position = m_shortcutSpawnPoint.transform.position;
				}
					
					if(!m_shortcutPipeAnim.IsPlaying("Up"))
					{
							ChangeState(PipeState.WarpComplete);
					}
			}
			break;
			
		case PipeState.WarpComplete:
			break;
		}
	}
	
	void ChangeState(PipeState state)
	{
		switch(state)
		{
		case PipeState.Idle:
			break;
			
		case PipeState.Starting:
			animation.Play("StartPipeSpawnHamster");
			m_pipeAnim.Play("Up");	
			m_audioPlayer.PlaySound("Up_Once");
			break;
			
		case PipeState.SpawningHamster:
			Invoke("RetractPipe", 1.0f);
			break;
			
		case PipeState.Warping:
			// Entry actions for Warping. The state is always assigned after the entry actions, so
			// a caller sees the new m_state only once they finish.
			GameObject parachuteEffect = GameObject.Find("ParachuteWind(Clone)");
			if(parachuteEffect != null)
			{
				Destroy(parachuteEffect);
			}
			HUD.GetInstance().JalapenoButtonEnabled(false);
			HUD.GetInstance().GlueButtonEnabled(false);
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.ShowBannerAd();
			}
			m_audioPlayer.PlaySound("PipeEnter_Once");
			m_hasPlayedUp = false;
			// Velocities are cleared and the body made kinematic so the hidden hamster cannot
			// drift or fall during the two-second warp.
			m_shortcuttingHamster.rigidbody.velocity = Vector3.zero;
			m_shortcuttingHamster.rigidbody.angularVelocity = Vector3.zero;
			m_shortcuttingHamster.rigidbody.isKinematic = true;
			m_shortcuttingHamster.SetActive(false);
			Invoke("DelayWarpCut", 1.0f);
			break;
			
		case PipeState.WarpComplete:
			if(AdMobManager.Instance != null)
			{
				AdMobManager.Instance.HideBannerAd();
			}
			Invoke("RetractShortcutPipe", 1.0f);
			break;
		}
		
		m_state = state;
	}
	
	void OnTriggerEnter(Collider col)
	{
		// Ignores triggers while already warping, so repeated contacts don't restart the sequence.
		// The shortcut pipe used is whichever one EnableShortcut stored last.
		if(m_state != PipeState.Warping)
		{
			if(col.gameObject.tag == "Hamster") 
			{
				m_shortcuttingHamster = col.gameObject;
				ChangeState(PipeState.Warping);
			}
		}
	}
	
	void RetractPipe()
	{
		m_pipeAnim.CrossFade("Down", 0.5f);
		
		m_audioPlayer.PlaySound("Down_Once");
		
		ChangeState(PipeState.Idle);
	}

	void RetractShortcutPipe()
	{
		m_shortcutPipeAnim.CrossFade("Down", 0.5f);
		
		m_shortcutAudioPlayer.PlaySound("Down_Once");
		
		ChangeState(PipeState.Idle);
	}
	void DelayWarpCut()
	{
		
		m_shortcuttingHamster.transform.position = m_shortcutSpawnPoint.transform.position;
		// The EventZone on the shortcut pipe's root object is told the hamster has arrived.
		m_shortcutPipeAnim.transform.root.gameObject.GetComponent<EventZone>().TriggerEvent(m_shortcuttingHamster);
		Invoke("DelayRaiseWarpTube", 1.0f);
	}
	
	void DelayRaiseWarpTube()
	{
		animation.Play("SpawnWarpedHamster");
		m_shortcutPipeAnim.Play("Up");
		m_shortcutAudioPlayer.PlaySound("Up_Once");
		m_hasPlayedUp = true;	
	}
	
	PipeState m_state;
	
	public GameObject GetStartObject()
	{
		return(m_startSpawnPoint);
	}
	
	public static PipeSystem GetInstance()
	{
		return(m_instance);
	}
	
	void SpawnPipeHamster()
	{
		if(GameManager.GetInstance().IsEndlessPepper())
		{
			// In endless mode, the hamster faces the spawn point's forward but is kept upright to
			// world up.
			Quaternion rot = Quaternion.LookRotation(m_startSpawnPoint.transform.forward, Vector3.up);
			m_startHamster = Instantiate(m_hamsterGameObject, m_startSpawnPoint.transform.position, rot) as GameObject;
		}
		
		else
		{
			if(GameManager.m_hasHamsterSkinEquipped)
			{
				// With a skin equipped, the prefab field is replaced by the skin. The new instance
				// then gets a sphere collider, a gravity-free rigidbody, and its "ball" animation.
				m_hamsterGameObject = GameManager.GetInstance().GetHamsterSkin();
			}
			m_startHamster = Instantiate(m_hamsterGameObject, m_startSpawnPoint.transform.position,
			                             m_startSpawnPoint.transform.rotation) as GameObject;
		
			if(GameManager.m_hasHamsterSkinEquipped)
			{
				m_startHamster.AddComponent<SphereCollider>();
				m_startHamster.AddComponent<Rigidbody>();
				m_startHamster.rigidbody.useGravity = false;
				m_startHamster.animation.Play("ball");
				
			}
		}
		
		string currentCourse = Application.loadedLevelName; 
		// Drops the last character of the scene name to form the course key, so a scene named
		// "Beach1" gives "Beach".
		string courseLocation = currentCourse.Remove(currentCourse.Length -1);
		string shader = StatManager.GetInstance().GetCourseHamsterShader(courseLocation);
		Shader hamshader = Shader.Find(shader);
		
		SkinnedMeshRenderer[] meshRenderers = m_startHamster.GetComponentsInChildren<SkinnedMeshRenderer>();
		for(int m = 0; m < meshRenderers.Length; m++)
		{
			// These are shared materials, so swapping the shader on a "_base" material changes it
			// for every renderer that uses that material.
			Material[] mats = meshRenderers[m].sharedMaterials;
			for(int i = 0; i < mats.Length; i++)
			{
				if(mats[i].name.Contains("_base") && mats[i].shader != hamshader)
				{
					mats[i].shader = hamshader;
				}
				
			}
		}
		
		// Launches along the pipe's forward at m_force (10), spins it with torque 500 about x, and
		// caps spin at 20 rad/s.
		m_startHamster.rigidbody.velocity = m_pipeAnim.transform.forward * m_force;
		m_startHamster.rigidbody.maxAngularVelocity = 20.0f;
		m_startHamster.rigidbody.AddTorque(m_angularForce, 0.0f, 0.0f);
		m_audioPlayer.PlaySound("Pop_Once");
		m_audioPlayer.PlaySound("Exit_Once");
	}
	
	void SpawnWarpedHamster()
	{
		m_shortcutAudioPlayer.PlaySound("Pop_Once");
		m_shortcutAudioPlayer.PlaySound("PipeEnter_Once");
		m_shortcuttingHamster.SetActive(true);
		m_shortcuttingHamster.rigidbody.isKinematic = false;
		m_shortcuttingHamster.transform.position = m_shortcutSpawnPoint.transform.position;
		// Faces the shortcut root's forward, while the launch velocity uses the spawn point's own
		// forward.
		m_shortcuttingHamster.transform.rotation = Quaternion.LookRotation(m_shortcutSpawnPoint.transform.root.forward);
		m_shortcuttingHamster.rigidbody.velocity = m_shortcutSpawnPoint.transform.forward * m_force;
		
		HamsterTracker.GetInstance().AllowSpin();
		HamsterTracker.GetInstance().GetComponent<SwipeSpinDirection>().UpdateInitialSpinDir(m_shortcutSpawnPoint.transform.forward);
		
		// Parachuting always ends on exit; the parachute is re-armed only when this shortcut was
		// set to enable it.
		Parachute.m_isParachuting = false;
		
		if(m_enableParachute)
		{
			Parachute.GetInstance().ResetParachute();
			HUD.GetInstance().ParachuteButtonEnabled(true);
		}
	}
}
