/*
 * Drives a collectible reward dropped into the world. It first drifts down under partly cancelled
 * gravity, then flies toward a HUD element while shrinking, and finally triggers that element's
 * collect reaction and the game counters before removing itself. UpdateState runs the per-frame
 * work of a three-state machine, and ChangeState does each state's entry work, including resolving
 * the HUD view and screen position that the flying state reads every frame. The reward type picks
 * both the HUD object and what collecting does.
 */
using UnityEngine;

public class RewardBehavior : MonoBehaviour {

	// Change these to affect how the strange floating affect happens
	public float m_gravityMod = 0.5f;
	public bool m_useGravity = true;
	public float m_idleTime = 1.5f;
	public float m_chaseTime = 1.0f;

	public enum RewardType
	{
		COIN = 0,
		SHOT_REFUND
	}

	public RewardType m_rewardType;
	/// <summary>
	/// Indexed by the RewardType value, so the entry order must follow the enum: COIN uses the
	/// first name and SHOT_REFUND the second.
	/// </summary>
	string[] RewardObjectName = new string[]{"HUD_Coin", "ShotsValLight"};

	// Fly to cam states
	private enum RewardState
	{
		SPAWNED = 0,
		FLYING_TO_CAM,
		COLLECTED
	}

	Vector3 m_desiredPos = Vector3.zero;
	Vector3 m_originalPos = Vector3.zero;
	/// <summary>
	/// Static, so every reward instance shares these screen positions; they are filled in whenever
	/// any instance resolves its HUD view.
	/// </summary>
	private static Vector3 m_coinPosOnScreen = Vector3.zero;
	private static Vector3 m_shotPosOnScreen = Vector3.zero;
	private RewardState m_state;
	private float m_stateTime;
	/// <summary>
	/// A value of -1 means the starting distance has not been captured yet; the first flying frame
	/// replaces it.
	/// </summary>
	private float m_initialDist = -1.0f;
	private float m_initialScale;
	private AudioClipPlayer m_audioClipPlayer;
	private float m_currentTime;
	private string m_hudObjectName;
	private GUIView m_GUICoin;
	private GUIView m_GUIShot;
	
	// Use this for initialization
	void Awake()
	{
	}
	
