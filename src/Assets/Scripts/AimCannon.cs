/*
 * Each frame Update reads the mouse or touches, advances two separate state machines (one turns
 * the cannon, one charges and fires it), then shows the aim projector whenever firing is not
 * locked or it is forced on. Awake creates the base from its prefab and parents the barrel to it,
 * so the base's rotation is the turn and the barrel's local rotation is the pitch. A shot starts
 * with MoveCannonPosition and SetPipePosition, then RotateToFirstShot blends back to the saved aim
 * and calls SetCanFire(true). FireCannon locks both machines again. Each machine remembers which
 * finger owns it, so with multi-touch one finger can aim while another charges.
 */
using UnityEngine;

//The golf game's hamster cannon. Drag the cannon (layer 24) to turn and pitch it, hold its button (layer 25) to charge the
//shot and let go to fire the hamster. It sits on a base that follows the ground; the aim projector shows where it points.
public class AimCannon : MonoBehaviour
{
	/// <summary>
	/// WaitingToStart and RotatingToFirstShot come before the first shot; Locked means no turning
	/// until SetCanFire(true) or a new RotateToFirstShot.
	/// </summary>
	private enum RotateState
	{
		Idle,
		WaitingToStart,
		RotatingToFirstShot,
		Rotating,
		Locked
	}

	private enum FireState
	{
		Idle,
		Charging,
		Locked
	}

	public GameObject m_hamsterBallPrefab;
	public GameObject m_muzzleBurstEffectPrefab;
	public GameObject m_cannonBasePrefab;
	public Animation m_cannonAnim;
	public Projector m_aimProjector;
	public Transform m_firePos;

	public float m_minFireDist;
	public float m_maxFireDist = 50f;
	public float m_minFireVelocity = 15f;
	public float m_maxFireVelocity = 45f;
	public float m_timeToMaxForce = 1f;
	public float m_waitAtMaxTime = 0.5f;
	public float m_touchSampleDistRot = 5f;
	public float m_touchSampleDistPitch = 7f;
	public float m_maxPitchAngle = 60f;
	public float m_minPitchAngle = 10f;

	/// <summary>
	/// From WaitingToStart no drag can begin, because turning only starts from Idle.
	/// </summary>
	private RotateState m_rotateState = RotateState.WaitingToStart;
	private FireState m_fireState = FireState.Locked;
	/// <summary>
	/// -1 means no finger owns turning; entering Idle or Locked resets it. The fire index is not
	/// reset, but it is only used while Charging.
	/// </summary>
	private int m_rotateTouchIdx = -1;
	private int m_fireTouchIdx = -1;
	private float m_chargeTime;
	private bool m_tutorialFire;
	private bool m_tutorialRotate;
	private bool m_forceProjectorOn;
	private Vector3 m_lastShotVelocity;

	/// <summary>
	/// In degrees; see the Rotating case of UpdateRotateState.
	/// </summary>
	float m_angleDiffToPlaySound = 3f;
	Vector3 m_soundFwd = Vector3.zero;
	Vector2 m_touchOffset = Vector2.zero;

	GameObject m_cannonBase;
	GroundClamp m_baseClamp;
	AudioClipPlayer m_audioClipPlayer;
	bool m_playRotateLoop;
	float m_blendTime;
	/// <summary>
	/// The first-shot pose (base world rotation, barrel local rotation) that RotatingToFirstShot
	/// blends to; Awake and SetPipePosition set it.
	/// </summary>
	Quaternion m_desiredRot;
	/// <summary>
	/// The pose captured on entering RotatingToFirstShot, which the blend starts from.
	/// </summary>
	Quaternion m_oldRot;
	Quaternion m_barrelRot;
	Quaternion m_oldBarrelRot;

	public GameObject GetCannonBase()
	{
		return m_cannonBase;
	}

	public bool IsIdle()
	{
		// Both machines must match; a cannon that is turning, or charging, is neither idle nor
		// locked.
		return m_rotateState == RotateState.Idle && m_fireState == FireState.Idle;
	}

	public bool IsLocked()
	{
		return m_rotateState == RotateState.Locked && m_fireState == FireState.Locked;
	}

	public Vector3 GetLastShotVelocity()
	{
		return m_lastShotVelocity;
	}

	public void SetTutorialFire(bool val)
	{
		m_tutorialFire = val;
	}

	public void SetTutorialRotate(bool val)
	{
		m_tutorialRotate = val;
	}

