using UnityEngine;

public class EPSmallCoin : MonoBehaviour {
	
	public float m_checkOffset = 5.0f;
	public float m_heightOffset = 2.0f;

	Vector3 m_pieceUp = new Vector3(0.0f, 0.0f, 0.0f);
	
	//How fast it spins
	public float m_rotSpeed = 2.0f;
	
	void Start () {
		//Attempt to connect to ground
		AttachToGround();
	}
	
	void Update () {
		//Spin around the module's up
		transform.RotateAround(m_pieceUp, m_rotSpeed * Time.deltaTime);
	}
	
	//Connects to the ground and sets parent to the object the coin is on top of
	void AttachToGround() {
		//Get the start piece's up
		m_pieceUp = transform.root.gameObject.GetComponent<EPPathPiece>().m_startConnection.up;
		
		//Calc raycast points
		Vector3 upOffset = m_pieceUp;
		Vector3 start = transform.position;
		start = start + (upOffset * m_checkOffset);
		
		Ray ray = new Ray(start, transform.position - start);
		RaycastHit rayHit = new RaycastHit();
		
		//Check for ground
		int layerMask = 1 << 8;
		if (Physics.Raycast(ray, out rayHit, Mathf.Infinity, layerMask))	{
			//Move it on top of the ground
			transform.position = rayHit.point + (upOffset * m_heightOffset);
			
			//Orient it along the piece's up
			Vector3 forward = Vector3.Cross(transform.right, m_pieceUp);
			transform.rotation = Quaternion.LookRotation(forward, m_pieceUp);
			
			//Parent to the object it lands on
			transform.parent = rayHit.transform;
		}
	}
}
