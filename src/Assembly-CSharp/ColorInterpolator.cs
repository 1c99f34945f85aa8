/*
 * Drives a shader color property on every listed renderer through a timed state machine. Activate
 * sets the start color, optionally waits, then fades to the end color and pauses there. After that
 * pause the cycle either reverses toward the start color (ping-pong), restarts from Activate
 * (loop) or goes idle. One countdown, m_animTimer, is shared by every state and reloaded at each
 * transition, so each state only subtracts Time.deltaTime and checks for zero. OnStart is raised
 * on every Activate, including restarts; OnEnd is raised only when a reverse leg finishes.
 */
using UnityEngine;

public class ColorInterpolator : MonoBehaviour {

    public Color startColor = Color.white;
    public Color endColor = Color.clear;

    /// <summary>
    /// A nonzero value makes Activate enter the waiting state first; zero goes straight to
    /// animating toward the end color.
    /// </summary>
    public float initialWaitTime = 0;

    public float startPauseTime = 0;
    public float endPauseTime = 0;

    public bool isLooping = false;
    public bool pingPongs = false;

    /// <summary>
    /// Used as divisors for the interpolation fraction; with 0 and a positive frame time the
    /// fraction is clamped to 0 on the first frame, so the color jumps straight to its target.
    /// </summary>
    public float interpolationTimeToEnd = 1;
    public float interpolationTimeToStart = 1;

    public Renderer[] meshRenderers;

    public bool startsActive = false;

    enum ColorAnimationState {
        Idle,
        PausedAtStart,
        PausedAtEnd,
        WaitingToAnimateTowardsEnd,
        AnimatingTowardsEnd,
        AnimatingTowardsStart
    }

    public string shaderParam = "_Color";
    private ColorAnimationState m_state = ColorAnimationState.Idle;

    /// <summary>
    /// Counts down in seconds for whichever state is current; each transition below reloads it with
    /// that state's duration.
    /// </summary>
    private float m_animTimer = 0;

    void Start () {

        if(meshRenderers == null) {
            Debug.LogError("ColorInterpolator script requires a renderer component");
        }

        if(startsActive) {
            Activate();
        }
    }

    public delegate void Event_OnStart();
    public event Event_OnStart OnStart;

    public delegate void Event_OnEnd();
    public event Event_OnStart OnEnd;

    /// <summary>
    /// Called by Start when startsActive is set, and again by Update whenever a loop or ping-pong
    /// cycle restarts.
    /// </summary>
    public void Activate () {

        foreach(Renderer mr in meshRenderers){
            mr.material.SetColor(shaderParam, startColor);
        }

        if(initialWaitTime != 0f) {
            m_animTimer = initialWaitTime;
            m_state = ColorAnimationState.WaitingToAnimateTowardsEnd;
        } else {
            m_animTimer = interpolationTimeToEnd;
            m_state = ColorAnimationState.AnimatingTowardsEnd;
        }

        if(OnStart != null) {
            OnStart();
        }
    }

    void Update () {

        switch(m_state)
        {
            case ColorAnimationState.Idle:
            break;

            case ColorAnimationState.WaitingToAnimateTowardsEnd:
                m_animTimer -= Time.deltaTime;
                if(m_animTimer <= 0) {
                    m_animTimer = interpolationTimeToEnd;
                    m_state = ColorAnimationState.AnimatingTowardsEnd;
                }
            break;

            case ColorAnimationState.AnimatingTowardsEnd:
                m_animTimer -= Time.deltaTime;
                float t_end = 0;

                // The fraction runs from 1 down to 0 as the timer drains, and Lerp(endColor,
                // startColor, t) therefore moves from start to end; e.g. duration 2 s and 0.5 s
                // elapsed gives t = 0.75, a quarter of the way to endColor.
                t_end = Mathf.Max (0, m_animTimer / interpolationTimeToEnd);

                Color currentColor_end = Color.Lerp(endColor, startColor, t_end);
                foreach(Renderer mr in meshRenderers){
                    mr.material.SetColor(shaderParam, currentColor_end);
                }

                // An exact zero test is reliable because Mathf.Max clamps any overshoot below zero
                // to 0.
                if(t_end == 0) {
                    m_state = ColorAnimationState.PausedAtEnd;
                    m_animTimer = endPauseTime;
                }

            break;

            case ColorAnimationState.PausedAtStart:
                m_animTimer -= Time.deltaTime;
                if(m_animTimer <= 0) {
                    // This state is reached only after a reverse leg, which requires pingPongs, so
                    // ping-pong mode restarts here indefinitely.
                    if(pingPongs || isLooping) {
                        Activate();
                    } else {
                        m_state = ColorAnimationState.Idle;
                    }
                }
            break;

            case ColorAnimationState.PausedAtEnd:
                m_animTimer -= Time.deltaTime;
                if(m_animTimer <= 0) {
                    // Ping-pong takes precedence over looping when both flags are set.
                    if(pingPongs) {
                        m_state = ColorAnimationState.AnimatingTowardsStart;
                        m_animTimer = interpolationTimeToStart;
                    } else if(isLooping) {
                        Activate();
                    } else {
                        m_state = ColorAnimationState.Idle;
                    }
                }
            break;

            case ColorAnimationState.AnimatingTowardsStart:
                m_animTimer -= Time.deltaTime;
                float t_start = 0;

                t_start = Mathf.Max (0, m_animTimer / interpolationTimeToStart);

                // Same fraction as the forward leg, but the Lerp arguments are swapped, so the
                // color moves from endColor back to startColor.
                Color currentColor_start = Color.Lerp(startColor, endColor, t_start);
                foreach(Renderer mr in meshRenderers){
                    mr.material.SetColor(shaderParam, currentColor_start);
                }

                if(t_start == 0) {
                    m_state = ColorAnimationState.PausedAtStart;
                    m_animTimer = startPauseTime;
                    if(OnEnd != null) {
                        OnEnd();
                    }
                }
            break;
        }


    }
}
