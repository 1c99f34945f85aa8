/*
 * Turns off a GUI button's input whenever its absolute y position is more than 5 points from
 * m_centeredY, and turns it back on once it is within 5. A two-state machine ensures InputEnabled
 * is written only on transitions.
 */
using UnityEngine;

public class ButtonDisabler : MonoBehaviour {

	public float m_centeredY = 0.0f;
	
	private enum ButtonState
	{
		Enabled,
		Disabled
	};
	
	private ButtonState m_state = ButtonState.Enabled;
	private GUIViewButton m_button = null;
	
	// Use this for initialization
	void Start () 
	{
		m_button = gameObject.GetComponent<GUIViewButton>();
		m_state = ButtonState.Enabled;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(m_state)
		{
		case ButtonState.Enabled:
			if (Mathf.Abs(m_button.PositionInPointsSpaceAbsolute.y - m_centeredY) > 5.0f)
			{
				m_button.InputEnabled = false;
				m_state = ButtonState.Disabled;
			}
			break;
		case ButtonState.Disabled:
			if (Mathf.Abs(m_button.PositionInPointsSpaceAbsolute.y - m_centeredY) < 5.0f)
			{
				m_button.InputEnabled = true;
				m_state = ButtonState.Enabled;
			}
			break;
		}
	}
}