	public void ForceProjectorOn(bool val)
	{
		m_forceProjectorOn = val;
	}

	public void SetCanFire(bool canFire)
	{
		if(canFire)
		{
			gameObject.SetActive(true);
			m_cannonBase.SetActive(true);
			// A finger that is still dragging keeps control instead of being reset to Idle.
			if(m_rotateState != RotateState.Rotating)
				ChangeRotateState(RotateState.Idle);
			ChangeFireState(FireState.Idle);
		}
		// The firing tutorial keeps the button live while GameManager locks the cannon for the tutorial
		else if(!m_tutorialFire)
		{
			ChangeFireState(FireState.Locked);
		}
	}

	public void HideCannon()
	{
		ChangeRotateState(RotateState.Locked);
		ChangeFireState(FireState.Locked);
		m_cannonBase.SetActive(false);
	}

	// Something blew up next to the cannon: it is gone, and this shot is a death
	public void BlowUpCannon()
	{
		HideCannon();
		GameManager.m_lastHamsterPos = transform.position;
		GameManager.GetInstance().Invoke("ShotFailure", 3f);
	}

	public void PlayLoadingAnim()
	{
		m_cannonAnim.Play("Loading");
	}

	public void MoveCannonPosition(Vector3 position, Vector3 groundNormal)
	{
		m_cannonBase.transform.position = position;
		m_baseClamp.SetTestDirection(groundNormal);
		m_baseClamp.CheckForGround();
	}

	// The cannon turns to catch the hamster from the start pipe, and turns back to its first shot once loaded
	public void SetPipePosition(Vector3 pipePosition)
	{
		// Aligning first means the saved first-shot rotation sits on the ground. The base is then
		// turned toward the pipe and aligned again, and the barrel points straight at the pipe.
		m_baseClamp.AlignToGroundNormal();
		m_desiredRot = m_cannonBase.transform.rotation;
		m_barrelRot = transform.localRotation;
		m_cannonBase.transform.rotation = Quaternion.LookRotation(pipePosition - m_cannonBase.transform.position);
		m_baseClamp.AlignToGroundNormal();
		transform.LookAt(pipePosition);
	}

	public void RotateToFirstShot()
	{
		PlayLoadingAnim();
		ChangeRotateState(RotateState.RotatingToFirstShot);
	}

	void Awake()
	{
		m_audioClipPlayer = GetComponent<AudioClipPlayer>();
		// The base starts with the cannon's pose, so after parenting the barrel's local rotation
		// starts out as the identity relative to it.
		m_cannonBase = Instantiate(m_cannonBasePrefab, transform.position, transform.rotation) as GameObject;
		transform.parent = m_cannonBase.transform;
		m_baseClamp = m_cannonBase.GetComponent<GroundClamp>();
		m_desiredRot = m_cannonBase.transform.rotation;
		m_barrelRot = transform.localRotation;
	}

	void Update()
	{
		ProcessInput();
		UpdateRotateState();
		UpdateFireState();
		m_aimProjector.enabled = m_forceProjectorOn || m_fireState != FireState.Locked;
	}

	private void ProcessInput()
	{
		if(IsLocked() || !AimCamera.GetInstance().gameObject.activeInHierarchy)
		{
			return;
		}

		if(GameManager.GetInstance().UseTouch())
		{
			// Without multi-touch only the first touch is read, and any further fingers are
			// ignored.
			int numTouch = GameManager.GetInstance().UseMultiTouch() ? Input.touchCount : Mathf.Min(Input.touchCount, 1);
			for(int i = 0; i < numTouch; ++i)
			{
				Touch touch = Input.GetTouch(i);
				bool touchDown = touch.phase == TouchPhase.Began;
				bool touchUp = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				// A touch that neither began nor ended (moved or stationary) counts as held.
				HandleTouch(touch.position, touch.fingerId, touchDown, !touchDown && !touchUp, touchUp);
			}
			// If every finger has lifted while still Rotating, for example when no Ended phase
			// reached the owning finger, turning is released anyway.
			if(Input.touchCount == 0 && m_rotateState == RotateState.Rotating)
			{
				ChangeRotateState(RotateState.Idle);
			}
		}
		else
		{
			// The mouse acts as finger 0, with the left button as the touch.
			HandleTouch(Input.mousePosition, 0, Input.GetMouseButtonDown(0), Input.GetMouseButton(0), Input.GetMouseButtonUp(0));
		}
	}

