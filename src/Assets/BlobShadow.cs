/*
 * Spawns a shadow projector from a prefab as a child of this object. If the prefab has a
 * Projector, its clip planes and field of view are set. The projector is placed at an offset from
 * the object, aimed straight down, and when m_static is false LateUpdate repeats that placement
 * every frame.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour
{
	public GameObject m_blobShadowPrefab;
	public Vector3 m_Offset;
   	private GameObject m_projector;
	public float m_fov = 30f;
	public float m_nearClip = 0.1f;
	public float m_farClip = 300f;
	/// <summary>
	/// When true, m_Offset is measured along the object's own right, up and forward axes; otherwise
	/// it is added in world space. For example, an offset of (0,2,0) on a tilted object moves along
	/// its tilted up axis.
	/// </summary>
	public bool m_useLocal = true;
	public bool m_static = true;
	
	void Start () 
	{
		m_projector = Instantiate( m_blobShadowPrefab ) as GameObject;
		m_projector.transform.parent = gameObject.transform;
		
		Projector shadowprojector = m_projector.GetComponent<Projector>();
		if (shadowprojector != null)
		{
	      	shadowprojector.nearClipPlane = m_nearClip;
	      	shadowprojector.farClipPlane = m_farClip;
	    	shadowprojector.fieldOfView = m_fov;
		}
      
	    Vector3 vec = transform.position;
		if (m_useLocal)
		{
			vec += transform.right*m_Offset.x;
			vec += transform.up*m_Offset.y;
			vec += transform.forward*m_Offset.z;
			
		}
		else
			vec += m_Offset;
	    
	    m_projector.transform.position = vec;
	    
		Quaternion rotation = Quaternion.LookRotation(Vector3.down);
		m_projector.transform.rotation = rotation;	    
	}

	void LateUpdate () 
	{
		if (m_static == false)
		{
		    Vector3 vec = transform.position;
			if (m_useLocal)
			{
								vec += transform.right*m_Offset.x;
				vec += transform.up*m_Offset.y;
				vec += transform.forward*m_Offset.z;
				
			}
			else
				vec += m_Offset;
			
		    m_projector.transform.position = vec;
		    
			Quaternion rotation = Quaternion.LookRotation(Vector3.down);
			m_projector.transform.rotation = rotation;
    	}
	}
}
