using UnityEngine;

public class Bumper : MonoBehaviour 
{
	public float m_bounceStrength;
	float m_velocity;
	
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
			foreach (ContactPoint cp in col.contacts) 
			{
				// Speed 4 with strength 2 leaves at 8.
				m_velocity = (col.rigidbody.velocity.magnitude * m_bounceStrength);
				col.rigidbody.velocity = cp.normal * m_velocity;
				animation.Play ("BumperReaction");
				// Only the first contact's normal is used.
				break;
			}
		}
	}
}
