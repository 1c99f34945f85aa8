/*
 * Tracks one cursor's press phase, position, movement and velocity, plus the GUIViewInput under it
 * now and the one it started on. Callers feed each new phase and position through
 * ApplyNewStateAndPosition, then the input under the cursor through ApplyNewActiveInput;
 * InitialInput is only captured when that second call comes while the phase is Press. Returning to
 * None after any other phase resets the press data and both inputs.
 */
using UnityEngine;

public class CursorState
{
    public enum PressState
    {
        None,
        Press,
        Down,
        Released,
        Total
    }

    #region Variables
    private PressState m_pressedState;

    private Vector2 m_position = Vector2.zero;

    private Vector2 m_initialCursorPosition = Vector2.zero;

    private Vector2 m_delta = Vector2.zero;

    private Vector2 m_totalDelta = Vector2.zero;

    private Vector2 m_velocityCurrent = Vector2.zero;

    private Vector2 m_velocityTotal = Vector2.zero;

    private float m_timePressStarted;

    private GUIViewInput m_activeInput;

    private GUIViewInput m_initialInput;

    #endregion Variables
    public CursorState()
    {
        Position = Vector2.zero;
        Reset();
    }

    #region Properties

    public PressState PressedState
    {
        get
        {
            return m_pressedState;
        }
        private set
        {
            m_pressedState = value;
        }
    }

    public Vector2 Position
    {
        get
        {
            return m_position;
        }
        private set
        {
            m_position = value;
        }
    }

    public Vector2 Delta
    {
        get
        {
            return m_delta;
        }
        private set
        {
            m_delta = value;
        }
    }

    public Vector2 TotalDelta
    {
        get
        {
            return m_totalDelta;
        }
        private set
        {
            m_totalDelta = value;
        }
    }


    public Vector2 VelocityTotal
    {
        get
        {
            return m_velocityTotal;
        }
        private set
        {
            m_velocityTotal = value;
        }
    }

    public Vector2 VelocityCurrent
    {
        get
        {
            return m_velocityCurrent;
        }
        private set
        {
            m_velocityCurrent = value;
        }
    }

    public GUIViewInput ActiveInput
    {
        get
        {
            return m_activeInput;
        }
        private set
        {
            m_activeInput = value;
        }
    }

    public GUIViewInput InitialInput
    {
        get
        {
            return m_initialInput;
        }
        private set
        {
            m_initialInput = value;
        }
    }

    #endregion Properties

    #region Methods

    public void ApplyNewStateAndPosition(PressState newState, Vector2 newPos)
    {
        PressState prevState = PressedState;
        PressedState = newState;

        switch (newState)
        {
            case PressState.Press:
                {
                    // A new press records its start point and time and zeroes movement and
                    // velocity.
                    PositionInitial = newPos;
                    Position = newPos;
                    TimePressStarted = Time.fixedTime;

                    Vector2 v2Zero = Vector2.zero;
                    TotalDelta = v2Zero;
                    Delta = v2Zero;

                    v2Zero = Vector2.zero;
                    VelocityTotal = v2Zero;
                    VelocityCurrent =v2Zero;
                    break;
                }
            case PressState.Released:
            case PressState.Down:
                {
                    // Released also updates movement, so the final step counts. Example: press at
                    // (100, 100), then (110, 105) gives Delta and TotalDelta (10, 5); then (115,
                    // 105) gives Delta (5, 0) and TotalDelta (15, 5).
                    Delta = newPos - Position;
                    TotalDelta = newPos - PositionInitial;
                    Position = newPos;

                    float dt = Time.fixedDeltaTime;
                    // Per-step velocity divides by the fixed timestep, e.g. Delta (5, 0) over 0.02
                    // s gives (250, 0); a zero step yields zero velocity.
                    float siCurrent = dt != 0 ? 1 / Time.fixedDeltaTime : 0;
                    VelocityCurrent = Delta * siCurrent;

                    float dtTotal = Time.fixedTime - TimePressStarted;
                    // Average velocity uses fixed time since the press, so it stays zero until a
                    // fixed step has passed.
                    float siTotal = dtTotal != 0 ? 1 / dtTotal : 0;
                    VelocityTotal = TotalDelta * siTotal;
                    break;
                }
            case PressState.None:
                {
                    // Repeated None calls leave the state alone; only the first one after a press
                    // resets it.
                    if (prevState != PressState.None)
                    {
                        Reset();
                    }

                    break;
                }
        }
    }

    public void ApplyNewActiveInput(GUIViewInput newViewInput)
    {
        ActiveInput = newViewInput;

        // Only the press frame fixes InitialInput, so it stays the input the press began on for
        // the whole gesture.
        if (PressedState == PressState.Press)
        {
            InitialInput = ActiveInput;
        }
    }

    public Vector2 PositionInitial
    {
        get
        {
            return m_initialCursorPosition;
        }
        set
        {
            m_initialCursorPosition = value;
        }
    }

    float TimePressStarted
    {
        get
        {
            return m_timePressStarted;
        }

        set
        {
            m_timePressStarted = value;
        }
    }
    #endregion Methods


    #region Utility methods

    /// <summary>
    /// Position and VelocityCurrent are not cleared here and keep their last values.
    /// </summary>
    void Reset()
    {
        PressedState = PressState.None;

        Vector2 v2Zero = Vector2.zero;
        PositionInitial = v2Zero;

        v2Zero = Vector2.zero;
        Delta = v2Zero;

        v2Zero = Vector2.zero;
        TotalDelta = v2Zero;

        VelocityTotal = v2Zero;
        TimePressStarted = 0;

        // With InitialInput cleared, a control in its down state sees a press that is not its own
        // and finishes.
        InitialInput = ActiveInput = null;
    }

    #endregion Utility methods
}
