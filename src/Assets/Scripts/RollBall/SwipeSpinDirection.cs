/*
 * Once AllowSpinMod(true) opens a timed window, reads one swipe (single touch or left mouse
 * button) and turns it into an impulse force and torque along a stored horizontal direction, plus
 * a sound and a ground-dependent dust effect. UpdateInitialSpinDir must set that direction before
 * the swipe. Swipe start and end positions persist in fields across frames, and the release frame
 * applies the push. Push strength fades linearly as the window runs out.
 */
using UnityEngine;

public class SwipeSpinDirection : MonoBehaviour 
{
	public GameObject			m_spinGrassPrefab;
	public GameObject			m_spinWoodPrefab;
	public GameObject			m_spinStonePrefab;
	public GameObject			m_spinMetalPrefab;
	
	private bool				m_active;
	private float				m_currentInputTime;
	private Vector2 			m_initialTouchPos = Vector2.zero;
	private Vector2 			m_finalTouchPos = Vector2.zero;
	private Vector3 			m_initialVel = Vector3.zero;
	private AudioClipPlayer		m_audioClipPlayer;
	private bool				m_swipeSpinWasUsed;

	private float					m_movepowerPerScreenPercent = 5.0f;
	private float					m_rotatepowerPerScreenPercent = 1500.0f;

	private float					m_inputWindow = 2.0f;
	private bool					m_projectedInput = true;

	/// <summary>
	/// Up to 16 live dust effects. A slot frees itself after its object is destroyed, because Unity
	/// compares destroyed objects equal to null.
	/// </summary>
	private GameObject[]			m_dustParticle = new GameObject[16];

