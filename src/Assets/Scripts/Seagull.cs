/*
 * A seagull that flies until the Hamster hits it, either by collision or through GotHit. It then
 * plays "Hit" and falls under gravity. When it comes within 2 units of the sampled ground, or
 * collides with something while falling, it removes itself. Outside the credits it also hands the
 * camera back to the follow camera. StartGliding and StartFlapping are called through the parent's
 * forwarder.
 */
using UnityEngine;

public class Seagull : MonoBehaviour {

	private enum SeaGullState {
		Flying,
		GotHit,
		Falling
	};

	public Animation m_seagullAnim;
	public EnemyDeathReward m_reward;
	public GameObject m_hitEffectPrefab;
	public GameObject m_waterSplashPrefab;

	private GroundSampler m_groundSampler;
	private SeaGullState m_state;
	private float m_stateTime = 0.0f;

	// Use this for initialization
	void Start () {
		m_groundSampler = GetComponent<GroundSampler>();
		ChangeState(SeaGullState.Flying);
	}
	
	// Update is called once per frame
	void Update () {
		UpdateState();
	}

	void UpdateState() {
		m_stateTime += Time.deltaTime;
		switch(m_state) {
		case SeaGullState.Flying:
			break;
		case SeaGullState.GotHit:
			if(m_seagullAnim.IsPlaying("Hit") == false) {
				ChangeState(SeaGullState.Falling);
			}
			break;
		case SeaGullState.Falling:
			// within bouncing range
			if(transform.position.y - m_groundSampler.GetCurrentGroundY() < 2.0f) {

				// hit ground or water
				if(m_groundSampler.IsGround() == true) {
					// Ground effects are destroyed after 5 seconds and water splashes after 3,
					// both independently of the bird itself.
					GameObject hitEffect = Instantiate(m_hitEffectPrefab, transform.position, Quaternion.identity) as GameObject;
					Destroy(hitEffect, 5.0f);
				} else {
					// hit water
					GameObject waterSplash = Instantiate(m_waterSplashPrefab, transform.position, Quaternion.identity) as GameObject;
					Destroy(waterSplash, 3.0f);
				}

				// if not credits
				if(SceneTransition.GetInstance() != null && SceneTransition.GetInstance().m_credits == false) {

					// transition out
					if(HamsterTracker.GetInstance() != null && GameManager.GetInstance() != null && GameManager.GetInstance().GetCurrentCamera() != FollowCamera.GetInstance().camera) {
						// The camera is switched only when the follow camera is not already
						// current.
						GameManager.GetInstance().EnableFollowCam(HamsterTracker.GetInstance().gameObject, false);
					}
				}

				Destroy(gameObject);
			}
			break;
		}
	}

	void ChangeState(SeaGullState newState) {
		m_state = newState;
		m_stateTime = 0.0f;
		switch(m_state) {
		case SeaGullState.Flying:
			break;
		case SeaGullState.GotHit:
			GameObject hitEffect = Instantiate(m_hitEffectPrefab, transform.position, Quaternion.identity) as GameObject;
			Destroy(hitEffect, 5.0f);

			// The reward fires only outside the credits and when one is assigned.
			if(SceneTransition.GetInstance() != null && SceneTransition.GetInstance().m_credits == false && m_reward != null) {
				m_reward.Activate();
			}

			if(SceneTransition.GetInstance() != null && SceneTransition.GetInstance().m_credits == false) {
				// The drama camera focuses on this bird for its hit and fall.
				GameManager.GetInstance().SwitchToDramaCatCamera(gameObject, true);
			}

			// send message back to the bezier script to stop searching
			transform.parent.gameObject.GetComponent<SeagullFlightMessageForwarder>().BirdDown();

			m_seagullAnim.CrossFade("Hit", 0.25f);
			break;
		case SeaGullState.Falling:
			m_seagullAnim.CrossFade("Fall", 0.25f);
			// Gravity is turned on only now, so the bird keeps to its flight path until it falls.
			rigidbody.useGravity = true;
			m_groundSampler.m_enabled = true;
			break;
		}
	}

	void OnCollisionEnter(Collision colInfo) {
		// Only the first contact point is examined.
		if(colInfo.contacts.Length > 0) {
			ContactPoint contactPoint = colInfo.contacts[0];

			// if we're searching for the player and we hit the player
			if(m_state == SeaGullState.Flying && contactPoint.otherCollider.tag == "Hamster") {
				// The Flying check stops any further hits during Hit or Falling from restarting
				// the hit sequence.
				ChangeState(SeaGullState.GotHit);
			}

			// if we were falling and hit the ground
			if(m_state == SeaGullState.Falling) {
				// This ends the fall like the ground-distance check in UpdateState does, but
				// spawns no effect.
				if(SceneTransition.GetInstance() != null && SceneTransition.GetInstance().m_credits == false) {
					// transition out
					if(HamsterTracker.GetInstance() != null && GameManager.GetInstance() != null && GameManager.GetInstance().GetCurrentCamera() != FollowCamera.GetInstance().camera) {
						GameManager.GetInstance().EnableFollowCam(HamsterTracker.GetInstance().gameObject, false);
					}
				}
				Destroy(gameObject);
			}
		}
	}

	public void StartGliding() {
		m_seagullAnim.CrossFade("Glide", 0.25f);
	}

	public void StartFlapping() {
		m_seagullAnim.CrossFade("Flap", 0.25f);
	}

	/// <summary>
	/// This entry point skips the Hamster tag check, so a hit can also be triggered from outside
	/// the class.
	/// </summary>
	public void GotHit() {
		ChangeState(SeaGullState.GotHit);
	}


}
