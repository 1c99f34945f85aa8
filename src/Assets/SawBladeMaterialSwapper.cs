/*
 * Switches a saw between a regular and a bloody look. SwapToBloodSaw goes bloody only when
 * GameManager or HWManager reports violence enabled: it swaps the material and spawns a blood
 * effect that follows m_bloodTransform. The kill sound from the parent's AudioClipPlayer plays
 * either way. The bloody state returns to regular once a screen transition reaches its covered
 * mid-point.
 */
using UnityEngine;

public class SawBladeMaterialSwapper : MonoBehaviour
{
	public GameObject m_bloodEffectPrefab;
	public GameObject m_bloodTransform;
	public Material m_sawBlood;
	public Material m_sawRegular;
	public GameObject m_sawMesh;
	
	private GameObject m_currentEffect;
	
	private enum SawState
	{
		Regular,
		Bloody
	}
	
	private SawState m_state = SawState.Regular;

	public void SwapToBloodSaw()
	{
		if( (GameManager.GetInstance() != null && GameManager.GetInstance().IsViolenceEnabled() == true)
			|| ( HWManager.GetInstance() != null && HWManager.GetInstance().IsViolenceEnabled() == true) )
		{
			ChangeState( SawState.Bloody );
		}

		transform.parent.GetComponent<AudioClipPlayer>().PlaySound("Kill_Once");
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateState();
	}
	
	private void UpdateState()
	{
		switch( m_state )
		{
		case SawState.Regular:
			break;
	
		case SawState.Bloody:
			if( m_currentEffect != null )
			{
				m_currentEffect.transform.position = m_bloodTransform.transform.position;
			}
			
			if( BaseScreenTransition.GetInstance() != null && BaseScreenTransition.GetInstance().IsMidTransition() )
			{
				ChangeState( SawState.Regular );
			}
			
			break;
		}
	}
	
	private void ChangeState( SawState newState )
	{
		m_state = newState;
		
		switch( m_state )
		{
		case SawState.Regular:
			m_sawMesh.renderer.material = m_sawRegular;
			// Destroys the effect spawned on entering Bloody, so the effect goes away together
			// with the blood material.
			Destroy( m_currentEffect );
			break;
		
		case SawState.Bloody:
			Quaternion upQuat = Quaternion.LookRotation(Vector3.up);
			m_currentEffect = Instantiate( m_bloodEffectPrefab, transform.position, upQuat ) as GameObject;
			m_sawMesh.renderer.material = m_sawBlood;
			break;
		}
	}
}
