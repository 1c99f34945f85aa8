/*
 * Launches a hamster prefab backwards from this object at random intervals, but only while no
 * Hamster-tagged object exists.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {
	
	public Rigidbody hamster;
	public float shootForce = 300f;

	public AudioClip shootSound;

	private float NextSpawn;



	// Use this for initialization
	void Start () 
	{
        audio.clip = shootSound;
	
		NextSpawn = Random.Range(0.0f, 4.2f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		 NextSpawn -= Time.deltaTime;
		// The timer keeps falling while a hamster exists, so the next shot follows as soon as none
		// remain.
		if(NextSpawn < 0f && GameObject.FindGameObjectsWithTag("Hamster").Length == 0)
		{
            audio.Play();
			Rigidbody shootHamster = Instantiate(hamster, this.transform.position, Quaternion.identity) as Rigidbody;
			
			shootHamster.AddForce(-this.transform.forward * shootForce);
			
			NextSpawn = Random.Range(1.8f, 4.2f);
		}
	}
}
