/*
 * Eases the camera toward a fixed point offset (14, 7, -2.5) from the look target's position at
 * Start, and aims at the current target every frame. SetTarget changes only where it looks, not
 * where it moves.
 */
using UnityEngine;

public class PipeCamera : MonoBehaviour 
{
	public GameObject m_lookObject;
	
	private Vector3 m_correctedPos = new Vector3();
	private float xCorrected = 14.0f;
	private float yCorrected = 7.0f;
	private float zCorrected = -2.5f;
	
	private static PipeCamera m_instance = null;
		
	void Awake()
	{
		m_instance = this;
	}
	
	void Start()
	{
		if(m_lookObject == null)
		{
			m_lookObject = PipeSystem.GetInstance().GetStartObject();
		}
		
		Vector3 correctedOffset = m_lookObject.transform.position;
		m_correctedPos = new Vector3(correctedOffset.x + xCorrected, correctedOffset.y + yCorrected, correctedOffset.z + zCorrected);
	}
	
	public void SetTarget(GameObject point)
	{
		m_lookObject = point;
	}
		
	// Update is called once per frame
	void Update () 
	{
		Vector3 dampVec = Vector3.zero;
		
		// dampVec is reset to zero each frame, so SmoothDamp keeps no velocity between frames.
		transform.position = Vector3.SmoothDamp(transform.position, m_correctedPos, ref dampVec, 0.06f); 
		transform.LookAt(m_lookObject.transform.position);
	}
	
	public static PipeCamera GetInstance()
	{
		return (m_instance);
	}
}
