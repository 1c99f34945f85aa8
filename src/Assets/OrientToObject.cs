/*
 * On start, turns the object to face a scene object found by name. When m_ignoreY is set, the
 * target is flattened to this object's height. Orient later re-aims at the stored position, always
 * at the object's current height.
 */
using UnityEngine;

public class OrientToObject : MonoBehaviour
{
	private static GameObject m_staticLookAtObject = null;
	
	public string m_objToLookAt = "sunStuff_desert";
	public bool m_useStatic = true;
	public bool m_ignoreY = true;
	
	private Vector3 m_lookAtPos = Vector3.zero;
	
	public void Orient()
	{
		m_lookAtPos.y = transform.position.y;
		Vector3 lookAtVec = (m_lookAtPos - transform.position);
		lookAtVec.Normalize();
		
		if( m_ignoreY )
			transform.rotation = Quaternion.LookRotation( lookAtVec, Vector3.up );
		else
			transform.rotation = Quaternion.LookRotation( lookAtVec );
	}
	
	// Use this for initialization
	void Start ()
	{
		GameObject lookAtObj = GameObject.Find( m_objToLookAt );
		
		// Only the first instance with m_useStatic set that starts fills the shared static, and it
		// stores the lookup result even when that result is null.
		if( m_useStatic && m_staticLookAtObject == null )
			m_staticLookAtObject = lookAtObj;
		
		if( lookAtObj != null )
		{
			m_lookAtPos = lookAtObj.transform.position;
			
			if( m_ignoreY )
				m_lookAtPos.y = transform.position.y;
			
			Vector3 lookAtVec = (m_lookAtPos - transform.position);
			lookAtVec.Normalize();
			
			if( m_ignoreY )
				transform.rotation = Quaternion.LookRotation( lookAtVec, Vector3.up );
			else
				transform.rotation = Quaternion.LookRotation( lookAtVec );
		}
	}
}
