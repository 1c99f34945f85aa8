using UnityEngine;

public class IrisBehavior : MonoBehaviour 
{
	public void IrisClosed()
	{
		BaseScreenTransition.GetInstance().SwitchToNextCamera();
	}

	public void IrisOpen()
	{
		BaseScreenTransition.GetInstance().EndTransition();
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