	private void HandleTouch(Vector3 touchPos, int touchIndex, bool touchDown, bool touching, bool touchUp)
	{
		if(touchDown && m_rotateState == RotateState.Idle)
		{
			InputCheckRotate(touchPos, touchIndex);
		}
		if(touchIndex == m_rotateTouchIdx && m_rotateState == RotateState.Rotating)
		{
			InputUpdateRotate(touchPos, touching, touchUp);
		}
		// The firing tutorial lets the button start a charge even while firing is Locked.
		if(touchDown && (m_fireState == FireState.Idle || m_tutorialFire && m_fireState == FireState.Locked) && HitsLayer(touchPos, 25))
		{
			m_fireTouchIdx = touchIndex;
			ChangeFireState(FireState.Charging);
		}
		if(touchUp && touchIndex == m_fireTouchIdx && m_fireState == FireState.Charging)
		{
			FireCannon();
		}
	}

	private bool HitsLayer(Vector3 touchPos, int layer)
	{
		RaycastHit hit = new RaycastHit();
		return Physics.Raycast(AimCamera.GetInstance().camera.ScreenPointToRay(touchPos), out hit, Mathf.Infinity, 1 << layer);
	}

	private void InputCheckRotate(Vector3 touchPos, int touchIndex)
	{
		Ray rayFromCamera = AimCamera.GetInstance().camera.ScreenPointToRay(touchPos);
		RaycastHit hit = new RaycastHit();

		if(Physics.Raycast(rayFromCamera, out hit, Mathf.Infinity, 1 << 24))
		{
			Transform cam = AimCamera.GetInstance().transform;
			Plane plane = new Plane();
			// Casts from the grabbed object back along the cannon's -forward, to find points
			// behind it at the two sampling depths.
			Ray raycastBackToCam = new Ray(hit.transform.position, -transform.forward);
			float distance = 0.0f;

			// The planes face the camera at m_touchSampleDistRot (turn) and m_touchSampleDistPitch
			// (pitch) in front of it. These are the depths InputUpdateRotate unprojects at.
			plane.SetNormalAndPosition(cam.forward, cam.position + cam.forward * m_touchSampleDistRot);
			plane.Raycast(raycastBackToCam, out distance);
			Vector3 screenPosRot = AimCamera.GetInstance().camera.WorldToScreenPoint(raycastBackToCam.origin + raycastBackToCam.direction * distance);

			plane.SetNormalAndPosition(cam.forward, cam.position + cam.forward * m_touchSampleDistPitch);
			plane.Raycast(raycastBackToCam, out distance);
			Vector3 screenPosPitch = AimCamera.GetInstance().camera.WorldToScreenPoint(raycastBackToCam.origin + raycastBackToCam.direction * distance);

			// This offset maps the touch onto the point behind the cannon. On the first move the
			// drag direction therefore equals the cannon's current forward, and the cannon does
			// not jump.
			m_touchOffset.x = screenPosRot.x - touchPos.x;
			m_touchOffset.y = screenPosPitch.y - touchPos.y;

			m_rotateTouchIdx = touchIndex;
			ChangeRotateState(RotateState.Rotating);
		}
	}

