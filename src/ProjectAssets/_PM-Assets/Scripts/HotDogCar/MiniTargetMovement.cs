/*
 * Raises and lowers a holder carrying two sides taken from m_targetSides. Update cycles Idle →
 * MovingUp → Flipping → WarningDown → MovingDown → Idle, and ChangeState plays the sound,
 * particles or animation for each entered state. Entering Idle also resets rotation and calls
 * GetNewSides, which hides and detaches the previous pair, then parents the next two entries of
 * the shuffled array. StopAnimations freezes both clips and parks the state in Stopped, where
 * Update does nothing.
 */
using System;
using UnityEngine;

public class MiniTargetMovement : MonoBehaviour
{
	public GameObject[] m_targetSides;
	public float 		m_yRotation;
	public float 		m_xOffset;
	
	private int 			m_nextObjectIndex;
	private GameObject[] 	m_newArray;
	private float 			m_resetWait;
	private GameObject		m_nextObject;
	private GameObject 		m_currentSide1; 
	private GameObject 		m_currentSide2;
	private Quaternion 		m_spawnRotation; 
	private Quaternion 		m_sideRotation;
	private Quaternion		m_sideRotationBack;
	private Quaternion		m_spikeRotation;
	private Quaternion		m_spikeRotationBack;
	private Vector3			m_currentSide2Pos;
	private float			m_randomTimeToMove;
	private float 			m_newYPos;
	private Vector3			m_newPos;
	private Vector3			m_origLocalPos;
	private Quaternion		m_desiredRotation;
	private AudioClipPlayer m_audioClipPlayer;
	private int				m_lengthArray;
	private int				m_currentIndex;
	public	ParticleSystem  m_waterDrops;
	public	float			m_moveDistance = 30f;
	public  float 			m_moveSpeed = 5f;
	public  float 			m_waitTime = 3.5f;
	public	float 			m_flipTime = 1.5f;
	private MTargetState 	m_state;
	
	private enum 			MTargetState
	{
		Idle,
		MovingUp,
		Flipping,
		WarningDown,
		MovingDown,
		Stopped
	}
	
	private void Start ()
	{
		// Sides lie flat (90° about X), while spikes stand upright. The Back variants face the
		// opposite way and are used for the second slot.
		m_sideRotation = Quaternion.Euler(90f, m_yRotation, 0f);
		m_sideRotationBack = Quaternion.Euler(90f, 180+m_yRotation, 0f);
		m_spikeRotation = Quaternion.Euler(0f, m_yRotation, 0f);
		m_spikeRotationBack = Quaternion.Euler(0f, 180+m_yRotation, 0f);
		// The original wait is kept because Flipping counts m_waitTime down and restores it from
		// here.
		m_resetWait = m_waitTime;
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		m_lengthArray = m_targetSides.Length;
		m_state = MTargetState.Idle;
		m_newArray = Shuffle (m_targetSides);
		m_targetSides = m_newArray;
		GetNewSides();
		// The int overload excludes the maximum, so the idle delay is a whole number from 3 to 9
		// seconds.
		m_randomTimeToMove = UnityEngine.Random.Range (3,10);
		m_origLocalPos = transform.localPosition;
		// The raised target sits m_moveDistance above the starting local position.
		m_newYPos = m_origLocalPos.y + m_moveDistance;
		m_newPos = new Vector3 (m_origLocalPos.x, m_newYPos, m_origLocalPos.z);
	}
	
	/// <summary>
	/// In-place Fisher–Yates shuffle. With 3 elements, slot 0 swaps with a random index from 0 to
	/// 2, then slot 1 with 1 to 2. The same array is returned, so the callers' assignments all
	/// refer to one array.
	/// </summary>
	private GameObject[] Shuffle (GameObject[] elements)
	{
		int numElements = elements.Length;
		for (int i = 0; i < numElements; i++) 
		{
			int randIndex = UnityEngine.Random.Range (i, numElements);
			GameObject tempElement = elements[i];
			elements[i] = elements[randIndex];
			elements[randIndex] = tempElement;
		}
		return elements;
	}
	
