/*
 * Animates one GUI text. Start records its rest position, moves it out to m_xInitPos and picks its
 * first visibility. Update then runs a state machine that slides it in, drops it and brings it
 * back, or flashes it. ActivateText, StartReaction, FlashText and DisableFlashing switch states
 * from outside. The paired dark text is kept in step for reactions and flashing. ParticleEffect
 * spawns a short-lived particle under the GUI camera.
 */
using UnityEngine;

public class TextReaction : MonoBehaviour 
{
	
	enum TextState{Idle, WaitingForMove, MoveIntoPlace, MovingDown, Flashing, BackToIdle}
	
	public int m_xInitPos;
	public GameObject m_particleEffect;
	
	private float m_xPos;
	private float m_yPos;
	
	/// <summary>
	/// Distance the text drops below its rest position during a reaction.
	/// </summary>
	private float m_yOffset = 10.0f;
	private Vector2 m_moveDownPos;
	private Vector2 m_originalPos;
	
	public float m_moveInDelay;
	private float m_moveInSpeed = 20.0f;
	
	private Vector2 m_moveInPos;
	
	public bool m_otherText;
	public bool m_HUDText;
	public bool m_flashText;
	public bool m_startDisabled;
	public bool m_forceEnable;
	
	public float m_flashTimer = 0.5f;
	
	public GUIViewText m_darkText;
	
	private GUIViewText m_text;
	
	private TextState m_state;
	
	
	
	private void Start()
	{
		m_text = GetComponent<GUIViewText>();
		m_state = TextState.Idle;
		m_xPos = m_text.LocalPositionInPointSpace.x;
		m_yPos = m_text.LocalPositionInPointSpace.y;
		m_originalPos = new Vector2(m_text.LocalPositionInPointSpace.x,m_text.LocalPositionInPointSpace.y);
		
		m_moveDownPos = new Vector2(m_xPos, m_yPos - m_yOffset);
		Vector2 init = new Vector2(m_xInitPos, m_text.LocalPositionInPointSpace.y);
		
		m_moveInPos = new Vector2(m_xPos, m_text.LocalPositionInPointSpace.y);
		if (!m_otherText)
		{
			m_text.LocalPositionInPointSpace = init;
		}
		// The first matching branch decides visibility, but the HWManager and m_forceEnable checks
		// after it can still force the text on.
		if (m_HUDText && !m_startDisabled && GameManager.GetInstance() != null 
			&& !GameManager.GetInstance().IsTitleScreen())
		{
			m_text.Toggle = true;
		}
		else if(m_HUDText && GameManager.GetInstance() != null 
			&& GameManager.GetInstance().IsTitleScreen())
		{
			m_text.Toggle = false;
		}
		else if (m_startDisabled)
		{
			m_text.Toggle = false;
		}
		else if (m_flashText)
		{
			ChangeState(TextState.Flashing);	
		}
		else 
		{
			m_text.Toggle = false;	
		}
		
		if (HWManager.GetInstance() != null)
		{
			m_text.Toggle = true;	
		}
		
		if (m_forceEnable)
		{
			m_text.Toggle = true;	
		}
	}
	
	
	private void Update()
	{
		switch (m_state)
		{
		case TextState.Idle:
			break;
			
		case TextState.WaitingForMove:
			m_moveInDelay -= Time.deltaTime;
			if (m_moveInDelay < 0.0f)
			{
				ChangeState(TextState.MoveIntoPlace);
			}
			break;
		
		case TextState.MoveIntoPlace:
			// A lerp factor of deltaTime times 20 approaches the target a fraction at a time.
			// Vector2 == compares approximately, so the move ends once the text is close enough.
			m_text.LocalPositionInPointSpace = Vector2.Lerp(m_text.LocalPositionInPointSpace, 
				m_moveInPos, Time.deltaTime * m_moveInSpeed);
			if (m_text.LocalPositionInPointSpace == m_moveInPos)
			{
				ChangeState(TextState.Idle);	
			}
			break;
		case TextState.MovingDown:
			// With a factor of 90, the lerp clamps to 1 whenever a frame lasts longer than about
			// 0.011 seconds, so at 60 fps the drop finishes in one frame.
			m_text.LocalPositionInPointSpace = Vector2.Lerp(m_text.LocalPositionInPointSpace, 
				m_moveDownPos, Time.deltaTime * 90.0f);
			if (m_text.LocalPositionInPointSpace == m_moveDownPos)
			{
				ChangeState(TextState.BackToIdle);	
			}
			break;
		
		case TextState.BackToIdle:
			m_text.LocalPositionInPointSpace = Vector2.Lerp(m_text.LocalPositionInPointSpace,
				m_originalPos, Time.deltaTime * 50.0f);
			if (m_text.LocalPositionInPointSpace == m_originalPos)
			{
				ChangeState(TextState.Idle);
			}
			break;
			
		case TextState.Flashing:
			m_flashTimer -= Time.deltaTime;
			if (m_flashTimer < 0.0f)
			{
				// Flips visibility whenever the timer runs out, copies it to the dark text, and
				// then waits 0.5 seconds between flips.
				m_text.Toggle = !m_text.Toggle;
				if (GetDarkText() != null) GetDarkText().Toggle = m_text.Toggle;
				m_flashTimer = 0.5f;
			}
			break;
		}
	}
	
	private void ChangeState(TextState state)
	{
		switch (state)
		{
		case TextState.Idle:
			break;
			
		case TextState.WaitingForMove:
			break;
		
		case TextState.MoveIntoPlace:
			m_text.Toggle = true;
			break;
		case TextState.MovingDown:
			break;
		
		case TextState.BackToIdle:
			break;
		}
		m_state = state;
	}
	
	public void StartReaction()
	{
		ChangeState(TextState.MovingDown);	
		
		if (m_darkText != null)
		{
			// The dark text is asked to react too, so it must carry its own TextReaction.
			m_darkText.GetComponent<TextReaction>().StartReaction();	
		}
	}
	
	public GUIViewText GetDarkText()
	{
		return m_darkText;	
	}
	
	public void ActivateText()
	{
		if (!m_otherText)
		{
			ChangeState(TextState.MoveIntoPlace);
		}
	}
	
	public void FlashText()
	{
		ChangeState(TextState.Flashing);	
	}
	
	public void DisableFlashing()
	{
		m_text.Toggle = false;
		if (GetDarkText() != null) GetDarkText().Toggle = false;
		ChangeState(TextState.Idle);
	}
	
	public void ParticleEffect(Vector3 pos)
	{
		Quaternion rot = Quaternion.LookRotation(Vector3.up);
		// The particle is parented to the GUI camera and destroyed after 3 seconds.
		GameObject particle = Instantiate(m_particleEffect, pos, rot) as GameObject;
		particle.transform.forward = -GUICamera.GetInstance().transform.up;
		particle.transform.parent = GUICamera.GetInstance().transform;
		Destroy(particle, 3.0f);
	}
}
