/*
 * A crab enemy waits until the EPPathPiece at its hierarchy root reports idle. It then raycasts
 * left and right to fix two patrol endpoints and shuttles between them at a random speed. A
 * hamster touching it either destroys the crab, if the hamster is boosted, or dies itself.
 * Exploding spawns a breakable death effect. Once that effect reports activation, the crab grants
 * its reward if it earned one, hides itself and schedules removal.
 */
using UnityEngine;

public class EPCrab : MonoBehaviour 
{
	//Public
	public Transform m_startPosition;
	public Transform m_endPosition;
	public float m_minMoveRate = 10.0f;
	public float m_maxMoveRate = 25.0f;
	public float m_knockForce = 25.0f;
	public float m_maxReflectRate = 75.0f;

	public GameObject m_deathParticleEffectPrefab;

	public GameObject m_treadObject;
	public GameObject m_crabObject;

	public EnemyDeathReward m_rewardObj;

	public GameObject m_explosionTransform;

	public GameObject m_treadKickupPrefab;

	public Transform m_treadLeftTransform;
	public Transform m_treadRightTransform;

	public GameObject m_knockEffectPrefab;

	//Private
	//Enums
	private enum CrabState
	{
		INIT,
		MOVING,
		EXPLODING
	};
	/// <summary>
	/// Moves INIT to MOVING when the piece turns idle and MOVING to EXPLODING through DestroyCrab;
	/// ChangeState refuses every change after EXPLODING.
	/// </summary>
	private	CrabState	m_crabState		= CrabState.INIT;
	
	//Tools
	private float		m_stateTime;
	/// <summary>
	/// True while heading to m_endPosition; UpdateMovement flips it each time the crab comes within
	/// 1 unit of its current target.
	/// </summary>
	private bool		m_travelToEnd	= true;

	private AudioClipPlayer m_audioClipPlayer;

	//FX
	private GameObject	m_treadParticle;
	
	//Crab deathParticleObject
	private GameObject	m_breakableSystem;

	//Move
	private float	m_moveRate;

	//Reward
	private bool	m_shouldSpawnReward = false;

	//Piece
	private EPPathPiece	m_piece;
	
	void Start()
	{
		// Each crab draws its own speed once, between the min and max rates, in units per second.
		m_moveRate = Random.Range(m_minMoveRate, m_maxMoveRate);

		m_audioClipPlayer = GetComponent<AudioClipPlayer>();

		// UpdateState calls into this piece every frame while in INIT, so the root must carry an
		// EPPathPiece.
		m_piece = transform.root.
			gameObject.GetComponent<EPPathPiece>();
	}
	
	void Update()
	{
		UpdateState();
	}
	void UpdateState()
	{
		m_stateTime += Time.deltaTime;
		
		switch(m_crabState)
		{
		case CrabState.INIT:
			if(m_piece.IsIdle())
			{
				CalculateStartEnd();
				// Ground clamping is switched off once CalculateStartEnd has used it to settle the
				// crab and fix the endpoints.
				GetComponent<GroundClamp>().enabled = false;
				ChangeState(CrabState.MOVING);
			}
			break;
		case CrabState.MOVING:
			{
				UpdateMovement();
			}
			break;
		case CrabState.EXPLODING:
			{
				// Waits for the spawned breakable effect to report activation before granting the
				// reward and hiding the crab; the null check guards against the effect object
				// being gone.
				if(m_breakableSystem != null && 
					m_breakableSystem.GetComponent<BreakableEmitter>().GetActivated())
				{
					SpawnReward();
					gameObject.SetActive(false);
				}
			}
			break;
		}
	}
	void ChangeState(CrabState newState)
	{
		// Every request after EXPLODING is ignored, so repeated hits or DestroyCrab calls cannot
		// spawn a second death effect or restart the tread sounds.
		if(m_crabState == CrabState.EXPLODING)
		{
			return;
		}

		m_crabState = newState;
		m_stateTime = 0.0f;

		switch(newState)
		{
		case CrabState.MOVING:
			// The first move creates the tread particle and parents it to the left tread so it
			// travels with it; later moves replay the existing system.
			if(m_treadParticle == null)
			{
				m_treadParticle = Instantiate(m_treadKickupPrefab, 
											   m_treadLeftTransform.position, 
											   m_treadLeftTransform.rotation) 
											   as GameObject;
				m_treadParticle.transform.position = m_treadLeftTransform.position;
				m_treadParticle.transform.rotation = m_treadLeftTransform.rotation;
				m_treadParticle.transform.parent = m_treadLeftTransform;
			}
			else
			{
				m_treadParticle.GetComponent<ParticleSystem>().Play();
			}
			m_audioClipPlayer.PlaySound("CrabTread_Loop");
			m_audioClipPlayer.PlaySound("CrabEngineIdle_Loop");
			m_treadObject.GetComponent<AnimateUV>().SetShouldAnimate(true);
			break;
		case CrabState.EXPLODING:
			{
				m_breakableSystem = Instantiate(m_deathParticleEffectPrefab,
										m_explosionTransform.transform.position,
										m_explosionTransform.transform.rotation) as GameObject;
				Destroy(m_breakableSystem, 5.0f);
			}
			break;
		}
	}
	
