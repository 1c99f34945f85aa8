using UnityEngine;

public class PathFollower : MonoBehaviour 
{
	public string m_pathToFollow;
	public bool m_pingPong = false;
	public float m_speed = 2.0f;
	
	// Use this for initialization
	void Start () 
	{
		iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(m_pathToFollow), "easeType", "easeInOutQuad", "looptype", (m_pingPong ? iTween.LoopType.pingPong : iTween.LoopType.none), "speed", m_speed));
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
