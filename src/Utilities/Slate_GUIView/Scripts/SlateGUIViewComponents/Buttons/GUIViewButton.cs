/*
 * Drives a GUI button through the states Enabled, OnDown, Selected, Disabled and an inactive
 * state, reacting to the cursor data that GUIViewInputManager shares. Every transition in this
 * class goes through the CurrentState setter. The setter switches on the GUIViews listed for the
 * new state, fires that state's run-time delegates and its serialized method names (invoked by
 * reflection on the parent controller's EventList), and installs the state's handler in
 * ProcessStateUpdate. The handlers move Enabled to OnDown when a press starts on this object, then
 * OnDown to Selected on release over it, or back to Enabled when the cursor leaves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

[ExecuteInEditMode]
public class GUIViewButton : GUIViewInput
{
    public delegate void RunTimeAddedButtonEvent(GUIViewButton sender);
    
    /// <summary>
    /// Values double as indices into the per-state arrays, so Enabled through Disabled must stay 0
    /// to 3 in the same order the arrays list their entries. Total, aliased as DeActive, is the
    /// inactive state. It is not a valid index, since each array holds four entries.
    /// </summary>
    public enum ButtonState
    {
        Enabled = 0,
        OnDown,
        Selected,
        Disabled,
        Total,
        DeActive = Total,
    }
    
    /// <summary>
    /// Built on first use by RunTimeSetEvents over the four per-state delegate lists declared
    /// below, so they can be indexed by ButtonState.
    /// </summary>
    private List<RunTimeAddedButtonEvent>[] m_runTimeSetEvents = null;

    /// <summary>
    /// Built on first use by StateGuiObjects and AllStateEvents over the serialized per-state lists
    /// below, so they can be indexed by ButtonState.
    /// </summary>
    private List<GUIView>[] m_stateGuiObjects = null;
    private List<string>[] m_allStateEvents = null;

    [SerializeField]
    private List<GUIView> m_stateGuiObjects_Enabled = new List<GUIView>();
    [SerializeField]
    private List<GUIView> m_stateGuiObjects_OnDown = new List<GUIView>();
    [SerializeField]
    private List<GUIView> m_stateGuiObjects_Selected = new List<GUIView>();
    [SerializeField]
    private List<GUIView> m_stateGuiObjects_Disabled = new List<GUIView>();

    /// <summary>
    /// Method names looked up by reflection on the parent controller's EventList when the button
    /// enters the matching state. Each method is invoked with this button as its single argument.
    /// </summary>
    [SerializeField]
    protected List<string> m_stateEvents_Enabled = new List<string>();
    [SerializeField]
    protected List<string> m_stateEvents_OnDown = new List<string>();
    [SerializeField]
    protected List<string> m_stateEvents_Selected = new List<string>();
    [SerializeField]
    protected List<string> m_stateEvents_Disabled = new List<string>();

    /// <summary>
    /// Delegates added from code, called before the named events of the same state. These lists are
    /// not serialized, so they exist only on the running instance.
    /// </summary>
    private List<RunTimeAddedButtonEvent> m_runTimeSetEvents_Enabled = new List<RunTimeAddedButtonEvent>();
    private List<RunTimeAddedButtonEvent> m_runTimeSetEvents_OnDown = new List<RunTimeAddedButtonEvent>();
    private List<RunTimeAddedButtonEvent> m_runTimeSetEvents_Selected = new List<RunTimeAddedButtonEvent>();
    private List<RunTimeAddedButtonEvent> m_runTimeSetEvents_Disabled = new List<RunTimeAddedButtonEvent>();
    
    /// <summary>
    /// Starts in the inactive state until ProcessToggle or code assigns another state.
    /// </summary>
    protected ButtonState m_currentState = ButtonState.Total;

    [SerializeField]
    private GUIViewController m_parentController = null;

    #region Public Interface

    public ButtonState CurrentState
    {
        get { return m_currentState; }
        set
        {
            m_currentState = value;
            // The old handler is cleared first. Each case installs its new handler only if
            // m_currentState still equals the state just entered, because a state event may assign
            // CurrentState again and that inner handler must not be overwritten.
            ProcessStateUpdate = null;
            switch(m_currentState)
            {
            case ButtonState.Enabled :
                {
                    // Toggle is forced on so that entering Enabled from code also switches the
                    // view itself on.
                    if(!Toggle)
                    {
                        Toggle = true;
                    }

                    SwitchStateObjects(CurrentState);
                    CallStateEvent(CurrentState);
                    InputEnabled = true;

                    if(m_currentState == ButtonState.Enabled)
                    {
                        ProcessStateUpdate = new ProcessStateUpdateMethod(ProcessEnabledState);
                    }
                }
                break;
            case ButtonState.OnDown :
                {
                    SwitchStateObjects(CurrentState);
                    CallStateEvent(CurrentState);

                    if(m_currentState == ButtonState.OnDown)
                    {
                        ProcessStateUpdate = new ProcessStateUpdateMethod(ProcessOnDownState);
                    }
                }
                break;
            case ButtonState.Selected :
                {
                    // Selected fires its events before its objects switch, and it fires them even
                    // when Toggle is off. If no non-null view is listed for Selected,
                    // SwitchStateObjects returns false and the button falls straight back to
                    // Enabled, so it acts like a momentary press.
                    CallStateEvent(CurrentState);

                    if(Toggle)
                    {
                        if(!SwitchStateObjects(CurrentState))
                        {
                            CurrentState = ButtonState.Enabled;
                        }
                        else if(m_currentState == ButtonState.Selected)
                        {
                            ProcessStateUpdate = new ProcessStateUpdateMethod(ProcessSelectedState);
                        }
                    }
                }
                break;
            case ButtonState.Disabled :
                {
                    SwitchStateObjects(CurrentState);
                    // Input is turned off before the Disabled events run.
                    InputEnabled = false;
                    CallStateEvent(CurrentState);
                    if(m_currentState == ButtonState.Disabled)
                    {
                        ProcessStateUpdate = null;
                    }
                }
                break;
            case ButtonState.Total:
                {
                    // The inactive state disables input, switches every listed state view off and
                    // clears Toggle. It fires no events.
                    InputEnabled = false;
                    SwitchStateObjects(CurrentState);
                    if(m_currentState == ButtonState.Total)
                    {
                        ProcessStateUpdate = null;
                    }
                    if(Toggle)
                    {
                        Toggle = false;
                    }
                }
                break;
            }
        }
    }

    public List<RunTimeAddedButtonEvent>[] RunTimeSetEvents
    {
        get
        {
            if(null == m_runTimeSetEvents)
            {
                m_runTimeSetEvents = new List<RunTimeAddedButtonEvent>[]{ RunTimeSetEvents_Enabled, RunTimeSetEvents_OnDown, RunTimeSetEvents_Selected, RunTimeSetEvents_Disabled};
            }

            return m_runTimeSetEvents;
        }
    }

    /// <summary>
    /// Setting true always enters Selected, firing its events again even if the button is already
    /// selected. Setting false leaves only the Selected state, moving it to Enabled, and ignores
    /// every other state.
    /// </summary>
    public bool ForceSelect
    {
        set
        {
            if(!value && CurrentState == ButtonState.Selected)
            {
                CurrentState = ButtonState.Enabled;
            }
            else if(value)
            {
                CurrentState = ButtonState.Selected;
            }
        }
    }

    protected List<GUIView>[] StateGuiObjects
    {
        get
        {
            if(null == m_stateGuiObjects)
            {
                m_stateGuiObjects = new List<GUIView>[]{ m_stateGuiObjects_Enabled, m_stateGuiObjects_OnDown, m_stateGuiObjects_Selected, m_stateGuiObjects_Disabled };
            }
            return m_stateGuiObjects;
        }
    }

    protected List<string>[] AllStateEvents
    {
        get
        {
            if(null == m_allStateEvents)
            {
                m_allStateEvents = new List<string>[]{ m_stateEvents_Enabled, m_stateEvents_OnDown, m_stateEvents_Selected, m_stateEvents_Disabled};
            }

            return m_allStateEvents;
        }
    }

    #endregion

    #region General Local Properties

    protected GUIViewController ParentController
    {
        // Walks up the transform hierarchy through ancestors that carry a GUIView until one also
        // has a GUIViewController, then caches that controller in the serialized field. The walk
        // stops, leaving null, at the first ancestor without a GUIView.
        get
        {
            if(null == m_parentController)
            {
                GUIView parent = this;

                while(parent != null && null == m_parentController)
                {
                    parent = parent.transform.parent.GetComponent<GUIView>();

                    if(parent != null)
                    {
                        m_parentController = parent.GetComponent<GUIViewController>();
                    }
                }
            }
            return m_parentController;
        }
    }

    #endregion

    #region Debugging

    private void OnDestroy()
    {
    }

    #endregion

    #region Inherited: GUIViewInput

    /// <summary>
    /// Maps the view's Toggle to a button state: on enters Enabled, off enters the inactive Total
    /// state.
    /// </summary>
    protected override void ProcessToggle()
    {
        if(Toggle)
        {
            CurrentState = ButtonState.Enabled;

        }
        else
        {
            CurrentState = ButtonState.Total;
        }
    }

    protected virtual void ProcessEnabledState()
    {
        // Nothing happens without cursor data or while the input manager has input disabled.
        if(InputManagerCursorState == null)
        {
            return;
        }

        if(!MonoSingleton<GUIViewInputManager>.Instance.InputIsEnabled)
        {
            return;
        }

        // A press counts as starting here only when both the active and the initial input are this
        // GameObject. A press begun elsewhere and dragged over the button therefore does not enter
        // OnDown.
        if(InputManagerCursorState.ActiveInput != null && InputManagerCursorState.ActiveInput.gameObject == gameObject && InputManagerCursorState.InitialInput != null && InputManagerCursorState.InitialInput.gameObject == gameObject)
        {
            CurrentState = ButtonState.OnDown;
        }
    }

    protected virtual void ProcessOnDownState()
    {
        if(InputManagerCursorState == null)
        {
            return;
        }

        // Losing the active input, or having it or the initial input point at another object,
        // cancels the press back to Enabled without firing Selected.
        if(InputManagerCursorState.ActiveInput != null)
        {
            if(InputManagerCursorState.ActiveInput.gameObject != gameObject || InputManagerCursorState.InitialInput.gameObject != gameObject)
            {
                CurrentState = ButtonState.Enabled;
                return;
            }
        }
        else
        {
            CurrentState = ButtonState.Enabled;
            return;
        }

        // A release while the press that began on this button is still over it completes the
        // click.
        if(InputManagerCursorState.InitialInput != null && InputManagerCursorState.InitialInput.gameObject == gameObject && InputManagerCursorState.PressedState == CursorState.PressState.Released)
        {
             CurrentState = ButtonState.Selected;
        }
    }

    /// <summary>
    /// Empty here. Subclasses can override it to act while the button stays Selected.
    /// </summary>
    protected virtual void ProcessSelectedState()
    {

    }
    
    #endregion

    #region GUIView State Handling

    /// <summary>
    /// Switches on every non-null view listed for the target state. Views of other states are
    /// switched off unless they also appear in the target list, and with Total every listed view
    /// goes off. Example: view V sits in both the Enabled and OnDown lists and the target is
    /// OnDown. At i=0, Find locates V in the OnDown list so V is left alone, and at i=1 V is
    /// switched on. Returns true when the target list holds at least one non-null view, and only
    /// then calls RunRecalculate.
    /// </summary>
    protected virtual bool SwitchStateObjects(ButtonState buttonState)
    {
        bool switchSuccess = false;
        for (int i = 0; i < (int)ButtonState.Total; ++i)
        {
            foreach (GUIView view in StateGuiObjects[i])
            {
                if(view == null)
                {
                    continue;
                }
                if (i == (int)buttonState)
                {
                    view.Toggle = true;
                    switchSuccess = true;
                }
                else if (buttonState == ButtonState.Total || StateGuiObjects[(int)buttonState].Find(delegate(GUIView viewIt) { return viewIt == view; }) == null)
                {
                    view.Toggle = false;
                }
            }
        }

        if (switchSuccess)
        {
            RunRecalculate();
        }

        return switchSuccess;
    }
    
    #endregion

    #region Button State Event Handling

    private List<RunTimeAddedButtonEvent> RunTimeSetEvents_Enabled
    {
        get { return m_runTimeSetEvents_Enabled; }
    }

    private List<RunTimeAddedButtonEvent> RunTimeSetEvents_OnDown
    {
        get { return m_runTimeSetEvents_OnDown; }
    }

    private List<RunTimeAddedButtonEvent> RunTimeSetEvents_Selected
    {
        get { return m_runTimeSetEvents_Selected; }
    }

    private List<RunTimeAddedButtonEvent> RunTimeSetEvents_Disabled
    {
        get { return m_runTimeSetEvents_Disabled; }
    }

    private void OnApplicationQuit()
    {
    }

    /// <summary>
    /// Runs only in play mode, so state changes made in the editor fire nothing. Run-time delegates
    /// run first, then the named methods. Returns true only when at least one name is listed and
    /// every name resolved. Returns false when no names are listed, even if delegates ran.
    /// </summary>
    private bool CallStateEvent(ButtonState buttonState)
    {
        if(!Application.isPlaying)
        {
            return false;
        }

        if(RunTimeSetEvents[(int)buttonState].Count > 0)
        {
            foreach(RunTimeAddedButtonEvent buttonEvent in RunTimeSetEvents[(int)buttonState])
            {
                if(buttonEvent != null)
                {
                    buttonEvent(this);
                }
            }
        }

        if(AllStateEvents[(int)buttonState].Count > 0)
        {
            bool success = true;
            foreach(string methodName in AllStateEvents[(int)buttonState])
            {
                // The EventList type is resolved again for each name. GetMethod by name alone
                // throws if that type has several overloads with the same name.
                System.Type type = (ParentController != null && ParentController.EventList != null) ? (ParentController.EventList as System.Object).GetType() : null;
                MethodInfo info = type != null ? type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.GetProperty) : null;
                if(info != null && ParentController.EventList != null)
                {
                    info.Invoke(ParentController.EventList, new object[]{ this });

                    // Each successful invocation is also logged as a "Button Pressed" event
                    // carrying the method name, whenever a FlurryManager instance exists.
                    if(FlurryManager.Instance != null)
                    {
                        Dictionary<string, string> paramList = new Dictionary<string, string>();
                        paramList.Add("Button Event Name", methodName);
                        FlurryManager.Instance.LogEventWithParams("Button Pressed", paramList);
                    }
                }
                else
                {
                    // A missing controller, EventList or method is only logged. The remaining
                    // names still run, and the method returns false.
                    success = false;
                    string parentName = ParentController != null ? ParentController.gameObject.name : "Null";
                    Debug.Log("Button \"" + gameObject.name + "\" could not find the event \"" + methodName + "\" in its parent controller \"" + parentName + "\"");
                }
            }
            return success;
        }
        return false;
    }
    
    #endregion
}
