using UnityEngine;
using System.Collections.Generic;

//Wrapper of the Flurry analytics service. The service isn't here: each event is written to the log and sent nowhere.
public class FlurryManager : MonoBehaviour
{
	private static FlurryManager m_instance = null;

	public static FlurryManager Instance
	{
		get
		{
			return m_instance;
		}
	}

	void Awake()
	{
		m_instance = this;
	}

	public void InitializeFlurry()
	{
		Debug.Log("Flurry session started");
	}

	public void EndSession()
	{
		Debug.Log("Flurry session ended");
	}

	public void LogEventWithParams(string eventName, Dictionary<string, string> parameters)
	{
		string text = "Flurry event: " + eventName;
		foreach (KeyValuePair<string, string> parameter in parameters)
		{
			text += " | " + parameter.Key + ": " + parameter.Value;
		}
		Debug.Log(text);
	}
}
