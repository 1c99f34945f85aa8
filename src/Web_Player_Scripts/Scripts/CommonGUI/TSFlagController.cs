/*
 * Runs a flag that pops up at a random spawn point, plays an idle look, hides again and waits
 * before repeating. Update advances the states when the flag's animation finishes or a timer
 * expires. ChangeState does each state's entry work: toggling the flag and pole renderers, moving
 * the flag and starting animations. SetHiding, reached through the static instance, hides a
 * visible flag with PopIn or keeps a waiting flag hidden. Hiding lasts until no HamsterTracker
 * instance exists; a two-second wait then restarts the cycle.
 */
using System;
using UnityEngine;

public class TSFlagController : MonoBehaviour
{
	private enum FlagState
	{
		HidingFromHamster,
		HidingIdle,
		Waiting,
		PopOut,
		PlayAnim,
		PopIn
	}

	/// <summary>
	/// Set in Awake, so GetInstance returns the controller that woke most recently.
	/// </summary>
	private static TSFlagController m_instance = null;

	public GameObject m_flag;

	public GameObject m_flagRender;

	public GameObject m_poleRender;

	public GameObject[] m_spawnPoints;

	/// <summary>
	/// Start leaves this at 0, so the first PopOut happens on the first Update.
	/// </summary>
	private float m_waitSeconds;

	private TSFlagController.FlagState m_state;

	private void Awake()
	{
		TSFlagController.m_instance = this;
	}

	private void Start()
	{
		this.m_state = TSFlagController.FlagState.Waiting;
	}

	private void Update()
	{
		switch (this.m_state)
		{
		case TSFlagController.FlagState.HidingFromHamster:
			if (!this.m_flag.animation.isPlaying)
			{
				this.ChangeState(TSFlagController.FlagState.HidingIdle);
			}
			break;
		case TSFlagController.FlagState.HidingIdle:
			// Hiding lasts until the tracker instance is gone.
			if (HamsterTracker.GetInstance() == null)
			{
				this.m_waitSeconds = 2f;
				this.ChangeState(TSFlagController.FlagState.Waiting);
			}
			break;
		case TSFlagController.FlagState.Waiting:
			this.m_waitSeconds -= Time.deltaTime;
			if (this.m_waitSeconds < 0f)
			{
				this.m_waitSeconds = 2f;
				this.ChangeState(TSFlagController.FlagState.PopOut);
			}
			break;
		case TSFlagController.FlagState.PopOut:
			if (!this.m_flag.animation.isPlaying)
			{
				this.ChangeState(TSFlagController.FlagState.PlayAnim);
			}
			break;
		case TSFlagController.FlagState.PlayAnim:
			if (!this.m_flag.animation.isPlaying)
			{
				this.ChangeState(TSFlagController.FlagState.PopIn);
			}
			break;
		case TSFlagController.FlagState.PopIn:
			if (!this.m_flag.animation.isPlaying)
			{
				this.ChangeState(TSFlagController.FlagState.Waiting);
			}
			break;
		}
	}

	private void ChangeState(TSFlagController.FlagState state)
	{
		switch (state)
		{
		case TSFlagController.FlagState.HidingFromHamster:
			this.m_flag.animation.Stop();
			this.m_flag.animation.Play("PopIn");
			break;
		case TSFlagController.FlagState.HidingIdle:
		{
			this.m_flagRender.renderer.enabled = this.m_poleRender.renderer.enabled = false;
			break;
		}
		case TSFlagController.FlagState.Waiting:
		{
			this.m_flagRender.renderer.enabled = this.m_poleRender.renderer.enabled = false;
			break;
		}
		case TSFlagController.FlagState.PopOut:
		{
			this.m_flagRender.renderer.enabled = this.m_poleRender.renderer.enabled = true;
			// Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can
			// be picked.
			int spawnIndex = UnityEngine.Random.Range(0, this.m_spawnPoints.Length);
			Vector3 position = this.m_spawnPoints[spawnIndex].transform.position;
			// The flag is raised 5 units above the spawn point and parented to it, so it follows
			// that point afterwards.
			position = new Vector3(position.x, position.y + 5f, position.z);
			this.m_flag.transform.position = position;
			this.m_flag.transform.parent = this.m_spawnPoints[spawnIndex].transform;
			this.m_flag.animation.Play("PopOut");
			break;
		}
		case TSFlagController.FlagState.PlayAnim:
			this.m_flag.animation.Play("IdleLook");
			break;
		case TSFlagController.FlagState.PopIn:
			this.m_flag.animation.Play("PopIn");
			break;
		}
		this.m_state = state;
	}

	public void SetHiding()
	{
		// From PopOut, PlayAnim or PopIn the flag is visible and must pop in; from Waiting it
		// hides at once; calls while already hiding do nothing.
		if (this.m_state != TSFlagController.FlagState.Waiting && this.m_state != TSFlagController.FlagState.HidingIdle && this.m_state != TSFlagController.FlagState.HidingFromHamster)
		{
			this.ChangeState(TSFlagController.FlagState.HidingFromHamster);
		}
		else if (this.m_state == TSFlagController.FlagState.Waiting)
		{
			// HidingIdle later overwrites this with 2 before returning to Waiting.
			this.m_waitSeconds = 1f;
			this.ChangeState(TSFlagController.FlagState.HidingIdle);
		}
	}

	/// <summary>
	/// Forces Waiting from any state, hiding both renderers, with a two-second wait before the next
	/// PopOut.
	/// </summary>
	public void SetWaiting()
	{
		this.m_waitSeconds = 2f;
		this.ChangeState(TSFlagController.FlagState.Waiting);
	}

	public static TSFlagController GetInstance()
	{
		return TSFlagController.m_instance;
	}
}
