using UnityEngine;

//Beside HoleController: follows each putt to the end and has the crowd react: "ooh" when it rolls near the hole,
//"yay" when it drops in, "aww" when it came near and stopped short.
public class HoleExcitement : MonoBehaviour
{
	public float m_excitementDist = 3.0f;

	private bool m_trackingPutt;
	private bool m_cameClose;
	private AudioClipPlayer m_audioClipPlayer;

	public void TrackPutt()
	{
		m_trackingPutt = true;
		m_cameClose = false;
	}

	void Start()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
	}

	void Update()
	{
		if(!m_trackingPutt)
		{
			return;
		}

		Putting putt = Putting.GetInstance();
		if(HoleController.m_hitHole)
		{
			m_trackingPutt = false;
			m_audioClipPlayer.PlaySound("CrowdYay_Once");
		}
		else if(putt == null)
		{
			m_trackingPutt = false;
		}
		else if(!m_cameClose && Vector3.Distance(putt.transform.position, transform.position) < m_excitementDist)
		{
			m_cameClose = true;
			m_audioClipPlayer.PlaySound("CrowdOoh_Once");
		}
		else if(putt.IsNotMoving())
		{
			m_trackingPutt = false;
			if(m_cameClose)
			{
				m_audioClipPlayer.PlaySound("CrowdAww_Once");
			}
		}
	}
}