	void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		m_initialScale = transform.localScale.x;
		rigidbody.useGravity = m_useGravity;
   	}
	
	/// <summary>
	/// On the first access this looks up the HUD object and caches the screen point derived from
	/// its pixel inset, which the flying state later converts into a world target.
	/// </summary>
	private GUIView GUICoin
	{
		get
		{
			if (m_GUICoin == null)
			{
				m_hudObjectName = RewardObjectName[(int)m_rewardType];
				m_GUICoin = GameObject.Find(m_hudObjectName).GetComponent<GUIView>();
				m_coinPosOnScreen.x = m_GUICoin.guiTexture.pixelInset.x + (m_GUICoin.guiTexture.pixelInset.width * 0.5f);
				m_coinPosOnScreen.y = m_GUICoin.guiTexture.pixelInset.y + (m_GUICoin.guiTexture.pixelInset.width * 0.5f);
				m_coinPosOnScreen.z = m_GUICoin.gameObject.transform.position.z;
			}
			return m_GUICoin;
		}
	}

	private GUIView GUIShot
	{
		get
		{
			if (m_GUIShot == null)
			{
				m_hudObjectName = RewardObjectName[(int)m_rewardType];
				m_GUIShot = GameObject.Find(m_hudObjectName).GetComponent<GUIView>();
				m_shotPosOnScreen.x = m_GUIShot.guiTexture.pixelInset.x + (m_GUIShot.guiTexture.pixelInset.width * 0.5f);
				m_shotPosOnScreen.y = m_GUIShot.guiTexture.pixelInset.y + (m_GUIShot.guiTexture.pixelInset.width * 0.5f);
				m_shotPosOnScreen.z = m_GUIShot.gameObject.transform.position.z;
			}
			return m_GUIShot;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateState();
	}
	
	void UpdateState()
	{
		m_stateTime += Time.deltaTime;
		
		switch(m_state)
		{
			case RewardState.SPAWNED:
			{
				if(m_useGravity)
				{
					// The gravity modifier grows by one per second, so the counter force shrinks
					// over time. With the default 0.5, the upward force first cancels half of
					// gravity, and after about half a second the modifier reaches 1 and full
					// gravity applies.
					m_gravityMod += Time.deltaTime;
					
					m_gravityMod = Mathf.Clamp(m_gravityMod, -1.0f, 1.0f);
					
					rigidbody.AddForce(-Physics.gravity * (1.0f - m_gravityMod) * rigidbody.mass);
				}
				
				if(m_stateTime > m_idleTime)
				{
					ChangeState(RewardState.FLYING_TO_CAM);
				}
				break;
			}
			case RewardState.FLYING_TO_CAM:
			{
				// In the tutorial the meshes are hidden and the method returns early, so the
				// flight timer does not advance and the camera-facing step below is skipped.
				MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
				if(GameManager.GetInstance() != null &&
					GameManager.GetInstance().IsInTutorial() == true)
				{
					foreach(MeshRenderer thisMesh in meshes)
					{
						thisMesh.renderer.enabled = false;
					}
					return;
				}
				
				else
				{
					foreach(MeshRenderer thisMesh in meshes)
					{
						thisMesh.renderer.enabled = true;
					}
				}
				
				switch(m_rewardType)
				{
					case RewardBehavior.RewardType.COIN:
						// The world target is recomputed every frame from the fixed screen point,
						// so the reward follows the HUD element if the observer camera moves.
						m_desiredPos = GUIViewCore.Instance.ObserverCamera.ScreenToWorldPoint(m_coinPosOnScreen);
						break;
					case RewardBehavior.RewardType.SHOT_REFUND:
						m_desiredPos = GUIViewCore.Instance.ObserverCamera.ScreenToWorldPoint(m_shotPosOnScreen);
						break;
				}
				m_currentTime += Time.deltaTime;
				// Vector3.Lerp clamps its factor to 0..1, so the position stays on the target once
				// the chase time has passed.
				float normalizedCurveTime = m_currentTime / m_chaseTime;
				transform.position = Vector3.Lerp(m_originalPos, m_desiredPos, normalizedCurveTime);
				float currentScale = Vector3.Distance(transform.position, m_desiredPos);

				// Captured after the first Lerp step has already moved the object, so
				// normalizedScale starts at 1 on that frame.
				if(m_initialDist == -1.0f)
				{
					m_initialDist = currentScale;
				}

				float normalizedScale = currentScale / m_initialDist;
				// Scale tracks the remaining distance. For example, with an initial scale of 1 and
				// half the distance left, the scale is 0.05 + 0.5 × 0.95 = 0.525.
				float newScale = Mathf.Lerp(0.05f, m_initialScale, normalizedScale);
				transform.localScale = new Vector3(newScale, newScale, newScale);

				if(GetComponent<ParticleSystem>() != null)
				{
					GetComponent<ParticleSystem>().startSize = Mathf.Lerp(0.05f, 0.9f, normalizedScale);
				}

				// The time ratio only passes 1 after the object already sits on the target, so
				// collection happens on the frame after arrival.
				if(normalizedCurveTime > 1.0f)
				{
					ChangeState(RewardState.COLLECTED);
				}
				break;
			}
			case RewardState.COLLECTED:
			{
				// Once we've collected, it's all handled by the CollectReaction
				break;
			}
		}

		// This runs in every state, so a shot refund keeps turning toward the current camera even
		// after it has been collected.
		if(m_rewardType == RewardType.SHOT_REFUND) 
		{
			// Make me face the camera.
			Vector3 desiredForward = GameManager.GetInstance().GetCurrentCamera().transform.position - transform.position;
			transform.rotation = Quaternion.LookRotation(desiredForward);	
		}
	}
	
	void ChangeState(RewardState newState)
	{
		m_state = newState;
		// Resetting the state timer here is what lets the idle-time check start counting from each
		// state entry.
		m_stateTime = 0.0f;
		
		switch(m_state)
		{
			case RewardState.SPAWNED:
			{
				rigidbody.AddForce(-Physics.gravity * (1.0f - m_gravityMod) * rigidbody.mass);
				break;
			}
			case RewardState.FLYING_TO_CAM:
			{
				// Reading the property forces the lazy lookup, because UpdateState reads the
				// static screen positions directly and would otherwise use zero vectors.
				switch(m_rewardType)
				{
					case RewardBehavior.RewardType.COIN:
						{GUIView view = GUICoin;} // This is used to cause GUIView to initialize if not done already.
						break;
					case RewardBehavior.RewardType.SHOT_REFUND:
						{GUIView gui = GUIShot;} // This is used to cause GUIView to initialize if not done already.
						break;
				}

				m_originalPos = transform.position;
				// Making the body kinematic stops physics from fighting the per-frame position
				// writes of the flight.
				rigidbody.isKinematic = true;
				break;
			}
			case RewardState.COLLECTED:
			{
				if(GetComponent<ParticleSystem>() != null)
				{
					GetComponent<ParticleSystem>().Stop();
				}
				
				MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer thisMesh in meshes)
				{
					thisMesh.renderer.enabled = false;
				}
				
				if(m_audioClipPlayer != null)
				{
					m_audioClipPlayer.PlaySound("Collect_Once");
				}

				switch(m_rewardType)
				{
					case RewardBehavior.RewardType.COIN:
						((CollectReaction)GUICoin.GetComponent<CollectReaction>()).StartReaction(m_desiredPos);

						if(EPManager.GetInstance() != null)
						{
							EPManager.GetInstance().AddCoinsCollected();
						}
						if(GameManager.GetInstance() != null)
						{
							GameManager.GetInstance().IncrementCoinCount();
						}
						break;
					case RewardBehavior.RewardType.SHOT_REFUND:
						((CollectReaction)GUIShot.GetComponent<CollectReaction>()).StartReaction(m_desiredPos);
						GameManager.GetInstance().DecrementScore();
						break;
				}
				// The object is already invisible, but it stays alive one more second, during
				// which the collect sound started above can play.
				Destroy(gameObject, 1.0f);
				break;
			}
		}
	}
	
	void OnCollisionEnter(Collision colInfo)
	{
		// Plays the hit sound on every collision, in any state.
		if(m_audioClipPlayer != null)
		{
			m_audioClipPlayer.PlaySound("Hit_Once");
		}
	}
}
