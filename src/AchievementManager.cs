using UnityEngine;
using System.Collections.Generic;

//Keeps the progress of each achievement, saved in PlayerPrefs as "Achievement" + id (a float)
public class AchievementManager : MonoBehaviour
{
	//The goal of each achievement the game's scripts compare a score or a count with before they complete it
	public Dictionary<string, float> m_achievementDictionary = new Dictionary<string, float>() {
		{ "VelcroPoints", 900f },	//VMManager: "Tally score in case they get over 900"
		{ "VelcroConsecutivePoints", 900f },	//the code gives no number: the same as VelcroPoints
		{ "TitleHole", 3f },	//Timer adds 3
		{ "PepperCoin", 9f } };	//Jalapeno adds 9

	private static AchievementManager m_instance = null;

	void Awake()
	{
		m_instance = this;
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
		PlayerPrefs.SetFloat("Achievement" + id, PlayerPrefs.GetFloat("Achievement" + id, 0.0f) + amount);
	}
}
