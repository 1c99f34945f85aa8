using UnityEngine;

/// <summary>
/// Pause menu controller, this toggles the game state and the GUI for
/// the Hamster Volley pause screen
/// </summary>
public class TMPauseMenu : GUIViewButtonEventList
{
	public TMAimCannon m_cannon;
	/// <summary>
	/// Only pausing is handled here. Resuming goes through BackToGame.
	/// </summary>
	protected override void ProcessToggle()
	{
		if(Toggle)
		{

			// stop physics
			Time.timeScale = 0.0f;
			
			// disable cannon firing
			m_cannon.SetCanFire(false);
			m_cannon.LockCannonRotation(true);
		}
		
	}

    void Start()
    {

    }

    public void Replay(GUIViewButton button)
    {
		// timeScale is static and survives a level load, so it must be reset before reloading.
		Time.timeScale = 1.0f;
		Application.LoadLevel(Application.loadedLevel);
    }

    public void BackToGame(GUIViewButton button)
    {
		Time.timeScale = 1.0f;
		// enable cannon firing
		m_cannon.SetCanFire(true);
		m_cannon.LockCannonRotation(false);
        MonoSingleton<GUIViewCore>.Instance.SwitchController("HUD");
    }
}
