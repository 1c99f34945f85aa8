/*
 * Switches a fan on and off on a timer. m_force keeps its starting value for m_onDuration seconds
 * with the particles playing, then drops to zero for m_offDuration seconds with them stopped.
 */
using UnityEngine;

public class WindForce : MonoBehaviour 
{
	public GameObject m_particleSystem;
	public float m_force = 10.0f;
	float m_originalForce;
	
	public float m_onDuration = 5.0f;
	public float m_offDuration = 3.0f;
	
	bool m_isOn = true;
	
	float m_currentTimer = 0.0f;
	
	// Use this for initialization
	void Start () 
	{
		// Saves the configured force so TurnOnFan can restore it after it has been zeroed.
		m_originalForce = m_force;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The timer is reset on every switch, so each phase is measured from its own start.
		m_currentTimer += Time.deltaTime;
		
		if(m_isOn)
		{
			if(m_currentTimer > m_onDuration)
			{
				TurnOffFan();
			}
		}
		
		else
		{
			if(m_currentTimer > m_offDuration)
			{
				TurnOnFan();
			}
		}
	}
	
	void TurnOnFan()
	{
		m_force = m_originalForce;
		m_currentTimer = 0.0f;
		m_isOn = true;
		m_particleSystem.GetComponent<ParticleSystem>().Play();
	}
	
	void TurnOffFan()
	{
		m_force = 0.0f;
		m_currentTimer = 0.0f;
		m_isOn = false;
		m_particleSystem.GetComponent<ParticleSystem>().Stop();
	}
	
}
