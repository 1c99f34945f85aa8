/*
 * Rises smoothly to m_maxHeight above its start position. It destroys itself once
 * m_maxTimeToDisplay seconds pass or a screen transition reaches its covered mid-point.
 */
using UnityEngine;

public class BloodPoolProjector : MonoBehaviour
{

	float m_currentTime = 0.0f;
	public float m_maxHeight = 50.0f;
	public float m_moveSmoothTime = 1.5f;

	Vector3 m_cameraMoveVelocity = Vector3.zero;

	Vector3 m_finalPos = Vector3.zero;

	public float m_maxTimeToDisplay = 10.0f;

	// Use this for initialization
	void Start () 
	{
		m_finalPos = transform.position + Vector3.up * m_maxHeight;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_currentTime += Time.deltaTime;
	
		transform.position = Vector3.SmoothDamp( transform.position, m_finalPos, ref m_cameraMoveVelocity, m_moveSmoothTime );
		
		// A BaseScreenTransition instance must exist; otherwise this line throws.
		if( BaseScreenTransition.GetInstance().IsMidTransition() || m_currentTime > m_maxTimeToDisplay )
		{
			Destroy( gameObject );
		}
	}
}
