/*
 * Keeps an object stuck to the path surface below it by raycasting back toward it from a point
 * above along the current surface normal. Each raycast hit updates the ground piece,
 * moving-platform parenting and the normal, and snaps the height while in contact. A timer fed by
 * the collision callbacks decides between free-fall and surface alignment.
 */
using UnityEngine;

public class EPGroundFollow : MonoBehaviour 
{
	public EPPathPiece m_groundObject;

	public float m_heightOffset		= 0.1f;
	public float m_heightOffsetBoosted = 0.9f;
	public float m_checkOffset		= 5.0f;
	public Vector3 m_normal			= Vector3.zero;

	private		float			m_airTimer	= 0.0f;
	private		bool			m_airborne	= true;

	public bool IsAirborne()
	{
		return m_airTimer > 0.25f;
	}
	public void CheckForGround()
	{
		if(m_normal == Vector3.zero)
		{
			// With no normal set yet, "up" is taken as the opposite of gravity.
			m_normal = -Physics.gravity.normalized;
		}
		//Space to check
		Vector3 check   = transform.position;
		check			+= m_normal * m_checkOffset;
		
		Ray ray			= new Ray();
		ray.origin		= check;
		// The ray starts m_checkOffset above the object and points back through it, so it hits the
		// surface just under the object.
		ray.direction	= transform.position - check;
		
		RaycastHit hit  = new RaycastHit();
		
		//Distance
		float maxDist	= 50.0f;
		int mask		= 1 << 8;
		
		//Debug
		float hitDist = 999.0f;
		Debug.DrawRay(ray.origin, ray.direction * 50.0f, Color.red);
		if(Physics.Raycast(ray, out hit, maxDist, mask))
		{
			//Change ground
			EPPathPiece newPath = hit.transform.root.GetComponent<EPPathPiece>();
			// The ground piece only changes when the piece that was hit is idle.
			if(newPath.IsIdle())
			{
				m_groundObject = newPath;
			}

			// Parenting to a moving platform carries the object with it; only a platform parent is
			// ever detached.
			if(hit.transform.tag == "MovingPlatform")
			{
				//Moving platform
				transform.parent = hit.transform;
			}
			else if(transform.parent != null && transform.parent.tag == "MovingPlatform")
			{
				transform.parent = null;
			}

			//Align vectors if grounded
			if(m_airborne == false)
			{
				if(EPHamster.GetInstance().IsBoosted())
				{
					transform.position	= hit.point + (m_normal * m_heightOffsetBoosted);
				}
				else
				{
					transform.position	= hit.point + (m_normal * m_heightOffset);
				}
			}
			// The hit normal is stored after snapping, so the next cast uses the surface's
			// orientation.
			m_normal			= hit.normal;
			hitDist				= hit.distance;
		}

		//Check if ongly
		if(hitDist < (m_checkOffset + 1.0f))
		{
			m_airTimer = 0.0f;
		}

		if(m_airborne)
		{
			m_airTimer += Time.deltaTime;
		}


		if(EPManager.GetInstance().IsGameOver() == false)
		{
			// Past 0.25 s airborne, the object pitches forward and falls along -normal at 0.75 of
			// gravity.
			if(m_airTimer > 0.25f)
			{
				transform.RotateAround(transform.right, Time.deltaTime * 0.75f);
				rigidbody.velocity -= (m_normal * Physics.gravity.magnitude) * Time.deltaTime * 0.75f;
			}
			else
			{
				rigidbody.velocity = Vector3.zero;
				// Otherwise, forward is rebuilt perpendicular to right and the normal so the
				// object lies flat on the surface.
				Vector3 fwd = Vector3.Cross(transform.right, m_normal);
				fwd.Normalize();
				transform.rotation	= Quaternion.LookRotation(fwd, m_normal);
			}
		}

		Debug.Log(rigidbody.velocity);
	}

	//Collision stuff
	void OnCollisionEnter(Collision colInfo)
	{
		m_airTimer	= 0.0f;
		m_airborne	= false;
	}
	void OnCollisionExit(Collision colInfo)
	{
		m_airTimer	= 0.0f;
		m_airborne	= true;
	}
}