	private void InputUpdateRotate(Vector3 touchPos, bool touching, bool touchUp)
	{
		if(touching)
		{
			Camera cam = AimCamera.GetInstance().camera;
			Transform cannonBase = m_cannonBase.transform;
			touchPos.x += m_touchOffset.x;
			touchPos.y += m_touchOffset.y;

			// Turn: the base looks away from the touch, projected on the camera's plane, within the aim camera's edge angle
			touchPos.z = m_touchSampleDistRot;
			// Base minus the unprojected touch points away from the player's finger. Removing the
			// part along the base's up keeps the turn flat on the ground.
			Vector3 lookDirectionRot = cannonBase.position - cam.ScreenToWorldPoint(touchPos);
			Vector3 desiredBaseFwd = (lookDirectionRot - Vector3.Project(lookDirectionRot, cannonBase.up)).normalized;
			cannonBase.forward = desiredBaseFwd;
			m_baseClamp.AlignToGroundNormal();
			AimCamera.GetInstance().SetDesiredFwd(desiredBaseFwd);

			Vector3 minRotFwd = (Quaternion.AngleAxis(-AimCamera.GetInstance().GetMaxEdgeAngle(), cannonBase.up) * cam.transform.forward).normalized;
			Vector3 maxRotFwd = (Quaternion.AngleAxis(AimCamera.GetInstance().GetMaxEdgeAngle(), cannonBase.up) * cam.transform.forward).normalized;
			// minRotFwd is GetMaxEdgeAngle to the left of the camera's forward. If it lies on the
			// base's right side, the base has turned past that edge and is snapped back to it;
			// maxRotFwd is the right edge, handled the same way.
			if(Vector3.Dot(cannonBase.right, minRotFwd) > 0f)
			{
				cannonBase.LookAt(cannonBase.position + minRotFwd, cannonBase.up);
				m_baseClamp.AlignToGroundNormal();
			}
			else if(Vector3.Dot(cannonBase.right, maxRotFwd) < 0f)
			{
				cannonBase.LookAt(cannonBase.position + maxRotFwd, cannonBase.up);
				m_baseClamp.AlignToGroundNormal();
			}

			// Pitch: the barrel tilts on the base's right axis, between the min and max pitch angles
			Vector3 minPitchFwd = (Quaternion.AngleAxis(m_minPitchAngle, cannonBase.right) * cannonBase.forward).normalized;
			Vector3 maxPitchFwd = (Quaternion.AngleAxis(-m_maxPitchAngle, cannonBase.right) * cannonBase.forward).normalized;
			touchPos.z = m_touchSampleDistPitch;
			Vector3 lookDirectionPitch = cannonBase.position - cam.ScreenToWorldPoint(touchPos);
			transform.LookAt(transform.position + (lookDirectionPitch - Vector3.Project(lookDirectionPitch, cannonBase.right)).normalized, cannonBase.up);
			// If the barrel's up faces minPitchFwd, the barrel points below that limit and is
			// clamped to it; the max check mirrors this.
			if(Vector3.Dot(transform.up, minPitchFwd) > 0f)
			{
				transform.LookAt(transform.position + minPitchFwd, cannonBase.up);
			}
			else if(Vector3.Dot(transform.up, maxPitchFwd) < 0f)
			{
				transform.LookAt(transform.position + maxPitchFwd, cannonBase.up);
			}
		}
		else if(touchUp)
		{
			ChangeRotateState(RotateState.Idle);
		}
	}

	private void UpdateRotateState()
	{
		switch(m_rotateState)
		{
			case RotateState.RotatingToFirstShot:
				// Wait until the load animation has finished
				if(!m_cannonAnim.IsPlaying("Loading"))
				{
					// Starts the loop sound once, on the first frame after the load animation has
					// ended.
					if(m_playRotateLoop)
					{
						m_playRotateLoop = false;
						m_audioClipPlayer.PlaySound("Rotate_Loop");
					}
					m_blendTime += Time.deltaTime;
					// The blend takes two seconds, so after 1 s t is 0.5 and the pose is halfway.
					// It finishes when t passes 1; SetCanFire(true) then sets Idle, so this case
					// stops running.
					float t = m_blendTime / 2f;
					m_cannonBase.transform.rotation = Quaternion.Slerp(m_oldRot, m_desiredRot, t);
					transform.localRotation = Quaternion.Slerp(m_oldBarrelRot, m_barrelRot, t);
					if(t > 1f)
					{
						m_audioClipPlayer.StopSound("Rotate_Loop");
						SetCanFire(true);
						FlythroughCamera.GetInstance().RotateToBehindCannon();
					}
				}
				break;
			case RotateState.Rotating:
				// One click plays each time the barrel has turned more than m_angleDiffToPlaySound
				// since the last click.
				if(Vector3.Angle(m_soundFwd, transform.forward) > m_angleDiffToPlaySound)
				{
					m_soundFwd = transform.forward;
					m_audioClipPlayer.PlaySound("MoveCannon_Once");
				}
				break;
		}
	}

	private void ChangeRotateState(RotateState newState)
	{
		RotateState oldState = m_rotateState;
		m_rotateState = newState;

		switch(m_rotateState)
		{
			case RotateState.Idle:
				// Any entry to Idle ends aiming in AimCamera, including the end of the first-shot
				// blend.
				AimCamera.GetInstance().DoneAiming();
				m_soundFwd = transform.forward;
				m_rotateTouchIdx = -1;
				break;
			case RotateState.RotatingToFirstShot:
				m_blendTime = 0f;
				m_baseClamp.AlignToGroundNormal();
				m_oldRot = m_cannonBase.transform.rotation;
				m_oldBarrelRot = transform.localRotation;
				m_playRotateLoop = true;
				break;
			case RotateState.Rotating:
				AimCamera.GetInstance().StartAiming();
				break;
			case RotateState.Locked:
				m_rotateTouchIdx = -1;
				break;
		}

		// The aiming tutorial moves on when the player starts turning the cannon and when he lets go
		if(m_tutorialRotate && GameManager.GetInstance().IsInTutorial() &&
			(newState == RotateState.Rotating || (oldState == RotateState.Rotating && newState == RotateState.Idle)))
		{
			GameManager.GetInstance().AdvanceTutorial();
		}
	}

