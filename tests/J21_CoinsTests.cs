// J21 coins and rewards: a crate the hamster smashes pays out coins (EnemyDeathReward, RewardBehavior) that fly to the HUD's
// coin counter; they are banked in CoinCount when the shot ends. A jumping coin (CoinJump) banks itself, twice with
// CoinDoubler.
using UnityEngine;
using Xunit;

public class J21_CoinsTests : GolfHoleTest
{
	/// <summary>
	/// A bare coin prefab carrying T: RewardBehavior for reward coins, CoinJump for the jumping
	/// one.
	/// </summary>
	static GameObject Coin<T>(string name) where T : Component
	{
		GameObject coin = Host.Prefab(name);
		coin.AddComponent<Rigidbody>();
		coin.AddComponent<AudioClipPlayer>();
		Part<MeshRenderer>("CoinMesh", coin);
		coin.AddComponent<T>();
		return coin;
	}

	// The crate stands 1.5 m in front of the muzzle: the hamster meets it in its first physics step.
	[Fact]
	public void J21_SmashedCrateCoinsFlyToTheHUDAndAreBankedWhenTheShotEnds()
	{
		SeaHole(null, () =>
		{
			GameObject crate = new GameObject("Crate");
			Collider box = Box("CrateBox", new Vector3(0, 2, 3f), new Vector3(3, 3, 1), 0, false, "Wood");
			box.transform.parent = crate.transform;
			BreakableObject breakable = box.gameObject.AddComponent<BreakableObject>();
			breakable.m_breakableWall = Effect("CrateChunks");
			breakable.m_wallExplosion = Effect("CrateExplosion");
			EnemyDeathReward reward = Make<EnemyDeathReward>("CrateReward", crate.transform);
			reward.m_numToSpawn = 3;
			reward.m_rewardPrefab = Coin<RewardBehavior>("Coin");
			// The breakable spawns the reward object, which in turn spawns the three coins.
			breakable.m_rewardPrefab = reward.gameObject;
		});
		Fire(1f);
		Host.RunSeconds(0.3f);
		Assert.Null(GameObject.Find("Crate"));
		Assert.NotNull(GameObject.Find("CrateChunks(Clone)"));
		Host.RunSeconds(1f);
		// All three coins exist 1.3 s in.
		Assert.Equal(3, GameObject.FindObjectsOfType(typeof(RewardBehavior)).Length);

		Host.RunSeconds(3f);
		Assert.Equal("3", Hud.GetGUICoinsText().DisplayText);
		Assert.Equal("3", Hud.GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText);
		Assert.Empty(GameObject.FindObjectsOfType(typeof(RewardBehavior)));
		// The HUD already counts 3, but nothing is banked until the shot ends.
		Assert.Equal(0, PlayerPrefs.GetInt("CoinCount"));

		// This waits up to 30 s for the score to leave 1, that is, for the shot to end.
		for (int i = 0; i < 30 && Manager.GetCurrentScore() == 1; i++) Host.RunSeconds(1f);
		Assert.Equal(3, PlayerPrefs.GetInt("CoinCount"));
		Assert.Equal(3f, PlayerPrefs.GetFloat("AchievementCoinCountLow"));
		NoScriptErrors();
	}

	// A jumping coin flies to the HUD and banks itself: two with the CoinDoubler bought.
	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 2)]
	public void J21_CoinDoublerDoublesTheCoinsBanked(bool doubler, int banked)
	{
		if (doubler) Buy("coindoubler");
		// Starting at 10 shows that banked coins add to the count rather than replace it.
		PlayerPrefs.SetInt("CoinCount", 10);
		SeaHole();
		Camera cam = Manager.GetCurrentCamera();
		// The coin is placed 10 in front of the current camera.
		Object.Instantiate(Coin<CoinJump>("JumpCoin"), cam.transform.position + cam.transform.forward * 10, Quaternion.identity);
		Host.RunSeconds(4f);
		Assert.Equal(10 + banked, PlayerPrefs.GetInt("CoinCount"));
		NoScriptErrors();
	}
}
