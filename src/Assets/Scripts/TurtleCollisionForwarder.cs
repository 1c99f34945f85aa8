using UnityEngine;

public class TurtleCollisionForwarder : MonoBehaviour {

	public ReflectingAreaEnemy m_turtle;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnCollisionEnter(Collision colInfo)
	{
		m_turtle.ShellCollision(colInfo);
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Hamster")
		{
			m_turtle.HeadCollision();
		}
	}
}
