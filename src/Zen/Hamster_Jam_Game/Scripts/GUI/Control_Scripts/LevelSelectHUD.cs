/*
 * Button handlers for a level-select screen. Each ChangeLevel handler passes a fixed scene name to
 * SceneTransition's FadeToLoad with false as its second argument. ReturnToGame switches the GUI
 * core back to the controller named "HUD".
 */
using UnityEngine;

public class LevelSelectHUD : GUIViewButtonEventList
{
	protected override void ProcessToggle()
	{

	}

	public void ReturnToGame(GUIViewButton button)
	{
		GUIViewCore.Instance.SwitchController("HUD");
	}

	private void LoadLevel(string levelname)
	{
		SceneTransition.GetInstance().FadeToLoad(levelname, false);
	}

	public void ChangeLevelWater1(GUIViewButton button)
	{
		LoadLevel("Water1");
	}

	public void ChangeLevelWater2(GUIViewButton button)
	{
		LoadLevel("Water2");
	}

	public void ChangeLevelWater3(GUIViewButton button)
	{
		LoadLevel("Water3");
	}

	public void ChangeLevelWater4(GUIViewButton button)
	{
		LoadLevel("Water4");
	}

	public void ChangeLevelWater5(GUIViewButton button)
	{
		LoadLevel("Water5");
	}

	public void ChangeLevelWater6(GUIViewButton button)
	{
		LoadLevel("Water6");
	}

	public void ChangeLevelWater7(GUIViewButton button)
	{
		LoadLevel("Water7");
	}

	public void ChangeLevelWater8(GUIViewButton button)
	{
		LoadLevel("Water8");
	}

	public void ChangeLevelWater9(GUIViewButton button)
	{
		LoadLevel("Water9");
	}

	public void ChangeLevelMinigame1(GUIViewButton button)
	{
		LoadLevel("VelcroMinigame");
	}
}
