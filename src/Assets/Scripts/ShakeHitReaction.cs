/*
 * Wobbles a target object when a hamster hits this collider. iTween drives a punch rotation, hit
 * sounds play, and a hit effect spawns at the contact and is destroyed after five seconds. When
 * the punch finishes, ResetObject records the rotation reached, and Update blends back to the
 * rotation saved at impact over one second. m_canShake blocks new hits until that blend ends.
 */
using UnityEngine;

public class ShakeHitReaction : MonoBehaviour 
{
	public GameObject m_hitEffectPrefab;
	public GameObject m_objectToShake;
	public float m_wobbleStrength = 50.0f;
	public float m_time = 2.5f;
	
	private bool m_shakeComplete;
	private float m_returnToNormalTimer;
	
	private Quaternion m_initialRot = new Quaternion();
	private Quaternion m_finalRot = new Quaternion();
	
	private AudioClipPlayer m_audioClipPlayer;
	
	private bool m_canShake = true;
	
	void Start () 
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_shakeComplete)
		{
			m_returnToNormalTimer += Time.deltaTime;
				
			// Dividing by 1.0 makes the return last one second; past that, the value is clamped to
			// 1 and shaking is allowed again.
			float interpVal = m_returnToNormalTimer/1.0f;
				
			if(interpVal > 1.0f)
			{
				m_shakeComplete = false;
				m_canShake = true;
				interpVal = 1.0f;
			}
				
			m_objectToShake.transform.rotation = Quaternion.Lerp(m_finalRot, m_initialRot, interpVal);
		}
	}
	
	void OnCollisionEnter(Collision colInfo)
	{
		if(m_canShake)
		{
			if(colInfo.contacts.Length > 0)
			{
				Vector3 vel;
				
				ContactPoint col = colInfo.contacts[0];
					
				if(col.otherCollider.tag == "Hamster")
				{
					// Direction source, in order: HamsterTracker's last velocity, then Putting's,
					// else the hitting object's root forward. The result is normalised, so only
					// direction matters.
					if(HamsterTracker.GetInstance() != null)
					{
						vel = HamsterTracker.GetInstance().GetLastVelocity();
					}
					
					else if(Putting.GetInstance() != null)
					{
						vel = Putting.GetInstance().GetLastVelocity();
					}
					
					else
					{
						vel = col.otherCollider.transform.root.forward;
					}
					
					vel.Normalize();
				
					m_canShake = false;
					m_initialRot = m_objectToShake.transform.rotation;
					// Tilt about x uses the z component and tilt about z uses minus x, so the axis
					// is perpendicular to the horizontal travel. For example, vel (0, 0, 1) at
					// strength 50 gives x = 50, z = 0.
					iTween.PunchRotation(m_objectToShake, iTween.Hash("x", (vel.z * m_wobbleStrength), "z", (-vel.x * m_wobbleStrength), "space", Space.World, "time", m_time, "oncomplete", "ResetObject", "oncompletetarget", gameObject));
					m_audioClipPlayer.PlaySound("Wobble_Once");
					m_audioClipPlayer.PlaySound("Hit_Once");
					
					// The effect faces into the surface, opposite the contact normal.
					Quaternion normalAxis = Quaternion.LookRotation(-col.normal);
					GameObject hitEffect = Instantiate(m_hitEffectPrefab, col.point, normalAxis) as GameObject;
					Destroy(hitEffect, 5.0f);
				}					
			}	
		}
	}
	
	void ResetObject()
	{
		// Records where the punch ended so Update can blend from here back to m_initialRot.
		m_finalRot = m_objectToShake.transform.rotation;
		m_shakeComplete = true;
		m_returnToNormalTimer = 0.0f;
	}
}
