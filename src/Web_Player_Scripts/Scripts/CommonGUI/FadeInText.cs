/*
 * Fades a GUI texture in, holds it, fades it out, then deactivates or destroys its object. Update
 * runs the three states using m_startTime as the base of each fade, and ChangeState resets that
 * base on entering the fade-out. OnEnable restarts the sequence, so a deactivated instance plays
 * again when reactivated. An optional prefab is spawned under the HUD's parent when the fade-out
 * ends.
 */
using System;
using UnityEngine;

public class FadeInText : MonoBehaviour
{
	private enum FadeState
	{
		FadingIn,
		Idle,
		FadingOut
	}

	/// <summary>
	/// Speeds are fractions of a full fade per second: 0.5 takes 2 seconds, 0.2 takes 5.
	/// </summary>
	public float m_fadeInSpeed = 0.5f;

	public float m_fadeOutSpeed = 0.2f;

	/// <summary>
	/// Counted down in place and not reset by OnEnable, so the hold applies to the first run only.
	/// </summary>
	public float m_showDuration = 1f;

	public GameObject m_timer;

	public bool m_disableAtEnd;

	private GUITexture m_texture;

	private GUIViewTexture m_guiTexture;

	private float m_alpha;

	private float m_startTime;

	private FadeInText.FadeState m_state;

	private void Start()
	{
		this.m_texture = base.GetComponent<GUITexture>();
		this.m_guiTexture = base.GetComponent<GUIViewTexture>();
		this.m_texture.enabled = true;
		this.m_guiTexture.enabled = true;
		this.m_state = FadeInText.FadeState.FadingIn;
		this.m_startTime = Time.time;
	}

	private void Update()
	{
		switch (this.m_state)
		{
		case FadeInText.FadeState.FadingIn:
			// Lerp clamps t at 1, so alpha reaches exactly 1 and the equality test passes; at
			// speed 0.5 that happens after 2 seconds.
			this.m_alpha = Mathf.Lerp(0f, 1f, (Time.time - this.m_startTime) * this.m_fadeInSpeed);
			this.m_texture.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, this.m_alpha);
			if (this.m_alpha == 1f)
			{
				this.ChangeState(FadeInText.FadeState.Idle);
			}
			break;
		case FadeInText.FadeState.Idle:
			this.m_showDuration -= Time.deltaTime;
			if (this.m_showDuration < 0f)
			{
				this.ChangeState(FadeInText.FadeState.FadingOut);
			}
			break;
		case FadeInText.FadeState.FadingOut:
			this.m_alpha = Mathf.Lerp(1f, 0f, (Time.time - this.m_startTime) * this.m_fadeOutSpeed);
			this.m_texture.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, this.m_alpha);
			if (this.m_alpha == 0f)
			{
				if (this.m_timer != null)
				{
					// The timer prefab is spawned at its own stored position.
					GameObject timer = UnityEngine.Object.Instantiate(this.m_timer, this.m_timer.transform.position, Quaternion.identity) as GameObject;
					timer.transform.parent = HUD.GetInstance().transform.parent.transform;
				}
				if (this.m_disableAtEnd)
				{
					this.m_guiTexture.Toggle = false;
					base.gameObject.SetActive(false);
				}
				else
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			break;
		default:
			return;
		}
	}

	private void ChangeState(FadeInText.FadeState state)
	{
		switch (state)
		{
		case FadeInText.FadeState.FadingIn:
			break;
		case FadeInText.FadeState.Idle:
			break;
		case FadeInText.FadeState.FadingOut:
			// Resetting the base makes the fade-out start at t = 0 instead of continuing from when
			// the fade-in began.
			this.m_startTime = Time.time;
			break;
		default:
			return;
		}
		this.m_state = state;
	}

	private void OnEnable()
	{
		this.m_state = FadeInText.FadeState.FadingIn;
		this.m_startTime = Time.time;
	}
}
