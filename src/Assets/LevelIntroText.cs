using UnityEngine;

//On "LevelIntroObject": shows the hole's name and par over the fly-through for a while.
public class LevelIntroText : MonoBehaviour
{
	public TextMesh m_holeNameText;
	public TextMesh m_parText;
	public float m_displayTime = 4.0f;

	public void SetupLevelIntroText()
	{
		string level = Application.loadedLevelName;
		m_holeNameText.text = StatManager.GetInstance().GetHoleName(level).Replace('|', '\n');
		m_parText.text = "Par " + StatManager.GetInstance().GetHoleParExpected(level);
		gameObject.SetActive(true);
		Destroy(gameObject, m_displayTime);
	}
}
