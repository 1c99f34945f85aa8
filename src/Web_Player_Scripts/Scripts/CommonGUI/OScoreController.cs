/*
 * Reacts to a hamster entering this trigger. It counts a success in PlayerPrefs, spawns an effect
 * and a coin reward, removes the hamster, and returns to the aim camera after 0.75 seconds.
 * m_coinsSpawned stays true until Update no longer finds a "CoinReward(Clone)" object by name.
 */
using System;
using UnityEngine;

public class OScoreController : MonoBehaviour
{
	public GameObject m_coin;

	public GameObject m_coinSpawnEffect;

	public bool m_coinsSpawned;

	private Vector3 m_offWorldPos = new Vector3(2000f, 0f, 0f);

	private AudioClipPlayer m_audioClipPlayer;

	private void Awake()
	{
		this.m_audioClipPlayer = base.GetComponent<AudioClipPlayer>();
	}

	private void Update()
	{
		// Finds the coin by the name Unity gives a clone of an object named CoinReward.
		if (this.m_coinsSpawned && GameObject.Find("CoinReward(Clone)") == null)
		{
			this.m_coinsSpawned = false;
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Hamster")
		{
			PlayerPrefs.SetInt("TitleHoleSuccessCount", PlayerPrefs.GetInt("TitleHoleSuccessCount") + 1);
			UnityEngine.Object.Instantiate(this.m_coinSpawnEffect, col.gameObject.transform.position, Quaternion.identity);
			this.m_coinsSpawned = true;
			this.SpawnCoins();
			base.Invoke("DelayedReturnToAim", 0.75f);
			col.gameObject.GetComponent<AttachObject>().DetachObjects();
			if (GameManager.m_hasHamsterSkinEquipped)
			{
				GameObject hamsterSkin = GameManager.GetInstance().GetHamsterSkin();
				// The skin is unparented and moved 2000 units along x, so destroying the hamster
				// leaves it intact and out of view.
				hamsterSkin.transform.position = this.m_offWorldPos;
				hamsterSkin.transform.parent = null;
			}
			UnityEngine.Object.Destroy(col.gameObject);
			// Timer may be absent; when present, a scored hamster switches on its event zones.
			if (Timer.GetInstance() != null)
			{
				Timer.GetInstance().ActivateEventZones();
			}
		}
	}

	private void SpawnCoins()
	{
		GameObject coin = UnityEngine.Object.Instantiate(this.m_coin, base.transform.position, Quaternion.identity) as GameObject;
		coin.rigidbody.AddForce(Vector3.up * 30f, ForceMode.Impulse);
		this.m_audioClipPlayer.PlaySound("InHole_Once");
	}

	private void DelayedReturnToAim()
	{
		GameManager.GetInstance().InstantSwitchToAimCam();
	}
}
