/*
 * Moves a reward coin from a physics hop to the HUD coin icon and then credits it. Start gives the
 * rigidbody an upward impulse. Update counts down the jump, then homes the coin on the icon each
 * frame while shrinking it. ChangeState runs each state's entry actions and is the only place
 * m_state changes. On collection it adds a coin to the stats, bumps the HUD counter text and
 * destroys the coin one second later.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class CoinJump : MonoBehaviour
{
	private enum CoinState
	{
		Jumping,
		FlyingToCam,
		Collected
	}

	public GameObject m_particleDestroy;

	private Vector3 m_desiredPos = Vector3.zero;

	private Vector3 m_currVelocity = Vector3.zero;

	/// <summary>
	/// Smoothing time passed to SmoothDamp; a smaller value pulls the coin to the icon faster.
	/// </summary>
	private float m_blendTime = 0.25f;

	/// <summary>
	/// Seconds of free physics flight before homing begins.
	/// </summary>
	private float m_jumpTimer = 1.5f;

	/// <summary>
	/// -1 marks that the starting distance to the icon has not been sampled yet; the first homing
	/// frame records it.
	/// </summary>
	private float m_initialDist = -1f;

	private GUIViewTexture m_GUICoin;

	private float m_initialScale;

	private AudioClipPlayer m_audioClipPlayer;

	private CoinJump.CoinState m_state;

	private void Awake()
	{
		// Found by name once, so the scene must hold an object named HUD_Coin with a
		// GUIViewTexture.
		this.m_GUICoin = GameObject.Find("HUD_Coin").GetComponent<GUIViewTexture>();
	}

	private void Start()
	{
		this.m_audioClipPlayer = base.GetComponent<AudioClipPlayer>();
		this.m_initialScale = base.transform.localScale.x;
		this.m_state = CoinJump.CoinState.Jumping;
		base.gameObject.rigidbody.AddForce(Vector3.up * 30f, ForceMode.Impulse);
		this.m_audioClipPlayer.PlaySound("Hit_Once");
	}

	private void Update()
	{
		switch (this.m_state)
		{
		case CoinJump.CoinState.Jumping:
			this.m_jumpTimer -= Time.deltaTime;
			if (this.m_jumpTimer < 0f)
			{
				this.ChangeState(CoinJump.CoinState.FlyingToCam);
			}
			break;
		case CoinJump.CoinState.FlyingToCam:
		{
			// Homing pauses during a screen transition, so the coin holds still until it ends.
			if (BaseScreenTransition.GetInstance().IsTransitioning())
			{
				return;
			}
			// The target is rebuilt from the icon's pixel inset every frame, so the coin follows
			// the icon's current screen position.
			Vector3 pt = new Vector3(this.m_GUICoin.guiTexture.pixelInset.x + this.m_GUICoin.guiTexture.pixelInset.width / 2f, this.m_GUICoin.guiTexture.pixelInset.y + this.m_GUICoin.guiTexture.pixelInset.width / 2f, this.m_GUICoin.gameObject.transform.position.z);
			this.m_desiredPos = GUIViewCore.Instance.ObserverCamera.ScreenToWorldPoint(pt);
			Debug.DrawLine(base.transform.position, this.m_desiredPos);
			base.transform.position = Vector3.SmoothDamp(base.transform.position, this.m_desiredPos, ref this.m_currVelocity, this.m_blendTime);
			float dist = Vector3.Distance(base.transform.position, this.m_desiredPos);
			if (this.m_initialDist == -1f)
			{
				this.m_initialDist = dist;
			}
			// t starts at 1 and falls toward 0 as the coin closes in; with initial scale 1 and
			// half the distance left, Lerp(0.05, 1, 0.5) gives 0.525.
			float t = dist / this.m_initialDist;
			float scale = Mathf.Lerp(0.05f, this.m_initialScale, t);
			base.transform.localScale = new Vector3(scale, scale, scale);
			// Homing ends once the coin is within 0.1 world units of the target.
			if (dist < 0.1f)
			{
				this.ChangeState(CoinJump.CoinState.Collected);
			}
			break;
		}
		case CoinJump.CoinState.Collected:
			break;
		default:
			return;
		}
	}

	private void ChangeState(CoinJump.CoinState state)
	{
		switch (state)
		{
		case CoinJump.CoinState.Jumping:
			break;
		case CoinJump.CoinState.FlyingToCam:
			// A kinematic body ignores gravity and forces, so physics no longer fights the
			// SmoothDamp position writes.
			base.rigidbody.isKinematic = true;
			break;
		case CoinJump.CoinState.Collected:
			StatManager.GetInstance().IncrementCoinCount(1);
			base.GetComponentInChildren<MeshRenderer>().renderer.enabled = false;
			if (this.m_audioClipPlayer != null)
			{
				this.m_audioClipPlayer.PlaySound("Collect_Once");
			}
			this.m_GUICoin.GetComponent<CollectReaction>().StartReaction(this.m_desiredPos);
			// Strips non-digits from the counter text before parsing, so "x12" becomes 12 and 13
			// is written to both text copies; text with no digits makes int.Parse throw.
			int coins = int.Parse(Regex.Replace(HUD.GetInstance().GetGUICoinsText().DisplayText, "[^0-9]", string.Empty));
			coins++;
			HUD.GetInstance().GetGUICoinsText().DisplayText = HUD.GetInstance().GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText = string.Empty + coins;
			// The one-second delay keeps the hidden coin and its audio player alive after
			// collection.
			UnityEngine.Object.Destroy(base.gameObject, 1f);
			break;
		default:
			return;
		}
		this.m_state = state;
	}
}
