/*
 * Runs a one-shot timed sequence driven by a single elapsed-time counter. Start spawns a
 * transparent wave and sets a shown flag. Each Update then fades the wave in and out, starts the
 * fin clip with a sound, spawns two prefabs at the water surface, and reports the dead hamster.
 * Once the clip stops, it destroys the wave and itself. LateUpdate keeps the wave horizontally
 * under its anchor.
 */
using System;
using UnityEngine;


public class HamsterSharkDeath : MonoBehaviour
{
	public Vector3 GetCameraPosition()
	{
		return this.m_cameraTransform.transform.position;
	}

	private void Start()
	{
		this.m_sharkFinAnim["Swim"].wrapMode = WrapMode.Once;
		// Speed zero holds the clip still until Update sets speed one after m_finMoveDelay.
		this.m_sharkFinAnim["Swim"].speed = 0f;
		GameObject wave = UnityEngine.Object.Instantiate(this.m_wavePrefab, this.m_waveTransform.transform.position, this.m_waveTransform.transform.rotation) as GameObject;
		this.m_currentWave = wave.GetComponent<MeshTint>();
		Color waveColor = Color.white;
		waveColor.a = 0f;
		this.m_currentWave.m_currentColor = waveColor;
		PlayerPrefsX.SetBool("SharkShown", true);
		// The flag just set counts too, so progress is added only when all four shown flags are
		// true.
		if (PlayerPrefsX.GetBool("SawShown") && PlayerPrefsX.GetBool("BisectShown") && PlayerPrefsX.GetBool("ShredShown"))
		{
			AchievementManager.GetInstance().AddAchievementProgress("DeathAllGore", 4f);
		}
	}

	private void Update()
	{
		this.m_elapsedTime += Time.deltaTime;
		// Fade-out takes precedence once past its delay. With defaults, alpha rises from 2.3s and
		// clamps at 1 by 3.2s. At 3.6s it is reset to 1 and falls to 0 over 0.6s, then stays
		// clamped at 0.
		if (this.m_elapsedTime > this.m_fadeOutDelay)
		{
			if (!this.m_fadeOutTimeSet)
			{
				this.m_fadeOutTimeSet = true;
				this.m_currentFadeTime = this.m_fadeOutTime;
			}
			this.m_currentFadeTime -= Time.deltaTime;
			float t = this.m_currentFadeTime / this.m_fadeOutTime;
			Color waveColor = Color.white;
			waveColor.a = Mathf.Lerp(0f, 1f, t);
			this.m_currentWave.m_currentColor = waveColor;
		}
		else if (this.m_elapsedTime > this.m_fadeInDelay)
		{
			this.m_currentFadeTime += Time.deltaTime;
			float t = this.m_currentFadeTime / this.m_fadeInTime;
			Color waveColor = Color.white;
			waveColor.a = Mathf.Lerp(0f, 1f, t);
			this.m_currentWave.m_currentColor = waveColor;
		}
		if (!this.m_moveFin && this.m_elapsedTime > this.m_finMoveDelay)
		{
			this.m_moveFin = true;
			this.m_sharkFinAnim["Swim"].speed = 1f;
			base.GetComponent<AudioClipPlayer>().PlaySound("SharkSwim_Once");
		}
		if (!this.m_spawnedBloodPool && this.m_elapsedTime > this.m_spawnBloodPoolDelay)
		{
			this.m_spawnedBloodPool = true;
			Vector3 position = base.transform.position;
			// The spawn height is the current water level plus the water amplitude, not the
			// object's own height.
			position.y = base.GetComponent<GroundClamp>().GetCurrentWaterY() + base.GetComponent<GroundClamp>().GetWaterAmplitude();
			Quaternion rotation = Quaternion.LookRotation(Vector3.down);
			UnityEngine.Object.Instantiate(this.m_bloodProjectorPrefab, position, rotation);
		}
		if (!this.m_spawnedGhost && this.m_elapsedTime > this.m_spawnGhostDelay)
		{
			this.m_spawnedGhost = true;
			Vector3 position = base.transform.position;
			position.y = base.GetComponent<GroundClamp>().GetCurrentWaterY() + base.GetComponent<GroundClamp>().GetWaterAmplitude();
			UnityEngine.Object.Instantiate(this.m_waterGhostPrefab, position, Quaternion.identity);
		}
		if (this.m_elapsedTime > this.m_waitToFinishDelay)
		{
			// The death is reported once, on the first frame past the delay. Destruction happens
			// on later frames, after the once-wrapped Swim clip stops.
			if (!this.m_hasEaten)
			{
				this.m_hasEaten = true;
				// Putting is reached only when no HamsterTracker instance exists.
				if (HamsterTracker.GetInstance() != null)
				{
					HamsterTracker.GetInstance().DeadHamster();
				}
				else if (Putting.GetInstance() != null)
				{
					Putting.GetInstance().DeadHamster();
				}
			}
			else if (!this.m_sharkFinAnim.IsPlaying("Swim"))
			{
				UnityEngine.Object.Destroy(this.m_currentWave.gameObject);
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	private void LateUpdate()
	{
		Vector3 position;
		position.x = this.m_waveTransform.transform.position.x;
		// Only x and z follow the anchor, so the wave keeps its own height.
		position.y = this.m_currentWave.transform.position.y;
		position.z = this.m_waveTransform.transform.position.z;
		this.m_currentWave.transform.position = position;
	}

	public Animation m_sharkFinAnim;

	public GameObject m_bloodProjectorPrefab;

	public GameObject m_waterGhostPrefab;

	public GameObject m_cameraTransform;

	public float m_finMoveDelay = 2f;

	public float m_spawnBloodPoolDelay = 4f;

	public float m_spawnGhostDelay = 5f;

	public float m_waitToFinishDelay = 7f;

	public float m_fadeInDelay = 2.3f;

	public float m_fadeInTime = 0.9f;

	public float m_fadeOutDelay = 3.6f;

	public float m_fadeOutTime = 0.6f;

	public GameObject m_wavePrefab;

	public GameObject m_waveTransform;

	private float m_elapsedTime;

	private bool m_spawnedBloodPool;

	private bool m_spawnedGhost;

	private bool m_moveFin;

	private MeshTint m_currentWave;

	private bool m_fadeOutTimeSet;

	/// <summary>
	/// This value counts up during fade-in and down during fade-out.
	/// </summary>
	private float m_currentFadeTime;

	private bool m_hasEaten;
}
