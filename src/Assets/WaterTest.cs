/*
 * On each physics step, draws a red debug line from this object straight to the wave height that
 * OCHEN's ModifyVerts reports at the object's x and z.
 */
using UnityEngine;

public class WaterTest : MonoBehaviour
{
	public GameObject OCHEN;
	
	private ModifyVerts m_modVert;
	
	void Start ()
	{
		m_modVert = OCHEN.GetComponent<ModifyVerts>();
	}

	private void CheckWater()
	{
		float wHeight = m_modVert.GetWaterHeight_External( transform.position.x, transform.position.z );
		
		Vector3 checkPos = transform.position;
		checkPos.y = wHeight;
		Debug.DrawLine( transform.position, checkPos, Color.red );
	}

	void FixedUpdate ()
	{
		CheckWater();
	}
}
