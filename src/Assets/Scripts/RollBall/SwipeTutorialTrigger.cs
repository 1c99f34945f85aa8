/*
 * Waits for a hamster to enter this trigger while the backspin tutorial is due and not yet shown,
 * then, once it is on the ground, switches the GUI to the backspin tutorial and removes itself.
 */
using UnityEngine;

public class SwipeTutorialTrigger : MonoBehaviour 
{
	private enum TriggerState
	{
		Waiting,
		HamInTrigger,
		StartTutorial,
	}

	private TriggerState m_state;
	// Use this for initialization
	void Start () 
	{
		m_state = TriggerState.Waiting;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch( m_state )
		{
		case TriggerState.Waiting :
		{
			break;
		}
		case TriggerState.HamInTrigger :
		{
			// Checked every frame, so the tutorial starts only after the hamster lands, not on
			// entry.
			if( HamsterTracker.GetInstance().IsOnGround() )
			{
				ChangeState(TriggerState.StartTutorial);
			}
			break;
		}
		case TriggerState.StartTutorial :
		{
			break;
		}
		}
	}

	void ChangeState (TriggerState state)
	{
		switch (state)
		{
		case TriggerState.Waiting :
			break;
		case TriggerState.HamInTrigger :
			break;
		case TriggerState.StartTutorial :
		{
			MonoSingleton<GUIViewCore>.Instance.SwitchController("BackspinTutorialController");
			// Removing the object stops further updates and triggers, so the switch happens once.
			Destroy(this.gameObject);
			break;
		}
		}
		m_state = state;
	}

	void OnTriggerEnter( Collider col )
	{
		// Both the tag and a HamsterTracker are required.
		if( col.tag == "Hamster" && col.GetComponent<HamsterTracker>() != null )
		{
			if( GameManager.GetInstance().ShouldDisplayBackSpinTutorial() && !StatManager.GetInstance().HasShownBackspinTutorial() )
			{
				ChangeState(TriggerState.HamInTrigger);
			}
		}
	}
}
