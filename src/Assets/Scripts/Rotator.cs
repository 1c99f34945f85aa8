/*
 * Spins an object at a speed set for each axis. Start picks each speed at random between min and
 * max unless SetRotSpeed already supplied one. It then gives each axis with a non-zero speed a
 * random starting turn. Update applies speed times frame time in one of three modes: accumulated
 * Euler angles written to the local rotation, turns about world axes, or turns about the object's
 * own axes.
 */
using UnityEngine;

public class Rotator : MonoBehaviour 
{
	public bool m_useWorld = false;
	public bool m_useCumulative = false;

	public Vector3 m_minRotSpeed = Vector3.zero;
	public Vector3 m_maxRotSpeed = Vector3.zero;
	
	private Vector3 m_rotSpeed = Vector3.zero;
	
	private Vector3 m_currentRot = Vector3.zero;
	
	private bool m_shouldSetRot = true;
	
	public void SetRotSpeed(Vector3 rotSpeed)
	{
		m_rotSpeed = rotSpeed;
		// Called before Start, this stops the random pick; after Start it simply changes the
		// speed.
		m_shouldSetRot = false;
	}
	
	public Vector3 GetRotSpeed()
	{
		return(m_rotSpeed);
	}
	
	// Use this for initialization
	void Start () 
	{	
		if(m_shouldSetRot)
		{
			m_rotSpeed.x = Random.Range(m_minRotSpeed.x, m_maxRotSpeed.x);
			m_rotSpeed.y = Random.Range(m_minRotSpeed.y, m_maxRotSpeed.y);
			m_rotSpeed.z = Random.Range(m_minRotSpeed.z, m_maxRotSpeed.z);
		}

		if(m_rotSpeed.x != 0.0f)
		{
			transform.RotateAroundLocal(transform.right, Random.Range(0.0f, 360.0f));
		}

		if(m_rotSpeed.y != 0.0f)
		{
					transform.RotateAroundLocal(transform.up, Random.Range(0.0f, 360.0f));
		}


		if(m_rotSpeed.z != 0.0f)
		{
			transform.RotateAroundLocal(transform.forward, Random.Range(0.0f, 360.0f));
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Cumulative mode rebuilds the local rotation from angles that start at zero, so the
		// random start turns from Start are overwritten on the first frame. Here speeds are
		// degrees per second, since Quaternion.Euler takes degrees.
		if(m_useCumulative)
		{
			m_currentRot.x += m_rotSpeed.x *  Time.deltaTime;
			m_currentRot.y += m_rotSpeed.y *  Time.deltaTime;
			m_currentRot.z += m_rotSpeed.z *  Time.deltaTime;
		
			transform.localRotation = Quaternion.Euler(m_currentRot.x, m_currentRot.y, m_currentRot.z);
		}
		
		else if(m_useWorld)
		{
			transform.RotateAroundLocal(Vector3.right, m_rotSpeed.x * Time.deltaTime);
			transform.RotateAroundLocal(Vector3.up, m_rotSpeed.y *  Time.deltaTime);
			transform.RotateAroundLocal(Vector3.forward, m_rotSpeed.z *  Time.deltaTime);
		}
		
		else
		{
			transform.RotateAroundLocal(transform.right, m_rotSpeed.x *  Time.deltaTime);
			transform.RotateAroundLocal(transform.up, m_rotSpeed.y *  Time.deltaTime);
			transform.RotateAroundLocal(transform.forward, m_rotSpeed.z *  Time.deltaTime);
		}
	}
}
