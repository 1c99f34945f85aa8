/*
 * Animates a mesh as waves. Each FixedUpdate keeps every vertex's original x and z and sets its y
 * to a fast sine of time plus the vertex's x+z, scaled by the amplitude. GetWaterHeight_External
 * lets other objects sample the same wave with the object's height added.
 */
using UnityEngine;

public class ModifyVerts : MonoBehaviour
{
	private Vector3[] m_origMeshVerts;
	private Vector3[] m_verts;
	private Mesh m_meshObj;

	public float m_amplitude = 5f;          // default amplitude
	public float m_speed = 1f;              // default speed
	public float m_frequency = 4f;          // default frequency
	
	public float GetWaterHeight_External( float x, float z )
	{
		return GetWaterHeight_Internal( x, z ) + transform.position.y;
	}

	private float ClampAngleBetweenNegPiAndPi( float angle )
	{
		while( angle < -Mathf.PI )
			angle += 2.0f * Mathf.PI;
	
		while( angle > Mathf.PI )
			angle -= 2.0f * Mathf.PI;
	
		return angle;
	}
	
	private float FastSin( float x )
	{
		x = ClampAngleBetweenNegPiAndPi( x );
		// A parabolic sine approximation that only holds on [-pi, pi], hence the wrap first. At x
		// = pi/2 it gives 1.2732*1.5708 - 0.4053*2.4674 = 2.0 - 1.0 = 1.0.
		return 1.2732395f * x + -0.4052847f * x * Mathf.Abs( x ); 
	}
	
	private float GetWaterHeight_Internal( float x, float z )
	{
		float xSpeed = Time.time * m_speed;
		float animDif = xSpeed + m_frequency * ( x + z );
		float movedY = FastSin( animDif ) * m_amplitude;

		return movedY;
	}

	// Use this for initialization
	void Start () 
	{
		m_meshObj = gameObject.GetComponent<MeshFilter>().mesh;
		
		if( m_origMeshVerts == null )
			m_origMeshVerts = m_meshObj.vertices;
		
		m_verts = new Vector3[m_origMeshVerts.Length];
	}
	
	void FixedUpdate()
	{
		for (int i = 0; i < m_verts.Length; i++)
		{
			Vector3 vec = m_origMeshVerts[i];
			vec.y = GetWaterHeight_Internal( m_origMeshVerts[i].x, m_origMeshVerts[i].z );
			
			m_verts[i] = vec;
		}

		m_meshObj.vertices = m_verts;
	}
}
