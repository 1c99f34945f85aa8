/*
 * Base for drag controls that run a press-drag-release state machine over the shared cursor state.
 * A press that both starts and stays on this view moves it from Enabled to OnDown; while held,
 * each frame picks the axes that moved, optionally locks to one axis, records them in
 * ManipulationAxis and hands them to the subclass's ProcessManipulation before raising the
 * manipulate event. On release, a press with no manipulation and hit reporting on goes to
 * Selected, where the subclass's CheckForHit decides whether the hit event fires; otherwise the
 * finished event fires and the control returns to Enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class GUIViewTextureManipulator : GUIViewButton
{
    #region Variables


    [SerializeField]
    protected GUIView m_viewAreaManipulating;

    [SerializeField]
    protected bool m_allowAxisX = true;

    [SerializeField]
    protected bool m_allowAxisY;

    [SerializeField]
    protected bool m_allowOneAxisAtATime;

    [SerializeField]
    protected Transform m_target;

    [SerializeField]
    protected bool m_sendHitInformation;

    [SerializeField]
    protected Vector2 m_multiplier = Vector2.one;

    [SerializeField]
    protected LayerMask m_mask = 0;

    [SerializeField]
    protected bool m_canManipulationOutsideArea = false;

    /// <summary>
    /// Holds 1 on each axis manipulated in the latest manipulated frame and 0 elsewhere; cleared on
    /// entering OnDown and read by PerformedManipulation and the axis lock.
    /// </summary>
    Vector2 m_manipulationAxis = Vector2.zero;

    #endregion Variables

    #region Properties
    protected virtual Transform Target
    {
        get
        {
            return m_target;
        }

        set
        {
            m_target = value;
        }
    }
    protected bool AllowAxisX
    {
        get
        {
            return m_allowAxisX;
        }

        set
        {
            m_allowAxisX = value;
        }
    }
    protected bool AllowAxisY
    {
        get
        {
            return m_allowAxisY;
        }

        set
        {
            m_allowAxisY = value;
        }
    }
    protected bool AllowOneAxisAtATime
    {
        get
        {
            return m_allowOneAxisAtATime;
        }

        set
        {
            m_allowOneAxisAtATime = value;
        }
    }
    protected Vector2 Multiplier
    {
        get
        {
            return m_multiplier;
        }
        set
        {
            m_multiplier = value;
        }
    }
    protected bool PerformedManipulation
    {
        get
        {
            // Exact comparison works because this class only ever assigns 0 or 1 to each
            // component.
            return (ManipulationAxis.x == 1 || ManipulationAxis.y == 1);
        }
    }
    protected Vector2 ManipulationAxis
    {
        get
        {
            return m_manipulationAxis;
        }
        set
        {
            m_manipulationAxis = value;
        }
    }
    protected GUIView ViewAreaManipulating
    {
        get
        {
            return m_viewAreaManipulating;
        }
        set
        {
            m_viewAreaManipulating = value;
        }
    }
    protected bool SendHitInformation
    {
        get
        {
            return m_sendHitInformation;
        }
    }
    protected LayerMask Mask
    {
        get
        {
            return m_mask;
        }
    }
    #endregion Properties

    #region Overrides
    protected override void ProcessEnabledState()
    {
        if (InputManagerCursorState == null)
        {
            return;
        }

        // Both must match: the cursor is over this view and the press began on it.
        if (InputManagerCursorState.ActiveInput == this && InputManagerCursorState.InitialInput == this)
        {
            ManipulationAxis = Vector2.zero;
            CurrentState = ButtonState.OnDown;
        }
    }

    protected override void ProcessOnDownState()
    {
        if (InputManagerCursorState == null)
        {
            return;
        }

        // The press began elsewhere, or CursorState was reset and its inputs cleared, so the
        // gesture ends here.
        if (InputManagerCursorState.InitialInput != this)
        {
            if (OnFinishedEvent != null)
            {
                OnFinishedEvent();
            }
            CurrentState = ButtonState.Enabled;
        }
        else if (InputManagerCursorState.InitialInput == this && InputManagerCursorState.PressedState == CursorState.PressState.Released)
        {
            //Got a hit here

            if (PerformedManipulation == false && SendHitInformation && OnHitEvent != null)
            {
                // A release with no drag, hit reporting on and a hit listener moves to Selected,
                // where the hit test runs next.
                CurrentState = ButtonState.Selected;
            }
            else
            {
                if (OnFinishedEvent != null)
                {
                    OnFinishedEvent();
                }

                CurrentState = ButtonState.Enabled;
            }
        }
        else if (Target != null)
        {
            // An axis counts only when it is allowed and moved during this frame.
            bool calcX = AllowAxisX && InputManagerCursorState.Delta.x != 0;
            bool calcY = AllowAxisY && InputManagerCursorState.Delta.y != 0;

            if (AllowOneAxisAtATime)
            {
                if (PerformedManipulation == false)
                {
                    //Start process allowing only 1 of the axises to manipulate.
                    if (calcX && calcY)
                    {
                        // Signed components are compared: TotalDelta (3, 7) keeps Y, (7, 3) keeps
                        // X, and a tie keeps X.
                        if (InputManagerCursorState.TotalDelta.y > InputManagerCursorState.TotalDelta.x)
                        {
                            calcX = false;
                        }
                        else
                        {
                            calcY = false;
                        }
                    }
                }
                else
                {
                    //Continue at only allowing the axis that was previously been manipulated.
                    if (calcY)
                    {
                        // Once one axis has been recorded, movement on the other is ignored for
                        // the rest of the drag.
                        if (ManipulationAxis.x == 1)
                        {
                            calcY = false;
                        }
                    }
                    if (calcX)
                    {
                        if (ManipulationAxis.y == 1)
                        {
                            calcX = false;
                        }
                    }
                }
            }

            if (calcX || calcY)
            {
                // Dragging only applies while the cursor is over this view, unless manipulation
                // outside the area is allowed.
                if (InputManagerCursorState.ActiveInput == this || CanManipulationOutsideArea)
                {
                    // Recorded before ProcessManipulation so a subclass reading ManipulationAxis
                    // sees this frame's axes.
                    ManipulationAxis = new Vector2(calcX ? 1 : 0, calcY ? 1 : 0);

                    ProcessManipulation(calcX, calcY);
                    SendManipulationEvent();
                }
            }
        }
    }

    protected override void ProcessSelectedState()
    {
        if (InputManagerCursorState == null)
        {
            return;
        }

        GameObject hitGameObject = CheckForHit();

        if (hitGameObject != null)
        {
            // The hit test runs once; the control returns to Enabled either way, without raising
            // the finished event.
            OnHitEvent(hitGameObject);
        }

        CurrentState = ButtonState.Enabled;
    }
    #endregion Overrides


    #region Methods
    /// <summary>
    /// Returns the object hit on release, or null to raise no hit event.
    /// </summary>
    protected abstract GameObject CheckForHit();

    /// <summary>
    /// Receives which axes passed the filters this frame; called only while the press continues on
    /// this view, or outside it when that is allowed.
    /// </summary>
    protected abstract void ProcessManipulation(bool calcX, bool calcY);

    protected void SendManipulationEvent()
    {
        if (OnManipulateEvent != null)
        {
            OnManipulateEvent();
        }
    }
    #endregion Methods
    public delegate void OnManipulateDelegate();

    public event OnManipulateDelegate OnManipulateEvent;

    public delegate void OnHitDelegate(GameObject hitGameObject);

    public event OnHitDelegate OnHitEvent;

    public delegate void OnFinishedDelegate();

    public event OnFinishedDelegate OnFinishedEvent;


    protected bool CanManipulationOutsideArea
    {
        get
        {
            return m_canManipulationOutsideArea;
        }
        set
        {
            m_canManipulationOutsideArea = value;
        }
    }
}
