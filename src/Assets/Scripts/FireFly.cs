using UnityEngine;

public class FireFly : MonoBehaviour {

	public GameObject m_chase;
	public float m_radiusMin;
	public float m_radiusMax;
	public float m_chaseSmoothMin = 0.5f;
	public float m_chaseSmoothMax = 1.0f;
	public float m_minPickInterval = 1.0f;
	public float m_maxPickInterval = 3.0f;

	private Vector3 m_velocity = Vector3.zero;
	private Vector3 m_offset = Vector3.zero;
	private Vector3 m_chasePos = Vector3.zero;
	private float m_currentSmooth;
	private float m_currentPickInterval;
	private float m_timeSinceLastPick;
	private FireFlySwarm m_controller;
	private float m_xSweepMin;

	public void SetController(FireFlySwarm controller) {
		transform.parent = controller.transform;
		m_chase = controller.gameObject;
		m_controller = controller;
	}

	// Use this for initialization
	void Start () {
		AdjustChaseValues();
	}
	
	// Update is called once per frame
	void Update () {

		transform.position = Vector3.SmoothDamp(transform.position, m_chasePos, ref m_velocity, m_currentSmooth);

		m_timeSinceLastPick += Time.deltaTime;

		Vector3 distanceBetweenFromChase = m_chasePos - transform.position;

		// the closer to the target position the more likely it will be to pick a new position
		if(m_timeSinceLastPick > m_currentPickInterval || distanceBetweenFromChase.sqrMagnitude < 1.0f) {
			m_timeSinceLastPick = 0.0f;
			AdjustChaseValues();
		}
	}

	public void AdjustChaseValues() {
		m_currentSmooth = Random.Range(m_chaseSmoothMin, m_chaseSmoothMax);
		m_currentPickInterval = Random.Range(m_minPickInterval, m_maxPickInterval);

		// if controller is not null, apply its settings
		if(m_controller != null) {
			m_radiusMin = m_controller.GetSwarmMin();
			m_radiusMax = m_controller.GetSwarmMax();

			if(m_controller.IsChasing() == true) {
				m_currentSmooth *= 0.25f;
			}

			if(m_controller.PreventGround() == true) {
				m_xSweepMin = 190.0f;
			}
		}
		
		// pick a random point around the chase
		Quaternion tempRotate = Quaternion.identity;
		tempRotate = Quaternion.Euler(Random.Range(m_xSweepMin, 360.0f), Random.Range(0.0f, 360.0f), 0.0f);

		Vector3 randomDir = tempRotate * Vector3.forward;
		m_chasePos = m_controller.transform.position + randomDir * Random.Range(m_radiusMin, m_radiusMax);

	}
}
