/*
 * Switches the view between cameras behind a masking shape animation. BeginTransition sends the
 * current camera into a screen-sized render texture shown by RenderCamera and plays the closing
 * clip. SwitchToNextCamera then swaps cameras while the screen is covered, and EndTransition
 * returns to direct rendering. IrisBehavior's IrisClosed and IrisOpen call those last two, so they
 * must run in that order after a begin. The instant variants swap cameras directly, without the
 * render texture or the state machine.
 */
using UnityEngine;

public class BaseScreenTransition : MonoBehaviour 
{
	public enum SwipeShape{ STAR, DEATH, CIRCLE}
	
	public Material m_material;
	
	private RenderTexture m_renderTexture;
		
	public GameObject m_renderCamera = null;
	
	public GameObject m_starShape = null;
	public GameObject m_deathShape = null;
	public GameObject m_circleShape = null;
	
	private Camera m_currentCamera = null;
	private Camera m_nextCamera = null;
	private Camera m_previousCamera = null;
	private bool m_transitioning = false;
	
	public SwipeShape m_shape = SwipeShape.STAR;
	
	private GameObject m_currentShape = null;
	
	private enum TransitionState
	{
		INIT,
		CLOSING,
		CLOSED,
		OPENING,
		OPEN,
	}
	
	private TransitionState m_state = TransitionState.INIT;
	private float m_stateTime = 0.0f;
	
	public float m_waitClosedTime = 1.0f;
	
	/// <summary>
	/// Set in Awake, so if several instances exist, the last one to wake is the one returned.
	/// </summary>
	private static BaseScreenTransition m_instance = null;
	public static BaseScreenTransition GetInstance()
	{
		return m_instance;
	}
	
	public void SetCurrentCam( Camera currentCam )
	{
		m_currentCamera = currentCam;
		MonoSingleton< GUIViewCore >.Instance.ObserverCamera = m_currentCamera;
	}
	
	/// <summary>
	/// This is true only in CLOSED, which runs from the camera swap until the timed move to
	/// OPENING. BloodPoolProjector and SawBladeMaterialSwapper use it to clear their effects while
	/// the screen is covered.
	/// </summary>
	public bool IsMidTransition()
	{
		return ( m_state == TransitionState.CLOSED );
	}
	
	public Camera GetCurrentCamera()
	{
		return m_currentCamera;
	}
	
	public bool IsTransitioning()
	{
		return m_transitioning;
	}
	
