/*
 * Finds the surface height beneath the object by casting a ray down along gravity, starting
 * m_checkOffset above it, against layer 8; if that misses, it uses the sea's water height and
 * clears m_isGround. Checks run in Awake, in Start and, while enabled, in each physics step.
 */
using UnityEngine;

public class GroundSampler : MonoBehaviour 
{
	public float m_checkOffset = 1.0f;
	public float m_currentGroundY;
	
	public bool m_isGround = true;
	public bool m_enabled = false;

	private ModifyVerts m_oceanVerts;
	
	public void CheckForGround()
	{		
		Vector3 traverseUpVec = transform.position;
		traverseUpVec += -Physics.gravity.normalized * m_checkOffset;

		Ray testRay = new Ray(traverseUpVec, (transform.position - traverseUpVec));
		RaycastHit testHit = new RaycastHit();
		int groundLayer = (1 << 8);
		
		if(Physics.Raycast(testRay, out testHit, Mathf.Infinity, groundLayer))
		{
			m_currentGroundY = testHit.point.y;
			m_isGround = true;
		}
		
		else if(m_oceanVerts != null)
		{
			m_currentGroundY = m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z);
			m_isGround = false;
		}
	}

	public float GetCurrentGroundY()
	{
		return(m_currentGroundY);
	}
	
	public bool IsGround()
	{
		return(m_isGround);
	}
	
	// Use this for initialization
	void Awake () 
	{
		// m_oceanVerts is not set until Start, so a miss here leaves both fields at their previous
		// values.
		CheckForGround();
	}
	
	void Start()
	{
		m_oceanVerts = GameObject.Find("sea").GetComponent<ModifyVerts>();
		CheckForGround();
	}

	void FixedUpdate()
	{
		if(m_enabled)
		{
			CheckForGround();
		}
	}
}
