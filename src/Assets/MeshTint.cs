using UnityEngine;

public class MeshTint : MonoBehaviour
{
	public string m_propertyName = "_Color";
	public GameObject[] m_tintMeshes;
	public Color m_currentColor = Color.white;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		for( int i = 0; i < m_tintMeshes.Length; ++i )
		{
			m_tintMeshes[ i ].renderer.material.SetColor( m_propertyName, m_currentColor );
		}
	}
}
