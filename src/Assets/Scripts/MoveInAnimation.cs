/*
 * Slides a GUIViewTexture in from above with a bounce. StartMoveIn places the texture m_maxHeight
 * points up and starts a state machine that Update drives each frame: it eases past the rest
 * position to -m_shakeDiff, back up to +m_shakeDiff, then settles at zero.
 */
using UnityEngine;

public class MoveInAnimation : MonoBehaviour 
{
	private GUIViewTexture m_texture;
	private Vector2 m_startPos;
	private Vector2 m_moveDownPos;
	private Vector2 m_moveUpPos;
	private Vector2 m_moveIntoPlacePos;
	
	public float m_maxHeight = 700.0f;
	
	public float m_shakeDiff = 100.0f;
	
	public float m_moveDownSpeed = 20.0f;
	public float m_moveUpSpeed = 20.0f;
	public float m_moveIntoPlaceSpeed = 10.0f;
	
	MoveState m_state;
	
	public static MoveInAnimation m_instance = null;
	
	private enum MoveState 
	{
        Idle,
        MovingDown,
        MovingUpShake,
        MovingIntoPlace
    }
	void Awake()
	{
		m_instance = this;
	}
	
	public static MoveInAnimation GetInstance()
	{
		return m_instance;	
	}
	
	/// <summary>
	/// Call this only after Start has run, because Start resets the state to Idle. It also fetches
	/// m_texture, which Update needs in every moving state.
	/// </summary>
	public void StartMoveIn()
	{
		m_texture = GetComponent<GUIViewTexture>();
		
		m_startPos = new Vector2(0, m_maxHeight);
		m_moveDownPos = new Vector2(0, -m_shakeDiff);
		m_moveUpPos = new Vector2(0, m_shakeDiff);
		m_moveIntoPlacePos = Vector2.zero;
		
		m_texture.LocalPositionInPointSpace = m_startPos;
		
		m_state = MoveState.MovingDown;
	}
	
	void Start () 
	{
		m_state = MoveState.Idle;
	}
	
	void Update()
	{
		switch (m_state)
		{
		case MoveState.MovingDown: 
			// Lerp with t = deltaTime × speed moves a fixed fraction of the remaining gap each
			// frame, so the motion eases out. At 60 fps and speed 20, t is about 0.33, so the
			// first frame from 700 toward -100 covers about 267 points. Lerp clamps t above 1,
			// which snaps the texture straight to the target.
			m_texture.LocalPositionInPointSpace = Vector2.Lerp(m_texture.LocalPositionInPointSpace, 
			                                                   m_moveDownPos, 
			                                                   Time.deltaTime * m_moveDownSpeed);

			// The thresholds shrink from 5 to 2 to 0.1 points, so the two overshoot phases hand
			// off early while the last one lands almost exactly at zero.
			if (Vector2.Distance(m_texture.LocalPositionInPointSpace, m_moveDownPos) < 5.0f)
			{
				ChangeState(MoveState.MovingUpShake);
			}
			break;
		case MoveState.MovingUpShake: 
			m_texture.LocalPositionInPointSpace = Vector2.Lerp(m_texture.LocalPositionInPointSpace, 
			                                                   m_moveUpPos, 
			                                                   Time.deltaTime * m_moveUpSpeed);	
			if (Vector2.Distance(m_texture.LocalPositionInPointSpace, m_moveUpPos) < 2.0f)
			{
				ChangeState(MoveState.MovingIntoPlace);
			}
			break;
		case MoveState.MovingIntoPlace: 
			m_texture.LocalPositionInPointSpace = Vector2.Lerp(m_texture.LocalPositionInPointSpace, 
			                                                   m_moveIntoPlacePos, 
			                                                   Time.deltaTime * m_moveIntoPlaceSpeed);
			
			if (Vector2.Distance(m_texture.LocalPositionInPointSpace, m_moveIntoPlacePos) < 0.1f)
			{
				ChangeState(MoveState.Idle);
			}
			break;
		case MoveState.Idle: 
			
			break;
		}
	}
	
	void ChangeState(MoveState state)
	{
		switch (state)
		{
		case MoveState.MovingDown: 
			break;
		case MoveState.MovingUpShake: 
			break;
		case MoveState.MovingIntoPlace: 
			break;
		}
		
		m_state = state;
	}
}
