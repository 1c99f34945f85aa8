/*
 * Holds tip strings and returns one chosen at random, or a single space when the list is empty.
 */
using UnityEngine;

public class LoadingTips : MonoBehaviour 
{
	public string[] m_tips;

	public bool m_displayTip = true;
	
	public string GetRandomTip()
	{
		if (m_tips.Length > 0)
		{
			int tipToDisplay = Random.Range(0, m_tips.Length);
			return m_tips[tipToDisplay];
		}

		return " ";
	}
}
