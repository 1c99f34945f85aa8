using UnityEngine;

public class Flipper : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Hamster")
		{
			Vector3 vel = col.rigidbody.velocity;
			vel.y = 0.0f;
			col.rigidbody.velocity = vel * 2.0f;
			animation.Play("FlipperAnim");
		}
	}
}