	private void GetNewSides()
	{
		// The previous pair is moved to a fixed hiding spot and unparented before new sides are
		// attached.
		if (m_currentSide1 != null && m_currentSide2 != null)
		{
			Transform t1 = m_currentSide1.transform;
			Vector3 hidingPlace = new Vector3 (-10,-37,-64);
			m_currentSide2.transform.position = hidingPlace;
			t1.position = hidingPlace;
			t1.parent = m_currentSide2.transform.parent = null;
			m_currentSide1 = m_currentSide2 = null;
		}
		
		// The second slot sits m_xOffset to the side and 0.25 further along Z.
		m_currentSide2Pos = new Vector3 (transform.position.x + m_xOffset, transform.position.y, transform.position.z + 0.25f);
		CheckSpawnObject (m_targetSides [m_currentIndex], 1);
		m_targetSides[m_currentIndex].transform.position = this.transform.position;
		m_targetSides[m_currentIndex].transform.rotation = m_spawnRotation;
		m_currentSide1 = m_targetSides[m_currentIndex];
		m_currentSide1.transform.parent = gameObject.transform;
		m_currentIndex++;
		// When the index passes the end, it wraps to 0 and the order is reshuffled.
		if (m_currentIndex >= m_lengthArray)
		{
			m_currentIndex = 0;
			m_newArray = Shuffle (m_targetSides);
			m_targetSides = m_newArray;
		}
		// Reshuffles until the next entry differs from side 1, so one object never fills both
		// slots.
		if (m_currentSide1 == m_targetSides[m_currentIndex])
		{
			while (m_currentSide1 == m_targetSides[m_currentIndex])
			{
				m_newArray = Shuffle (m_targetSides);
				m_targetSides = m_newArray;
			}
		}
		CheckSpawnObject (m_targetSides [m_currentIndex], 2);
		m_targetSides[m_currentIndex].transform.position = m_currentSide2Pos;
		m_targetSides[m_currentIndex].transform.rotation = m_spawnRotation;
		m_currentSide2 = m_targetSides[m_currentIndex];
		m_currentSide2.transform.parent = gameObject.transform;
		m_currentIndex++;
		if (m_currentIndex >= m_lengthArray)
		{
			m_currentIndex = 0;
			m_newArray = Shuffle (m_targetSides);
			m_targetSides = m_newArray;
		}
	}
	
	private void CheckSpawnObject (GameObject sideObj, int sideNum)
	{
		// Objects named MiniSpike or MiniSpike2 get the upright rotation, reversed in slot 2. Any
		// other object gets the flat side rotation.
		if ((sideObj.name == "MiniSpike" || sideObj.name == "MiniSpike2") && sideNum == 1)
		{
			m_spawnRotation = m_spikeRotation;
		}
		else if ((sideObj.name == "MiniSpike" || sideObj.name == "MiniSpike2") && sideNum == 2)
		{
			m_spawnRotation = m_spikeRotationBack;
		}
		else
		{
			m_spawnRotation = m_sideRotation;
		}
	}

	private void Update ()
	{
		switch (m_state)
		{
			case MTargetState.Idle:
				m_randomTimeToMove -= Time.deltaTime;
				if (m_randomTimeToMove < 0)
				{
					ChangeState (MTargetState.MovingUp);
				}
			break;
			
			case MTargetState.MovingUp:
				// Velocity restarts at zero every frame, and the smooth time is deltaTime ×
				// m_moveSpeed. Movement ends once within 0.01 of the goal.
				Vector3 velocity = Vector3.zero;
	    		transform.position = Vector3.SmoothDamp(transform.position, m_newPos, ref velocity, Time.deltaTime * m_moveSpeed);
				if (Vector3.Distance(transform.position, m_newPos) < 0.01f)
				{
					ChangeState (MTargetState.Flipping);
				}
			break;
			
			case MTargetState.Flipping:
				m_waitTime -= Time.deltaTime;
				if(m_waitTime < 0)
				{
					m_waitTime = m_resetWait;
					ChangeState (MTargetState.WarningDown);
				}
			break;
			
			case MTargetState.WarningDown:
				// Descent waits until no animation is playing, meaning the warning clip has
				// finished, then stops the wiggle loop.
				if (!animation.isPlaying)
				{
					m_audioClipPlayer.StopSound ("Wiggle_Loop");
					ChangeState (MTargetState.MovingDown);
				}
			break;
			
			case MTargetState.MovingDown:
				Vector3 velocity1 = Vector3.zero;
				transform.position = Vector3.SmoothDamp(transform.position, m_origLocalPos, ref velocity1, Time.deltaTime * m_moveSpeed);
				if (Vector3.Distance(transform.position, m_origLocalPos) < 0.01f)
				{
					ChangeState (MTargetState.Idle);
				}
			break;
			
			case MTargetState.Stopped:
			break;
		}
	}
	
	private void PlayMiniFlipSound()
	{
		m_audioClipPlayer.PlaySound ("FlipSound_Once");
	}
	
	private void PlayLockSound()
	{
		m_audioClipPlayer.PlaySound ("TargetLock_Once");
	}
	
	public void StopAnimations()
	{
		// Setting the speed to 0 freezes both clips on their current frame.
		animation["MiniFlip"].speed = 0f;
		animation["MiniTargetDownWarning"].speed = 0f;
		m_state = MTargetState.Stopped;
	}

	private void ChangeState(MTargetState state)
	{
		switch (state)
		{
		case MTargetState.Idle:
			// Rotation is zeroed before new sides are placed, so they take their spawn rotations
			// from an unrotated holder.
			transform.eulerAngles = Vector3.zero;
			GetNewSides();
			m_randomTimeToMove = UnityEngine.Random.Range (3,10);
			break;
			
		case MTargetState.MovingUp:
			m_audioClipPlayer.PlaySound ("UpSound_Once");
			m_waterDrops.Play();
			break;
		
		case MTargetState.Flipping:
			animation.Play ("MiniFlip");
			break;
		
		case MTargetState.WarningDown:
			animation.Play ("MiniTargetDownWarning");
			m_audioClipPlayer.PlaySound ("Wiggle_Loop");
			break;
		
		case MTargetState.MovingDown:
			m_audioClipPlayer.PlaySound ("DownSound_Once");
			break;
		}
		
		// The state is assigned only after the entry actions above have run.
		m_state = state;
	}
}
