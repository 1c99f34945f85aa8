/*
 * On start, activates one randomly chosen group and deactivates all the others. With an empty
 * array or random start off, nothing changes.
 */
using UnityEngine;

public class GeomGroupPicker : MonoBehaviour 
{
	public GameObject[] m_geomGroups;
	public bool m_startWithRandom = true;

	// Use this for initialization
	void Start () 
	{
		if( m_startWithRandom && m_geomGroups.Length > 0 )
		{
			int activeIdx = Random.Range( 0, m_geomGroups.Length );
			for( int i = 0; i < m_geomGroups.Length; ++i )
			{
				m_geomGroups[ i ].SetActive( i == activeIdx );
			}
		}
	}
}