	/// <summary>
	/// Fetched on the first release; zero means not fetched yet.
	/// </summary>
	private Vector2					m_screenSize = Vector2.zero;
	// Use this for initialization
	void Start () 
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
	}

	public void AllowSpinMod(bool isOn)
	{
		m_active = isOn;
		// Turning off only stops LateUpdate. Turning on resets the used flag, raises the spin cap
		// and restarts the countdown.
		if( m_active )
		{
			m_swipeSpinWasUsed = false;
			rigidbody.maxAngularVelocity = 20.0f;
			m_currentInputTime = m_inputWindow;
		}
	}

	public void UpdateInitialSpinDir(Vector3 dir)
	{
		m_initialVel = dir;
		// Flattened to the ground plane before normalizing, e.g. (3,4,0) becomes (3,0,0) and then
		// (1,0,0).
		m_initialVel.y = 0.0f;
		m_initialVel.Normalize();
	}

	public bool WasSwipeSpinUsed()
	{
		return m_swipeSpinWasUsed;
	}

	// Update is called once per frame
	void Update () 
	{
		for( int i = 0; i < m_dustParticle.Length; ++i )
		{
			if( m_dustParticle[i] != null )
			{
				m_dustParticle[i].transform.position = transform.position;
			}
		}
	}

	void LateUpdate()
	{
		if( !m_active )
		{
			return;
		}

		m_currentInputTime -= Time.deltaTime;
		// Input is still processed on the frame the timer goes negative.
		if( m_currentInputTime < 0.0f )
		{
			m_active = false;
		}

		ProcessInput();
	}

	void ProcessInput()
	{
		bool inputTouchStart = false;
		bool inputTouchMove = false;
		bool inputTouchAccept = false;
		Vector2 mousePosition = Vector2.zero;

		if( GameManager.GetInstance().UseTouch())
		{
			// Multi-touch is ignored entirely.
			if( Input.touchCount == 1 )
			{
				Touch touch = Input.touches[0];
				mousePosition = touch.position;
				switch( touch.phase )
				{
					case TouchPhase.Began:
					{
						inputTouchStart = true;
						break;
					}
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
					{
						inputTouchMove = true;
						break;
					}
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
					{
						m_finalTouchPos = touch.position;
						inputTouchAccept = true;
						break;
					}
				}
			}
		}
		else if( Input.GetMouseButtonDown(0) )
		{
			mousePosition = Input.mousePosition;
			inputTouchStart = true;
		}
		else if (Input.GetMouseButton(0)) 
		{
			mousePosition = Input.mousePosition;
			inputTouchMove = true;
		}
		else if (Input.GetMouseButtonUp(0)) 
		{
			m_finalTouchPos = Input.mousePosition;
			inputTouchAccept = true;
		}

		if( inputTouchStart )
		{
			m_initialTouchPos = mousePosition;
			return;
		}
		else if( inputTouchMove )
		{
			// Kept up to date while held, so the release compares the latest point with the start.
			m_finalTouchPos = mousePosition;
			return;
		}
		else if( inputTouchAccept )
		{
			if( Vector2.Equals(m_screenSize, Vector2.zero) )
			{
				m_screenSize = GameManager.GetInstance().GetScreenSize();
			}

			// Scaled by screen size, so a full-width horizontal swipe gives x = 1.
			Vector2 swipeDir = (m_finalTouchPos - m_initialTouchPos);
			swipeDir.x /= m_screenSize.x;
			swipeDir.y /= m_screenSize.y;
			if( m_projectedInput == false )
			{
				float interpolant = Mathf.Lerp(0.0f, 1.0f, (m_currentInputTime) / (m_inputWindow));
				
				rigidbody.AddForce( m_initialVel * swipeDir.y * m_movepowerPerScreenPercent * interpolant, ForceMode.Impulse ); 
				rigidbody.AddTorque( transform.right * swipeDir.y * m_rotatepowerPerScreenPercent * interpolant, ForceMode.Impulse );
				
				Quaternion q = Quaternion.LookRotation(m_initialVel * swipeDir.y);
				SpawnParticle(q);
			}
			else
			{
				float swipeDist = swipeDir.magnitude;
				// Short swipes such as (0.1, 0.15), with magnitude about 0.18, do nothing and
				// leave the used flag false.
				if( swipeDist > 0.2f )
				{
					swipeDir.Normalize();
					Vector3 screenSpaceMidPos = GameManager.GetInstance().GetCurrentCamera().WorldToScreenPoint(transform.position);
					Vector3 screenSpaceForwardpos = GameManager.GetInstance().GetCurrentCamera().WorldToScreenPoint(transform.position + m_initialVel);
					
					
					screenSpaceMidPos.x /= m_screenSize.x;
					screenSpaceMidPos.y /= m_screenSize.y;
					screenSpaceForwardpos.x /= m_screenSize.x;
					screenSpaceForwardpos.y /= m_screenSize.y;
					
					
					// The direction the stored vector appears to point on screen, so the swipe is
					// judged relative to the camera view.
					Vector2 screenSpaceHamForwardDir = screenSpaceForwardpos - screenSpaceMidPos;
					screenSpaceHamForwardDir.Normalize();
					
					// Ranges from -1 to 1: swiping along the on-screen forward pushes forward,
					// swiping against it pushes backward, and a sideways swipe gives nearly
					// nothing.
					float dot = Vector2.Dot(swipeDir, screenSpaceHamForwardDir);
					
					// Lerp clamps the ratio, e.g. 0.5 s left of 2 gives 0.25, and the expiry frame
					// gives 0.
					float interpolant = Mathf.Lerp(0.0f, 1.0f, (m_currentInputTime) / (m_inputWindow));
					
					// With dot 1, distance 0.4 and interpolant 0.5, the impulse is 5 × 0.4 × 0.5 =
					// 1 along the direction.
					rigidbody.AddForce( m_initialVel * dot * swipeDist * m_movepowerPerScreenPercent * interpolant, ForceMode.Impulse ); 
					
					// For forward (0,0,1) this is (-1,0,0). Negating it turns a positive dot into
					// a forward roll.
					Vector3 leftDir = Vector3.Cross(m_initialVel, Vector3.up);
					rigidbody.AddTorque( leftDir * dot * swipeDist * (-m_rotatepowerPerScreenPercent) * interpolant, ForceMode.Impulse );
					
					// Points the dust opposite the push.
					Quaternion q = Quaternion.LookRotation(m_initialVel* -dot);
					SpawnParticle(q);

					m_swipeSpinWasUsed = true;
				}
			}
		}
	}

	void SpawnParticle(Quaternion rot)
	{
		// The sound plays even when all slots are full.
		m_audioClipPlayer.PlaySound("SpinSwipe_Once");

		for( int i = 0; i < m_dustParticle.Length; ++i )
		{
			if( m_dustParticle[i] == null )
			{
				// A ground type missing from these cases leaves the slot null, so no effect
				// spawns.
				switch (HamsterTracker.GetInstance().GetGroundType())
				{
					case HamsterTracker.GroundType.Grass:
						m_dustParticle[i] = Instantiate(m_spinGrassPrefab,transform.position,rot) as GameObject;
					break;
					case HamsterTracker.GroundType.Wood:
						m_dustParticle[i] = Instantiate(m_spinWoodPrefab,transform.position,rot) as GameObject;
					break;
					case HamsterTracker.GroundType.Stone:
						m_dustParticle[i] = Instantiate(m_spinStonePrefab,transform.position,rot) as GameObject;
					break;
					case HamsterTracker.GroundType.Metal:
						m_dustParticle[i] = Instantiate(m_spinMetalPrefab,transform.position,rot) as GameObject;
					break;
				}
				if( m_dustParticle[i] != null )
				{
					Destroy(m_dustParticle[i].gameObject, 5.0f);
				}
				// Only the first free slot is filled.
				return;
			}
		}
	}
}
