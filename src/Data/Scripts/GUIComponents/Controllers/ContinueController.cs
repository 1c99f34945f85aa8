/*
 * Button handlers that either resume the current course, or clear its whole-course stats and
 * restart it, before fading out course selection.
 */
using UnityEngine;

public class ContinueController : GUIViewButtonEventList 
{
	protected override void ProcessToggle ()
	{
		//NOP
	}

	public void ContinueCourse(GUIViewButton button)
	{
		SelectCourseController.GetInstance().FadeOut(13);
	}

	public void StartCourseNew(GUIViewButton button)
	{
		// The stats are reset before the fade so that the restarted course begins from cleared
		// totals.
		StatManager.GetInstance().ResetWholeCourseStats(StatManager.GetInstance().GetCurrentCourse());
		SelectCourseController.GetInstance().FadeOut(12);
	}
}
