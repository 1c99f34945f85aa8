/*
 * On every OnGUI call, counts each runtime type among all objects FindObjectsOfType returns and
 * logs one "Type: count" line per type, largest first.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectLeaks : MonoBehaviour
{
	void OnGUI()
	{
		Object[] allObjects = FindObjectsOfType(typeof(Object));
		Dictionary<string, int> histogram = new Dictionary<string, int>();
		foreach(Object o in allObjects)
		{
			string key = o.GetType().ToString();
			if (histogram.ContainsKey(key))
			{
				histogram[key]++;
			}
			else
			{
				histogram[key] = 1;
			}
		}
		List<KeyValuePair<string, int>> histogramList = new List<KeyValuePair<string,int>>(histogram);
		histogramList.Sort(
			delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair)
			{
				// The arguments are swapped to sort descending; equal counts have no set order.
				return nextPair.Value.CompareTo(firstPair.Value);
			});
		
		string result = string.Empty;
		foreach(KeyValuePair<string, int> pair in histogramList)
		{
			result += pair.Key + ": " + pair.Value + "\n";
		}
		Debug.Log(result);
	}
}