	/// <summary>
	/// Both cameras are dereferenced by the log line before the guard, so SetCurrentCam must have
	/// run first. If a transition is already running, this returns false and changes nothing.
	/// </summary>
	public bool BeginTransition( Camera nextCam, SwipeShape shape )
	{
		Debug.Log( "BEGIN TRANSITION: " + m_currentCamera.name + "--TO--" + nextCam.name );
		
		if( !m_transitioning )
		{
			m_transitioning = true;
			
			m_shape = shape;
			
			m_previousCamera = m_currentCamera;
			m_currentCamera.targetTexture = m_renderTexture;
			
			m_nextCamera = nextCam;

			m_renderCamera.gameObject.SetActive( true );
			
			ChangeState( TransitionState.CLOSING );
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// When the next camera is the same as the current one, only the bookkeeping runs and the
	/// render texture stays assigned. Entering CLOSED restarts the state timer that the wait before
	/// opening is measured from.
	/// </summary>
	public void SwitchToNextCamera()
	{
		if( m_currentCamera != m_nextCamera )
		{
			m_currentCamera.targetTexture = null;
			m_currentCamera.gameObject.SetActive( false );
			m_nextCamera.gameObject.SetActive( true );
			m_nextCamera.targetTexture = m_renderTexture;
		}
		
		m_currentCamera = m_nextCamera;
		MonoSingleton< GUIViewCore >.Instance.ObserverCamera = m_currentCamera;
		m_nextCamera = null;
		
		GameManager.GetInstance().HandleMidCameraTransition();
		
		ChangeState( TransitionState.CLOSED );
	}
	
	/// <summary>
	/// Entering OPEN makes the next Update re-enable the pause button, which CLOSING disabled every
	/// frame.
	/// </summary>
	public void EndTransition()
	{
		m_transitioning = false;
		m_currentCamera.targetTexture = null;
		m_renderCamera.gameObject.SetActive( false );
		
		GameManager.GetInstance().HandleEndCameraTransition();
		
		ChangeState( TransitionState.OPEN );
	}
	
	/// <summary>
	/// Refused while closing or closed, so the camera can't be pulled away mid-transition. It
	/// leaves m_transitioning and the render texture alone. The banner ad is shown only when
	/// arriving at the follow camera and "RemoveAds" is not purchased.
	/// </summary>
	public void InstantTransition( Camera nextCam )
	{
		if( m_state == TransitionState.CLOSING || m_state == TransitionState.CLOSED )
			return;
			
		Debug.Log( "INSTANT TRANSITION: " + m_currentCamera.name + "--TO--" + nextCam.name );
		
		m_previousCamera = m_currentCamera;
		m_nextCamera = nextCam;
		
		if( m_currentCamera != m_nextCamera )
		{
			m_currentCamera.gameObject.SetActive( false );
			m_nextCamera.gameObject.SetActive( true );
		}
		
		m_currentCamera = m_nextCamera;
		MonoSingleton< GUIViewCore >.Instance.ObserverCamera = m_currentCamera;
		m_nextCamera = null;
		
		if( FollowCamera.GetInstance() != null &&
			m_currentCamera == FollowCamera.GetInstance().camera &&
			AdMobManager.Instance != null &&
			StatManager.GetInstance().IsItemPurchased("RemoveAds") == false )
		{
			AdMobManager.Instance.ShowBannerAd();
		}
	}
	
	/// <summary>
	/// The previous camera becomes the one just left, so two calls in a row toggle between the same
	/// two cameras. Only the flag is reset here; the state machine is untouched.
	/// </summary>
	public void InstantPreviousTransition()
	{
		m_transitioning = false;
		
		m_nextCamera = m_previousCamera;
		m_previousCamera = m_currentCamera;
		
		if( m_currentCamera != m_nextCamera )
		{
			m_currentCamera.gameObject.SetActive( false );
			m_nextCamera.gameObject.SetActive( true );
		}
		
		m_currentCamera = m_nextCamera;
		MonoSingleton< GUIViewCore >.Instance.ObserverCamera = m_currentCamera;
		m_nextCamera = null;
	}
	
	void Awake()
	{
		m_instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		// The camera and its children named Star, Death and Circle are looked up by name, so a
		// missing one throws here. The camera stays inactive until BeginTransition turns it on.
		m_renderCamera = GameObject.Find( "RenderCamera" );
		m_renderCamera.SetActive( false );
		
		m_starShape = m_renderCamera.transform.FindChild( "Star" ).gameObject;
		m_deathShape = m_renderCamera.transform.FindChild( "Death" ).gameObject;
		m_circleShape = m_renderCamera.transform.FindChild( "Circle" ).gameObject;
		
		// The texture uses a 16-bit depth buffer. Assigning it as the material's main texture lets
		// the transition show the scene captured from the current camera.
		m_renderTexture = new RenderTexture( Screen.width, Screen.height, 16 );
		m_renderTexture.isPowerOfTwo = false;
		m_renderTexture.name = "SceneTex";
		
		m_material.SetTexture( "_MainTex", m_renderTexture );
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Outside a transition, any target texture left on the current camera is cleared, for
		// example after InstantPreviousTransition, so the camera renders to the screen again.
		if( !m_transitioning && m_currentCamera != null && m_currentCamera.targetTexture != null )
			m_currentCamera.targetTexture = null;
		
		UpdateState();
	}
	
	private void UpdateState()
	{
		m_stateTime += Time.deltaTime;
		
		switch( m_state )
		{
		case TransitionState.CLOSING:
			HUD.GetInstance().PauseButtonInputEnabled( false );
			break;
			
		case TransitionState.CLOSED:
			// With the circle shape, the timed move to OPENING never happens and the iris stays
			// closed here.
			if( m_shape == SwipeShape.CIRCLE ) {
				return;
			}
			// Other shapes wait m_waitClosedTime seconds in CLOSED, 1 s by default, and then play
			// the opening clip.
			if( m_stateTime > m_waitClosedTime )
			{
				ChangeState( TransitionState.OPENING );
			}
			break;
			
		// No per-frame work here: leaving OPENING relies on EndTransition being called, as
		// IrisBehavior.IrisOpen does.
		case TransitionState.OPENING:
			break;
			
		case TransitionState.OPEN:
			HUD.GetInstance().PauseButtonInputEnabled( true );
			break;
		}
	}
	
	private void ChangeState( TransitionState newState )
	{
		m_state = newState;
		m_stateTime = 0.0f;
		
		switch( m_state )
		{
		case TransitionState.CLOSING:
			if( AdMobManager.Instance != null )
				AdMobManager.Instance.ShowBannerAd();
			
			// Only the chosen shape is activated. Circle and death use the non-rotating closing
			// clip, while star uses the rotating one.
			switch( m_shape )
			{
			case SwipeShape.CIRCLE:
				m_circleShape.SetActive(true);
				m_deathShape.SetActive(false);
				m_starShape.SetActive(false);
				m_currentShape = m_circleShape;
				m_currentShape.animation.Play("IrisScaleDownNoRot");
				break;
			case SwipeShape.DEATH:
				m_circleShape.SetActive(false);
				m_deathShape.SetActive(true);
				m_starShape.SetActive(false);
				m_currentShape = m_deathShape;
				m_currentShape.animation.Play("IrisScaleDownNoRot");
				break;
			case SwipeShape.STAR:
				m_circleShape.SetActive(false);
				m_deathShape.SetActive(false);
				m_starShape.SetActive(true);
				m_currentShape = m_starShape;
				m_currentShape.animation.Play("IrisScaleDown");
				break;
			}
			break;
			
		case TransitionState.CLOSED:
			break;
			
		case TransitionState.OPENING:
			switch( m_shape )
			{
			case SwipeShape.CIRCLE:
				m_circleShape.SetActive(true);
				m_deathShape.SetActive(false);
				m_starShape.SetActive(false);	
				m_currentShape = m_circleShape;
				m_currentShape.animation.Play("IrisScaleUp");
				break;
			// For DEATH, the opening animation uses the star shape, not the death shape.
			case SwipeShape.DEATH:
				m_circleShape.SetActive(false);
				m_deathShape.SetActive(false);
				m_starShape.SetActive(true);	
				m_currentShape = m_starShape;
				m_currentShape.animation.Play("IrisScaleUp");
				break;
			case SwipeShape.STAR:
				m_circleShape.SetActive(false);
				m_deathShape.SetActive(false);
				m_starShape.SetActive(true);
				m_currentShape = m_starShape;
				m_currentShape.animation.Play("IrisScaleUp");
				break;
			}		
			break;
			
		case TransitionState.OPEN:
			break;
		}
	}
}
