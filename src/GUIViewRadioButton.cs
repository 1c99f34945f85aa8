/*
 * Makes a list of GUIViewButtons act as a radio group, where selecting one clears the Selected
 * state of the others. Awake hooks two handlers into each listed button's RunTimeSetEvents, so the
 * list has to be filled, as a serialized field, before Awake runs. SetSelectedButton can be called
 * by button, name or index, and the name and index overloads both resolve to the button overload.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUIView))]
public class GUIViewRadioButton : MonoBehaviour
{
    GUIView m_connectedView;

    [SerializeField]
    List<GUIViewButton> m_buttonList = new List<GUIViewButton>();

    public List<GUIViewButton> ButtonList
    {
        get
        {
            return m_buttonList;
        }
    }

    public void SetSelectedButton(GUIViewButton button)
    {
        foreach (GUIViewButton aButton in ButtonList)
        {
            // Only buttons whose state must change are touched. The target is forced selected
            // unless it is already Selected, and any other Selected button has ForceSelect
            // cleared; each changed button is recalculated. A null or unlisted button just clears
            // the selection.
            if (aButton == button && button.CurrentState != GUIViewButton.ButtonState.Selected)
            {
                aButton.ForceSelect = true;
                aButton.ReCalculate();
            }
            else if (aButton != button && aButton.CurrentState == GUIViewButton.ButtonState.Selected)
            {
                aButton.ForceSelect = false;
                aButton.ReCalculate();

            }
        }
    }
    public void SetSelectedButton(string buttonName)
    {
        // Null entries in the list are skipped, and the first button whose object name matches is
        // used.
        GUIViewButton button = ButtonList.Find(obj => obj != null && obj.name == buttonName);

        if (button != null)
        {
            SetSelectedButton(button);
        }
        else
        {
            Debug.Log("Could not find a button with the passed in name of \"" + buttonName + "\".", this);
        }

    }

    public void SetSelectedButton(int index)
    {
        // A negative or out-of-range index is logged instead of throwing.
        if (ButtonList.Count > index && 0 <= index)
        {
            SetSelectedButton(ButtonList[index]);
        }
        else
        {
            Debug.Log("Could not find a button with the passed in index of \"" + index + "\".", this);
        }
    }

    #region MonoBehaviourMethods
    GUIView ConnectedView
    {
        get
        {
            return m_connectedView;
        }
    }

    private void Awake()
    {
        //Go grab all child buttons and attach methods to their events.
        foreach (GUIViewButton button in ButtonList)
        {
            // The handler at index 1 only sets ForceSelect on the sender. The handler at index 2
            // runs the full group update.
            button.RunTimeSetEvents[1].Add(SwitchToSelected);
            button.RunTimeSetEvents[2].Add(ButtonWasSelected);
        }
    }
    #endregion MonoBehaviourMethods
    #region Events

    void ButtonWasSelected(GUIViewButton sender)
    {
        SetSelectedButton(sender);
    }

    void SwitchToSelected(GUIViewButton sender)
    {
        sender.ForceSelect = true;
    }
    #endregion Events
}
