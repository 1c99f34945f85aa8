/*
 * Keeps this object's position and rotation matched to a chosen game camera every frame, once
 * SetToView has been called. Start picks that camera once: from GameManager if it exists,
 * otherwise from the first of the VAimCamera, TMAimCamera and EPFollowCamera singletons that
 * exists. Until SetToView moves the state from Idle to InPosition, Update does nothing.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour {

    // singleton
    static GUICamera m_instance = null;
    
    // camera state
    enum CameraState {
        Idle,
        InPosition,
    }
    CameraState m_state;

    // referenced current camera
    Camera m_currentCamera;

    // Use this for initialization
    void Awake () {

        // singleton
        m_instance = this;
        
        // set state
        m_state = CameraState.Idle;

    }

    // Use this for initialization
    void Start () {
        // The camera reference is taken once here, so a camera that GameManager switches to later
        // is not followed.
        if (GameManager.GetInstance() != null) {
            m_currentCamera = GameManager.GetInstance().GetCurrentCamera();
        } else if (VAimCamera.GetInstance() != null) {
            m_currentCamera = VAimCamera.GetInstance().camera;
        } else if (TMAimCamera.GetInstance() != null) {
            m_currentCamera = TMAimCamera.GetInstance().camera;
        } else if (EPFollowCamera.GetInstance() != null) {
            m_currentCamera = EPFollowCamera.GetInstance().camera;
        }
    }
	
	// Update is called once per frame
	void Update () {

        // state machine update
        switch (m_state) {
            case CameraState.Idle:

                break;
            case CameraState.InPosition:
                
                // maintain current pose
                transform.position = m_currentCamera.transform.position;
                transform.rotation = m_currentCamera.transform.rotation;

                break;
        }

    }

    /// <summary>
    /// Neither state has entry work, so only the assignment of m_state takes effect.
    /// </summary>
    void ChangeState(CameraState state) {

        switch (state) {
            case CameraState.Idle:
                break;
            case CameraState.InPosition:

                break;

        }

        m_state = state;

    }
    
    // accessor
    public static GUICamera GetInstance() { return m_instance; }
    /// <summary>
    /// Starts the per-frame pose copying. Nothing in this class sets the state back to Idle.
    /// </summary>
    public void SetToView() {
        ChangeState(CameraState.InPosition);
    }

}
