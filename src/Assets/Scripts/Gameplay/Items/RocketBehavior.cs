/*
 * Turns a spawned rocket into a loose physics object once the boost ends, then removes it by an
 * explosion or a splash. RocketItem calls FreakOut or ExplodeRocket, and Update needs FreakOut to
 * have set m_move and enabled the GroundSampler first.
 */
using UnityEngine;

public class RocketBehavior : MonoBehaviour
{
	public GameObject m_tail;
	public Vector3 m_minRot = new Vector3(-10.0f, -10.0f, -10.0f);
	public Vector3 m_maxRot = new Vector3(10.0f, 10.0f, 10.0f);
	public GameObject m_waterSplashPrefab;
	public ParticleSystem m_smoke;
	public ParticleSystem m_explode;

	private bool m_move;

	private GroundSampler m_groundSampler;

	public void FreakOut()
	{
		// HIT
		transform.parent = null;
		
		// Detaching and switching to non-kinematic gravity hands the rocket to the physics engine.
		// With m_normalSpeed at 30, the random factor gives a launch speed between 15 and 22.5.
		m_move = true;
		m_tail.SetActive (false);
		m_smoke.Play ();
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		
		rigidbody.velocity = transform.forward * RocketItem.GetInstance ().m_normalSpeed * Random.Range (0.5f, 0.75f);
		float xRot = Random.Range (m_minRot.x, m_maxRot.x);
		float yRot = Random.Range (m_minRot.y, m_maxRot.y);
		float zRot = Random.Range (m_minRot.z, m_maxRot.z);
		Vector3 rot = new Vector3 (xRot, yRot, zRot);
		rigidbody.AddTorque (rot);
		
		// MODIFY GROUND SAMPLER
		m_groundSampler.m_enabled = true;
		// A solid collider lets OnCollisionEnter fire, so the rocket can explode on impact.
		collider.isTrigger = false;
	}

	public void ExplodeRocket()
	{
		// Unparenting keeps the explosion alive after the rocket is destroyed. It is removed half
		// a second after its duration ends.
		m_explode.transform.parent = null;
		m_explode.Play ();
		Destroy (m_explode, m_explode.duration + 0.5f);
		Destroy (this.gameObject);
	}
	
	// Use this for initialization
	private void Start()
	{
		m_groundSampler = GetComponent<GroundSampler>();
	}
	
	// Update is called once per frame
	private void Update()
	{
		// The splash check runs only after FreakOut, and only while the sampler reports no ground
		// below.
		if (m_move && !m_groundSampler.IsGround()) {
			// A splash fires when the rocket is less than 2 units above the sampled surface. For
			// example, at y 5.5 over a surface at 4, the gap is 1.5.
			if( transform.position.y - m_groundSampler.GetCurrentGroundY() < 2.0f ) {
				// MAKE A SPLASH
				GameObject tempSplash = Instantiate(m_waterSplashPrefab, transform.position, Quaternion.identity) as GameObject;
				Destroy(tempSplash, 3.0f);
				// The smoke is detached so it can fade for 3 seconds after the rocket object is
				// gone.
				m_smoke.transform.parent = null;
				m_smoke.Stop ();
				Destroy (m_smoke, 3.0f);
				Destroy(this.gameObject);
			}
		}
	}

	private void OnCollisionEnter( Collision colInfo ) {
		// Touching the hamster does not detonate it; any other collision does.
		if( colInfo.gameObject != HamsterTracker.GetInstance().gameObject ) {
			ExplodeRocket();
		}
	}
}
