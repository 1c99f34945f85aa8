/*
 * Fills a course tile with stored best scores at start. On request, it stores m_buildCourseName
 * and m_gameCenterCourseName as the current course. A best of 0 counts as no score: its badge is
 * hidden and deactivated instead of showing the number.
 */
using UnityEngine;

public class CourseHandler : MonoBehaviour 
{
	public int m_courseIndex = 0;
	public string courseMinigameName;
	public GUIViewText m_minigameBestText;
	public GUIViewTexture m_minigameBestObject;
	public GUIViewTexture m_courseBestTexture;
	public GUIViewText m_courseBestNum;
	public string m_gameCenterCourseName;
	public string m_buildCourseName;
	
	// Use this for initialization
	void Start () 
	{
		int mgBest = StatManager.GetInstance().GetHoleBest(courseMinigameName);
		int owBest = StatManager.GetInstance().GetOverallBest(m_buildCourseName);
		
		if(owBest == 0)
		{
			m_courseBestTexture.Toggle = false;
			m_courseBestTexture.gameObject.SetActive(false);
		}
		else
		{
			m_courseBestNum.DisplayText = "" + owBest;
		}
		
		// The minigame badge is optional. If it is null, a zero best falls through to the text
		// branch, which shows "0" when the text is assigned.
		if(mgBest == 0 && m_minigameBestObject != null)
		{
			m_minigameBestObject.Toggle = false;
			m_minigameBestObject.gameObject.SetActive(false);
		}
		else if(m_minigameBestText != null)
		{
			m_minigameBestText.DisplayText = "" + mgBest;
		}
	}
	
	public void SetCurrentCourse()
	{
		StatManager.GetInstance().SetCurrentCourse(m_buildCourseName);
		StatManager.GetInstance().SetCurrentCourseName(m_gameCenterCourseName);
	}
}
