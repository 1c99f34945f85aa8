using UnityEngine;

public class ClearHamsters : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnTriggerEnter(Collider collide)
	{
		if (collide.gameObject.tag == "Hamster")
		{
			Destroy (collide.gameObject);
		}
		
		if (GameManager.GetInstance() != null)
		{
			AttachObject.GetInstance().DetachObjects();
			GameManager.GetInstance().ShotFailure();
		}
	}
}
