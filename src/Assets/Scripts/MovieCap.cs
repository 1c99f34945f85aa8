/*
 * Button handlers that turn on either the parachute camera or the jalapeno feature. Each then
 * makes an instant screen transition to the FollowCamera's camera.
 */
using UnityEngine;

public class MovieCap : GUIViewButtonEventList
{
	protected override void ProcessToggle()
	{		
	}
	
	
	public void EnableParachute(GUIViewButton button)
	{
		GameManager.GetInstance().UseParachuteCam();
		GameManager.GetInstance().GetComponent<BaseScreenTransition>().InstantTransition(FollowCamera.GetInstance().camera);
	}
	
	 
	
	public void EnableJalapeno(GUIViewButton button)
	{
		Putting.m_jalapenoEnabled = true;
		GameManager.GetInstance().GetComponent<BaseScreenTransition>().InstantTransition(FollowCamera.GetInstance().camera);
		JalapenoController.GetInstance().EnableJalapeno(true);
	}

}
