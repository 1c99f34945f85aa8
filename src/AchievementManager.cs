using UnityEngine;
using System.Collections.Generic;

//Keeps the progress of each achievement, saved in PlayerPrefs as "Achievement" + id (a float)
public class AchievementManager : MonoBehaviour
{
	//The achievement ids the game's scripts report progress for
	static readonly string[] m_achievementIds = {
		"Airtime", "Birdies", "CoinCountHigh", "CoinCountLow", "CoinCountMed", "CompleteWater", "CompleteWaterBirdie",
		"CompleteWaterEagle", "CompleteWaterNoDeath", "CompleteWaterPar", "DeathAllGore", "DeathByKat", "DeathBySaw",
		"DeathByShark", "DeathByShred", "DeathBySlice", "DeathBySplat", "DeathTotal", "HoleInOnes", "KillHurtle", "KillKrab",
		"KillTotal", "KrabAttacks", "KrabToGreen", "ParachuteTime", "PepperCoin", "PepperKill", "PepperRun", "RollDistance",
		"TitleHole", "TreeHit", "VelcroConsecutivePoints", "VelcroImpale", "VelcroPoints", "WarpsUsed" };

	public Dictionary<string, float> m_achievementDictionary = LoadProgress();

	private static AchievementManager m_instance = null;

	void Awake()
	{
		m_instance = this;
	}

	static Dictionary<string, float> LoadProgress()
	{
		Dictionary<string, float> progress = new Dictionary<string, float>();
		foreach (string id in m_achievementIds)
		{
			progress[id] = PlayerPrefs.GetFloat("Achievement" + id, 0.0f);
		}
		return progress;
	}

	//Callers never check for null, so one is made when the scene has none
	public static AchievementManager GetInstance()
	{
		if (m_instance == null)
		{
			m_instance = new GameObject("AchievementManager").AddComponent<AchievementManager>();
		}
		return m_instance;
	}

	public void AddAchievementProgress(string id, float amount)
	{
		m_achievementDictionary[id] += amount;
		PlayerPrefs.SetFloat("Achievement" + id, m_achievementDictionary[id]);
	}
}