	private void UpdateFireState()
	{
		if(m_fireState == FireState.Charging)
		{
			// Fires by itself once held at full power for a while
			m_chargeTime += Time.deltaTime;
			// With the defaults, holding for more than 1.5 s fires at full power by itself.
			if(m_chargeTime > m_timeToMaxForce + m_waitAtMaxTime)
			{
				FireCannon();
			}
		}
		// Falls back to Idle whenever no fire, loading or idle animation is playing.
		if(!m_cannonAnim.IsPlaying("Fire") && !m_cannonAnim.IsPlaying("Loading") && !m_cannonAnim.IsPlaying("Idle"))
		{
			m_cannonAnim.CrossFade("Idle", 0.15f);
		}
	}

	private void ChangeFireState(FireState newState)
	{
		// Leaving Charging stops the charge sound, and entering Charging resets the charge time.
		// Charging again from Charging does both.
		if(m_fireState == FireState.Charging)
		{
			m_audioClipPlayer.StopSound("ChargingShot_Once");
		}
		m_fireState = newState;
		if(m_fireState == FireState.Charging)
		{
			m_chargeTime = 0f;
			m_audioClipPlayer.PlaySound("ChargingShot_Once");
		}
	}

	// The hat and trail GameManager loaded for the player go on the fired hamster (the skin's attach points when one is worn)
	private void WearEquippedItems(AttachObject attach)
	{
		GameManager manager = GameManager.GetInstance();
		// Without an AttachObject on the ball, nothing is worn.
		if(attach == null)
		{
			return;
		}
		if(manager.GetHamsterSkin() != null)
		{
			HamsterModelObjects skin = manager.GetHamsterSkin().GetComponent<HamsterModelObjects>();
			attach.SetAttachPoints(skin.hatAttachPoint.transform, skin.trailAttachPoint.transform);
		}
		if(manager.GetHat() != null)
		{
			attach.AttachHat(manager.GetHat());
		}
		if(manager.GetTrail() != null)
		{
			attach.AttachTrail(manager.GetTrail());
		}
	}

	private void FireCannon()
	{
		// Power rises linearly over m_timeToMaxForce. For example, releasing after 0.5 s with the
		// default 1 s gives 0.5, a speed of 30 (halfway from 15 to 45) and a travel distance
		// halfway from m_minFireDist to m_maxFireDist.
		float power = Mathf.Clamp01(m_chargeTime / m_timeToMaxForce);
		// The ball takes the barrel's rotation, so its forward is the aim direction used for the
		// velocity.
		GameObject hamsterBall = Instantiate(m_hamsterBallPrefab, m_firePos.position, transform.rotation) as GameObject;
		hamsterBall.GetComponent<HamsterTracker>().SetLinearTravelDistance(Mathf.Lerp(m_minFireDist, m_maxFireDist, power));
		// The launch velocity is kept for GetLastShotVelocity.
		hamsterBall.rigidbody.velocity = m_lastShotVelocity = hamsterBall.transform.forward * Mathf.Lerp(m_minFireVelocity, m_maxFireVelocity, power);
		GameManager.GetInstance().SetCurrentHamster(hamsterBall);
		WearEquippedItems(hamsterBall.GetComponent<AttachObject>());

		GameObject burstEffect = Instantiate(m_muzzleBurstEffectPrefab, m_firePos.position, m_firePos.rotation) as GameObject;
		// The burst effect is removed after 1.5 s.
		Destroy(burstEffect, 1.5f);
		m_cannonAnim.CrossFade("Fire");
		m_audioClipPlayer.PlaySound("HeavyShot_Once");

		// Locked until GameManager readies the cannon for the next shot
		ChangeRotateState(RotateState.Locked);
		ChangeFireState(FireState.Locked);

		// The firing tutorial moves on once the shot is fired.
		if(m_tutorialFire && GameManager.GetInstance().IsInTutorial())
		{
			GameManager.GetInstance().AdvanceTutorial();
		}
	}
}
