using UnityEngine;

public class CustomHamsterController : MonoBehaviour
{
	private static CustomHamsterController m_instance = null;

	public GameObject m_hamster;

	/// <summary>
	/// Position far from the scene where SetCustomHamster parks the hamster it replaces.
	/// </summary>
	private Vector3 m_offWorldPos = new Vector3(-4000f, 0f, 0f);

	/// <summary>
	/// Clip names played in turn on the hamster's parent while flying; m_animIndexCount indexes
	/// into this array.
	/// </summary>
	private string[] m_animNames = new string[3] { "FlyingDistance", "FlyingDistance2", "FlyingDistance3" };

	private CustomHamsterController.AnimState m_state;

	private int m_animIndexCount;

	public float m_flipSpeed = 5f;

	private AudioClipPlayer m_player;

	private enum AnimState
	{
		Idle,
		Flying
	}

	private void Awake()
	{
		// Each Awake overwrites the static reference, so GetInstance returns the most recently
		// awakened controller.
		m_instance = this;
	}

	private void Start()
	{
		m_player = GetComponent<AudioClipPlayer>();
	}

	private void Update()
	{
		switch (m_state)
		{
		case AnimState.Idle:
			break;
		case AnimState.Flying:
			// Advances only when the parent's current clip has finished. Starting at index 0, the
			// steps go 1 (rotation reset, FlyingDistance2), then 2, which equals Length - 1
			// (hamster turned 90 degrees about Y, FlyingDistance3), then 3, which exceeds it (wrap
			// to 0, parent rotation reset, sound replayed, FlyingDistance).
			if (!m_hamster.transform.parent.animation.isPlaying)
			{
				m_animIndexCount++;
				m_hamster.transform.rotation = Quaternion.Euler(Vector3.zero);
				if (m_animIndexCount == m_animNames.Length - 1)
				{
					m_hamster.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
				}
				else if (m_animIndexCount > m_animNames.Length - 1)
				{
					m_hamster.transform.parent.transform.rotation = Quaternion.Euler(Vector3.zero);
					m_animIndexCount = 0;
					m_hamster.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
					m_player.PlaySound("Flying_Once");
				}
				m_hamster.transform.parent.animation.Play(m_animNames[m_animIndexCount]);
			}
			// Runs every flying frame, so the hamster keeps tumbling about its own right axis at a
			// rate set by m_flipSpeed.
			m_hamster.transform.RotateAroundLocal(m_hamster.transform.right, Time.deltaTime * m_flipSpeed);
			break;
		}
	}

	private void ChangeState(AnimState state)
	{
		switch (state)
		{
		case AnimState.Idle:
			m_player.StopSound("Air_Loop");
			m_hamster.transform.parent.animation.Stop();
			m_hamster.transform.parent.transform.localPosition = new Vector3(-1000f, 0.25f, -1f);
			m_hamster.transform.parent.animation.Play("SpinHamster");
			m_hamster.transform.animation.Play("idle");
			m_hamster.transform.rotation = Quaternion.Euler(Vector3.zero);
			break;
		case AnimState.Flying:
			// Restarts the clip sequence so Update's index matches the FlyingDistance clip played
			// below.
			m_animIndexCount = 0;
			m_hamster.transform.parent.rotation = Quaternion.Euler(Vector3.zero);
			m_hamster.transform.parent.animation.Stop();
			m_hamster.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			m_player.PlaySound("Flying_Once");
			m_player.PlaySound("Air_Loop");
			m_hamster.transform.parent.animation.Play("FlyingDistance");
			m_hamster.transform.animation.Play("Flying_Idle");
			break;
		}
		// The state is stored after the transforms and animations are set, and Update reads it
		// from the next frame.
		m_state = state;
	}

	public static CustomHamsterController GetInstance()
	{
		return m_instance;
	}

	public void SetIdle()
	{
		ChangeState(AnimState.Idle);
	}

	public void SetFlying()
	{
		ChangeState(AnimState.Flying);
	}

	public void SwitchAnims()
	{
	}

	public void SetCustomHamster(GameObject hamster)
	{
		// The previous hamster is detached and moved off-world. The new one becomes a child of
		// this controller at its origin, so the parent animations in ChangeState and Update then
		// act on this object.
		m_hamster.transform.parent = null;
		m_hamster.transform.position = m_offWorldPos;
		m_hamster = hamster;
		m_hamster.transform.parent = base.transform;
		m_hamster.transform.localPosition = Vector3.zero;
	}

	public GameObject GetCustomHamster()
	{
		return m_hamster;
	}
}
