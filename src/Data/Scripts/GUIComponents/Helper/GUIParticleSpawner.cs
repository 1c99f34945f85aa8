/*
 * Spawns a particle effect at the centre of this object's GUI texture, converted into the GUI
 * camera's world space. The effect is parented to that camera so that it moves with it, and it is
 * destroyed after 3 seconds.
 */
using UnityEngine;

public class GUIParticleSpawner : MonoBehaviour 
{
	public GameObject m_particleSystemPrefab;
	private Vector3 m_desiredPos;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SpawnParticles()
	{
		GUICamera cam = GUICamera.GetInstance();
		// The GUI camera is activated and set to its view before ScreenToWorldPoint, so the
		// conversion uses that camera's current setup.
		cam.gameObject.SetActive(true);
		cam.SetToView();
		Vector3 screenPos = new Vector3(gameObject.guiTexture.pixelInset.x + gameObject.guiTexture.pixelInset.width / 2,
		                                gameObject.guiTexture.pixelInset.y + gameObject.guiTexture.pixelInset.width / 2, 
		                                gameObject.transform.position.z);
		m_desiredPos = cam.camera.ScreenToWorldPoint(screenPos);
		// Nudges the spawn point 1 unit down and 3 units along z in world space.
		m_desiredPos.y -= 1.0f;
		m_desiredPos.z += 3.0f;
		
		//Spawn the particle system.
		Quaternion rotation = Quaternion.LookRotation(Vector3.up);

		GameObject particleEffect = Instantiate(m_particleSystemPrefab, m_desiredPos, rotation) as GameObject;
		particleEffect.layer = 26;
		particleEffect.transform.forward = -GUICamera.GetInstance().transform.up;
		particleEffect.transform.parent = GUICamera.GetInstance().transform;

		Destroy(particleEffect, 3.0f);
	}
}
