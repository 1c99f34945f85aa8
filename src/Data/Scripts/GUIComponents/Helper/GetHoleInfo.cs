/*
 * Fills a hole's info panel from the stat manager at start: best score, name, and expected par.
 * The best badge is hidden when the best is 0.
 */
using UnityEngine;

public class GetHoleInfo : MonoBehaviour 
{
	public string m_sceneName;
	public GUIViewTexture m_bestObject;
	public GUIViewText m_bestText;
	public GUIViewText m_nameText;
	public GUIViewText m_parText;
	
	// Use this for initialization
	void Start () 
	{
		int best = StatManager.GetInstance().GetHoleBest(m_sceneName);
		if(best == 0)
		{
			m_bestObject.Toggle = false;
			m_bestObject.gameObject.SetActive(false);
		}
		else
		{
			m_bestText.DisplayText = "" + best;
		}
		
		string name = StatManager.GetInstance().GetHoleName(m_sceneName);
		// Stored names use '|' as a line break, so "A|B" displays on two lines.
		name = name.Replace('|', '\n');
		m_nameText.DisplayText = name;
		m_parText.DisplayText = "Par " + StatManager.GetInstance().GetHoleParExpected(m_sceneName);
	}
}
