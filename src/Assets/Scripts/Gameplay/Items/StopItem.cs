/*
 * Stops the hamster on surfaces whose physics material is the glue material. On contact, if
 * stopping is enabled, it zeroes the body's motion, snaps it onto the surface and leaves a
 * temporary glue blob. Otherwise it enables the HUD glue button and, through UpdateState, disables
 * it again once the object is more than 1 unit from the last glue contact. EnableGlue sets the
 * flag that decides which of these happens.
 */
using UnityEngine;

public class StopItem : MonoBehaviour
{
	public GameObject m_glueBlob;
	public bool m_canAirActivate;
	
	private static StopItem m_instance;
	private bool m_stopEnabled;
	
	private Vector3 m_testVector = Vector3.zero;
	
	private enum GlueState
	{
		Idle,
		Stopping
	}
	
	private GlueState m_state;

	private bool m_checkGround;
	private Vector3 m_lastGround = Vector3.zero;

	public bool IsStopEnabled()
	{
		return m_stopEnabled;
	}
	
	public void EnableGlue(bool val)
	{
		m_stopEnabled = val;
	}

	public static StopItem GetInstance()
	{
		return m_instance;
	}

	private void Awake
		      () {
		m_instance = this;
	}

	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
		UpdateState ();
	}
	
	private void UpdateState()
	{
		switch (m_state)
		{
		case GlueState.Idle:
			// If using a glue activation button, check if we are not touching the ground anymore.
			if( m_checkGround ) {
				// The button stays enabled within 1 unit of m_lastGround, which the collision
				// handlers refresh.
				if(Vector3.Distance(transform.position, m_lastGround) > 1.0f) {
					HUD.GetInstance().GlueButtonEnabled(false);
				}
			}
			break;
		case GlueState.Stopping:
			break;
		}
	}
	
	private void ChangeState(GlueState state)
	{
		switch(state)
		{
		case GlueState.Idle:
			break;
		case GlueState.Stopping:
			HamsterTracker.GetInstance().m_hamsterMesh.animation.CrossFade("Splat", 0.25f);
			// Velocities are written only for a non-kinematic body.
			if (!rigidbody.isKinematic) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.useGravity = false;
			}
			
			if( HamsterTracker.GetInstance() != null ) {
				HamsterTracker.GetInstance().SetAtRest();
			}
			
			// The ray starts 2 units out along the contact normal and points back at the body, so
			// it crosses the contact surface.
			Vector3 newPos = transform.position;
			newPos += m_testVector * 2.0f;
			Ray ray = new Ray(newPos, transform.position - newPos);
			RaycastHit hit = new RaycastHit();

			// LayerMask
			int ground = 1 << 8;
			
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, ground))
			{
				transform.position = hit.point;
				
                // Crossing right with the surface normal gives a forward vector lying in the
                // surface, so the object lies flat on the hit point.
                Vector3 forward = Vector3.Cross(transform.right, hit.normal);
				transform.rotation = Quaternion.LookRotation(forward, hit.normal);
			}
			else
			{
				Debug.LogError("Glue missed ground");
			}
			
			// INSTANTIATE THEN DESTROY IT
			GameObject glueObj = Instantiate(m_glueBlob, transform.position, transform.rotation) as GameObject;
			Destroy (glueObj, 3.0f);
			
			// STATS
			StatManager.GetInstance().IncrementItemsUsedStat();
			
			HUD.GetInstance().GlueButtonEnabled(false);
			break;
		}
		// The state is assigned after the entry work, so ChangeState sees the old m_state while
		// that work runs.
		m_state = state;
	}
	
	private void OnCollisionEnter(Collision colInfo)
	{
		// Only the first contact is checked, and it is checked by material name; Unity names
		// runtime material copies with " (Instance)".
		if (colInfo.contacts.Length == 0) {
			return;
		}
		ContactPoint cp = colInfo.contacts [0];

		if( cp.otherCollider.collider.material.name == "Glue (Instance)" )
		{
			m_checkGround = true;
			m_lastGround = transform.position;
			// Enable glue effect animaton immediately if the stop item is active.
			if (m_stopEnabled) {
				m_testVector = cp.normal;
				ChangeState(GlueState.Stopping);
			} else {
				HUD.GetInstance().GlueButtonEnabled( true );		// 버튼 활성화 의미
			}
		}
	}

	private void OnCollisionStay(Collision colInfo) {
		if (colInfo.contacts.Length == 0) {
			return;
		}
		// Unlike OnCollisionEnter, this scans every contact and leaves m_checkGround and the HUD
		// button alone. It keeps m_lastGround at the latest glue contact.
		for (int i=0; i < colInfo.contacts.Length; ++i) {
			ContactPoint cp = colInfo.contacts [i];

			if (cp.otherCollider.collider.material.name == "Glue (Instance)") {
				m_lastGround = transform.position;
				// Enable glue effect animaton immediately if the stop item is active.
				if (m_stopEnabled) {
					m_testVector = cp.normal;
					ChangeState (GlueState.Stopping);
				}
			}
		}
	}
}