	//Movement
	void UpdateMovement()
	{
		Vector3	destination	= m_travelToEnd ? 
			m_endPosition.position : m_startPosition.position;
		
		Vector3	direction	= destination - transform.position;
		direction.Normalize();
		
		transform.position += (direction * m_moveRate * Time.deltaTime);

		// The arrival test copies the crab's own height into the target so vertical offset is
		// ignored; at rate 10 and a 0.02 s frame the crab moves 0.2 units per frame against the
		// 1-unit arrival window.
		Vector3 dest2 = destination;
		dest2.y = transform.position.y;
		if(Vector3.Distance(transform.position, dest2) < 1.0f)
		{
			m_travelToEnd = !m_travelToEnd;
		}
	}
	
	//Reward
	void SpawnReward()
	{
		if(m_shouldSpawnReward == true)
		{
			m_rewardObj.Activate();
		}

		// Removal runs one second later through Invoke, after the reward decision.
		Invoke("DelayCompletion", 1.0f);
	}
	void DelayCompletion()
	{
		// After unparenting, this object is its own root, so the Destroy below removes the crab's
		// own GameObject.
		transform.parent = null;
		Destroy(transform.root.gameObject);
	}

	//Destroy External
	public void DestroyCrab()
	{
		ChangeState(CrabState.EXPLODING);
	}
	void OnTriggerEnter(Collider col)
	{
		switch(col.tag)
		{
		case "Hamster":
		{
			GameObject go = col.transform.root.gameObject;
			GameObject eff = Instantiate(m_knockEffectPrefab, go.transform.position, Quaternion.identity) as GameObject;
			Destroy(eff, 3.0f);

			// A boosted hamster wins: it marks the reward, renews the hamster's boost, counts a
			// kill and explodes the crab. Otherwise the hamster is bisected and the camera follows
			// the returned ghost without turning to it.
			if(EPHamster.GetInstance().IsBoosted() == true)
			{
				//Spawn reward
				m_shouldSpawnReward = true;
				EPHamster.GetInstance().ActivateBoost(EPHamster.GetInstance().gameObject);
				EPManager.GetInstance().AddKilledEnemy();
				DestroyCrab();
			}
			else
			{
				EPFollowCamera.GetInstance().WatchGhost(EPHamster.GetInstance().m_death.SpawnBisectDeathChunks(), false);
				EPHamster.GetInstance().DeadHamster();
			}
		}break;
		}
	}
	
	//Ground
	void CalculateStartEnd()
	{
		GetComponent<GroundClamp>().SetTestDirection(m_piece.m_startConnection.up);
		// The raycasts below hit only colliders on layer 20.
		int mask	= 1 << 20;
		
		GetComponent<GroundClamp>().CheckForGround();
		
		Ray ray = new Ray();
		ray.origin	= transform.position;
		ray.direction = transform.right;
		RaycastHit hit = new RaycastHit();
		hit = new RaycastHit();
		// The ray along the crab's right sets the start point and the ray along its left sets the
		// end point; a ray that hits nothing leaves that endpoint where it was.
		if(Physics.Raycast(ray,out hit, float.PositiveInfinity, mask))
		{
			m_startPosition.position = hit.point;
		}
		
		ray = new Ray();
		ray.origin	= transform.position;
		ray.direction = -transform.right;
		hit = new RaycastHit();
		if(Physics.Raycast(ray,out hit, float.PositiveInfinity, mask))
		{
			m_endPosition.position = hit.point;
		}
	}
}
