/*
 * Snaps an object onto the ground or the ocean surface. It casts a ray from a point m_checkOffset
 * along the test direction back toward the object, against layer 8 only, then places the object at
 * the hit point plus m_heightOffset. Depending on flags, it can also tilt the object to the hit
 * normal or parent it to what was hit. The ocean's ModifyVerts is looked up once and kept in a
 * static field shared by every instance. It is used when m_onlyFollowOcean is set, or as a
 * fallback when the ray misses. FixedUpdate repeats the check each physics step when m_enabled and
 * m_continuous are both set.
 */
using UnityEngine;

public class GroundClamp : MonoBehaviour 
{
	public float m_heightOffset = 1.0f;
	
	public float m_currentGroundY;
	public float m_currentWaterY;
	
	public float m_checkOffset = 1.0f;
		
	public bool m_continuous = false;
	public bool m_alignToSurfaceNormal = true;
	public bool m_enabled = true;
	public bool m_onlyFollowOcean = false;
	public bool m_parentToGround = false;

	private Vector3 m_normal = Vector3.zero;
	private Vector3 m_testVector = Vector3.zero;
	private static ModifyVerts m_oceanVerts = null;

	public void SetTestDirection(Vector3 testDir)
	{
		m_testVector = testDir;
	}

	public void CheckForGround()
	{
		// A zero vector means no direction was given, so the side opposite gravity is used:
		// gravity (0, -9.81, 0) gives (0, 1, 0).
		if(m_testVector == Vector3.zero)
		{
			m_testVector = -Physics.gravity.normalized;
		}
		
		Vector3 traverseUpVec = transform.position;
		traverseUpVec += (m_testVector * m_checkOffset);

		// The ray has infinite length, so it passes through the object's position and finds ground
		// below it as well as between the start point and the object.
		Ray testRay = new Ray(traverseUpVec, (transform.position - traverseUpVec));
		RaycastHit testHit = new RaycastHit();
		int groundLayer = (1 << 8);

		if(m_onlyFollowOcean)
		{
			if(m_oceanVerts != null)
			{
				Vector3 newVector = transform.position;
					m_currentWaterY = m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z);
					newVector.y = m_currentWaterY;
					
					newVector += (m_testVector * m_heightOffset);
										
					transform.position = newVector;
			}
		}
		
		else if(Physics.Raycast(testRay, out testHit, Mathf.Infinity, groundLayer))
		{			
			// Moving platforms become the parent whether or not m_parentToGround is set, so the
			// object rides along with them.
			if(testHit.transform.tag == "MovingPlatform")
			{
				transform.parent = testHit.transform;
			}
			
			transform.position = testHit.point;
			transform.position += (m_testVector * m_heightOffset);
			m_currentGroundY = testHit.point.y;
			m_normal = testHit.normal;
			
			if(m_alignToSurfaceNormal)
			{
				// Crossing the current right axis with the normal gives a forward perpendicular to
				// the normal, so the object keeps its heading while tilting to the slope.
				Vector3 lookVec = Vector3.Cross(transform.right, testHit.normal);
			  transform.rotation = Quaternion.LookRotation(lookVec, testHit.normal);
			}
			
			if(m_parentToGround)
			{
				transform.parent = testHit.transform;
			}
		}
		
		else if(m_oceanVerts != null)
		{
			Vector3 newVector = transform.position;
				newVector.y = m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z);
				newVector += (m_testVector * m_heightOffset);

				transform.position = newVector;
		}
	}
	
	public bool IsOnGround()
	{
		Vector3 traverseUpVec = transform.position;
		// Uses m_testVector as left by CheckForGround, which Start runs, or by SetTestDirection.
		traverseUpVec += (m_testVector * m_checkOffset);

		Ray testRay = new Ray(traverseUpVec, (transform.position - traverseUpVec));
		RaycastHit testHit = new RaycastHit();
		int groundLayer = (1 << 8);
		
		return Physics.Raycast(testRay, out testHit, Mathf.Infinity, groundLayer);
	}
	
	public Vector3 GetGroundNormal()
	{
		// A zero normal means no ground hit has been stored yet. If the check also misses, zero is
		// still returned.
		if(Equals(m_normal, Vector3.zero))
		{
			CheckForGround();
		}
		
		return m_normal;
	}
	
	public void AlignToGroundNormal()
	{
		// The first call only runs the ground check, which aligns the object itself when
		// m_alignToSurfaceNormal is set. Later calls rotate to the stored normal.
		if(Equals(m_normal, Vector3.zero))
		{
			CheckForGround();
		}
		
		else
		{
			Vector3 lookVec = Vector3.Cross(transform.right, m_normal);
		  transform.rotation = Quaternion.LookRotation(lookVec, m_normal);
		}
	}
	
	public float GetWaterAmplitude()
	{
		if(m_oceanVerts != null)
		{
			return(m_oceanVerts.m_amplitude);
		}
		
		return(0.0f);
	}
	
	public float GetWaterY()
	{
		if(m_oceanVerts != null)
		{
			return(m_oceanVerts.transform.position.y);	
		}
		
		return(0.0f);
	}
	
	public float GetCurrentWaterY()
	{
		// Unlike the two getters above, this has no fallback for a missing ocean component.
		return(m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z));
	}
	
	public float GetCurrentGroundY()
	{
		return(m_currentGroundY);
	}

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
		// Only instances that start while the shared reference is null search for "sea"; once one
		// finds it, the rest reuse it.
		if(m_oceanVerts == null)
		{
			GameObject oceanGameObj = GameObject.Find("sea");
			
			if(oceanGameObj != null)
			{
				m_oceanVerts = oceanGameObj.GetComponent<ModifyVerts>();
			}
		}
		
		CheckForGround();
		
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(m_enabled)
		{
			if(m_continuous)
			{
				CheckForGround();
			}
		}
	}
}
