/*
 * A camera that eases toward a point at a fixed distance from a target and turns to look slightly
 * above it, then stops and reports completion. ActivateDramaCamera places the camera and restarts
 * the move, and callers poll IsCompleted to learn when it has settled.
 */
using UnityEngine;

public class DramaCatCamera : MonoBehaviour
{
    // state
    private enum CameraBehavior
    {
        STATIC = 0,
        MOVING_TOWARDS_TARGET,
    }

    private static DramaCatCamera m_instance = null;
    public static DramaCatCamera GetInstance() { return m_instance; }

    public GameObject m_target;
    public float m_followDistOffset = 12.0f;
    public float m_additionalLookAtHeight = 2.0f;
    public float m_followSmoothTime = 1.5f;
    public float m_rotSmoothTime = 0.3f;
    
    private Vector3 m_desiredPos = Vector3.zero;
    private Vector3 m_desiredFwd = Vector3.zero;
    private Vector3 m_currentVelocity = Vector3.zero;
    private Vector3 m_currentRotVelocity = Vector3.zero;
    /// <summary>
    /// Starts in the moving state, so a target set in the inspector is approached even without
    /// ActivateDramaCamera.
    /// </summary>
    private CameraBehavior m_state = CameraBehavior.MOVING_TOWARDS_TARGET;

    private bool m_isCompleted;
    private bool m_frameHamster;

    public bool IsCompleted() { return m_isCompleted; }

    public void ActivateDramaCamera(GameObject target, Vector3 initialPos, Vector3 initialFwd, bool frameHamster = false)
    {
        m_target = target;
        transform.position = initialPos;
        transform.forward = initialFwd;
        m_isCompleted = false;
        m_frameHamster = frameHamster;
        ChangeState(CameraBehavior.MOVING_TOWARDS_TARGET);
    }
	// Use this for initialization
	void Awake () 
    {
        m_instance = this;
	}
	
	// Start this instance
	void Start () 
    {
	
	}

    void Update()
    {
        UpdateState();
    }

    void UpdateState()
    {
        // bail in case
        if (m_target == null)
        {
            return;
        }

        switch(m_state)
        {
            case CameraBehavior.STATIC:
                // do nothing
                break;
            case CameraBehavior.MOVING_TOWARDS_TARGET:
                Vector3 target = m_target.transform.position;
                // With m_frameHamster, the aim point is the midpoint between the target and the
                // current hamster.
                if (m_frameHamster)
                {
                    target += GameManager.GetInstance().GetCurrentHamster().transform.position;
                    target *= 0.5f;
                }
                Vector3 offsetVector = transform.position - target;
                offsetVector.Normalize();
                // The camera keeps its bearing from the aim point and only corrects the distance.
                // At (0,0,-20) with the aim at the origin, the goal is (0,0,-12).
                m_desiredPos = target + offsetVector * m_followDistOffset;

                // additional height on the lookat
                target.y += m_additionalLookAtHeight;

                m_desiredFwd = (target - transform.position);
                m_desiredFwd.Normalize();
                transform.position = Vector3.SmoothDamp(transform.position, m_desiredPos, ref m_currentVelocity, m_followSmoothTime);
                // The forward vector is smoothed component by component with its own velocity,
                // separate from the position's.
                transform.forward = Vector3.SmoothDamp(transform.forward, m_desiredFwd, ref m_currentRotVelocity, m_rotSmoothTime);

                // Settled means within 0.1 units and a dot above 0.99, about 8 degrees. STATIC
                // then sets m_isCompleted and holds the camera still until the next activation.
                if (Vector3.Distance(transform.position, m_desiredPos) < 0.1f && Vector3.Dot(transform.forward, m_desiredFwd) > 0.99f)
                {
                    ChangeState(CameraBehavior.STATIC);
                }
                break;
        }
    }

    void ChangeState(CameraBehavior newState)
    {
        m_state = newState;

        switch(m_state)
        {
            case CameraBehavior.STATIC:
                m_isCompleted = true;
                break;
            case CameraBehavior.MOVING_TOWARDS_TARGET:
                break;
        }
    }
}
