/*
 * Spawns m_spawnSize FireFly objects and drives the radius and flags they read through
 * GetSwarmMin, GetSwarmMax, IsChasing and PreventGround. A Hamster entering the trigger makes the
 * swarm chase it and jumps the radius to m_expandedRadius. After m_expandedDuration it enters
 * Relocating, easing the radius back to m_condensedRadius and retargeting the putt object or,
 * during a screen transition, the cannon. Each frame the swarm's own position is moved onto its
 * chase object, and fireflies use that position as the centre for their next target.
 */
using UnityEngine;

public class FireFlySwarm : MonoBehaviour {

	private enum SwarmState {
		Idle,
		Expanding,
		Relocating,
	};

	public GameObject m_chase;
	public GameObject m_fireflyPrefab;
	public int m_spawnSize = 10;
	public float m_condensedRadius = 5.0f;
	public float m_expandedRadius = 10.0f;
	public float m_expandedDuration = 3.0f;
	public float m_condenseSmooth = 0.5f;

	private FireFly[] m_swarm;
	private float m_currentRadius;
	private float m_radiusVelocity;
	private bool m_canChase;
	private bool m_isCannon;
	private SwarmState m_state;
	private float m_stateTime;

	public float GetSwarmMin() {
		return m_currentRadius;
	}

	public float GetSwarmMax() {
		// The band runs from the radius to 2.5 times it; a radius of 5 gives targets between 5 and
		// 12.5 units away.
		return m_currentRadius * 2.5f;
	}

	public bool PreventGround() {
		// This is true in any state other than Idle, which makes fireflies keep their picked
		// points above the horizon.
		return m_state != SwarmState.Idle;
	}

	public bool IsChasing() {
		return m_canChase;
	}

	// Use this for initialization
	void Start () {
		m_currentRadius = m_condensedRadius;

		GameObject swarmGroup = new GameObject();
		swarmGroup.name = gameObject.name + "Group";

		m_swarm = new FireFly[m_spawnSize];
		for(int i = 0; i < m_spawnSize; ++i) {
			GameObject fireFly = Instantiate(m_fireflyPrefab, transform.position, transform.rotation) as GameObject;
			m_swarm[i] = fireFly.GetComponent<FireFly>();
			m_swarm[i].SetController(this);
			// Reparenting to the group after SetController stops fireflies from inheriting the
			// swarm's movement; they follow it only through the targets they pick.
			m_swarm[i].transform.parent = swarmGroup.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {

		m_stateTime += Time.deltaTime;

		switch(m_state) {
		case SwarmState.Idle:
			m_currentRadius = Mathf.SmoothDamp(m_currentRadius, m_condensedRadius, ref m_radiusVelocity, m_condenseSmooth);
			break;
		case SwarmState.Expanding:
			// Expanding does not shrink the radius, so the swarm stays wide for the whole expanded
			// period.
			if(m_stateTime > m_expandedDuration) {
				ChangeState(SwarmState.Relocating);
			}
			break;
		case SwarmState.Relocating:
			m_currentRadius = Mathf.SmoothDamp(m_currentRadius, m_condensedRadius, ref m_radiusVelocity, m_condenseSmooth);

			// A destroyed or missing chase target ends the fast chase.
			if(m_chase == null) {
				m_canChase = false;
			}

			// base it on the putt if putting
			if(Putting.GetInstance() != null) {
				// The putt object takes priority over any current target. The cannon is chosen
				// only when nothing is being chased and a transition is running.
				m_chase = Putting.GetInstance().gameObject;
				m_isCannon = false;	// is not a cannon
				m_canChase = false;
			} else if(m_chase == null && BaseScreenTransition.GetInstance().IsMidTransition()) {
				m_chase = GameManager.GetInstance().GetCannon().gameObject;
				m_isCannon = true;
				m_canChase = false;
			}
			break;
		}

		// move the fireflies around their chase object
		if(m_chase != null) {

			if(HamsterTracker.GetInstance() != null && HamsterTracker.GetInstance().gameObject == m_chase && HamsterTracker.GetInstance().IsAtRest() == true) {
				m_canChase = false;
			}

			if(m_isCannon == true) {
				Vector3 cannonScale = m_chase.transform.position;
				// For the cannon, the swarm sits at the ground height under the cannon base rather
				// than at the cannon's own height.
				cannonScale.y = m_chase.GetComponent<AimCannon>().GetCannonBase().GetComponent<GroundClamp>().GetCurrentGroundY();
				transform.position = cannonScale;
			} else {
				transform.position = m_chase.transform.position;
			}
		}

		// Chasing also ends once a chased putt object stops moving.
		if(Putting.GetInstance() != null && Putting.GetInstance().gameObject == m_chase && Putting.GetInstance().IsNotMoving() == true) {
			m_canChase = false;
		}
	}

	void ChangeState(SwarmState newState) {
		m_stateTime = 0.0f;
		m_state = newState;

		switch(newState) {
		case SwarmState.Idle:
			m_radiusVelocity = 0;
			m_canChase = false;
			break;
		case SwarmState.Expanding:
			m_currentRadius = m_expandedRadius;
			// Every firefly repicks at once, so the swarm spreads to the new radius instead of
			// waiting out each firefly's pick interval.
			for(int i = 0; i < m_swarm.Length; ++i) {
				m_swarm[i].AdjustChaseValues();
			}

			break;
		case SwarmState.Relocating:
			m_radiusVelocity = 0;
			break;
		}
	}

	void OnTriggerEnter(Collider colInfo) {
		if(colInfo.tag == "Hamster") {
			// The Hamster becomes the target directly, replacing any putt or cannon target.
			m_chase = colInfo.gameObject;
			m_isCannon = false;
			m_canChase = true;
			ChangeState(SwarmState.Expanding);
		}

	}
}
