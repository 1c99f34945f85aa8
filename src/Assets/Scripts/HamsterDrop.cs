using UnityEngine;

public class HamsterDrop : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "Hamster")
		{
			GameManager.GetInstance().DropzoneToCannon();
			gameObject.SetActive(false);
			Destroy(col.gameObject);
		}
	}
}
