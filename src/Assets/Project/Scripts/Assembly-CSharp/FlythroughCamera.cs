/*
 * Moves the camera along a one-shot flythrough animation and then hands control to the game
 * camera. Each frame UpdateState runs a small state machine that watches for the clip ending or a
 * skip input, and ChangeState runs each new state's entry action through GameManager. Rotating
 * behind the cannon records the current pose and the target camera's pose, then blends between
 * them over one second. SetAnimationClip must run before PlayAnimClip or GoToEnd, because both
 * look up the animation by the stored clip's name.
 */
using UnityEngine;

public class FlythroughCamera : MonoBehaviour
{
    AnimationClip m_flythroughAnim;

    Vector3 m_oldPos;
    Vector3 m_newPos;

    Quaternion m_oldRot;
    Quaternion m_newRot;

    private float m_blendTime;

    /// <summary>
    /// Stays false until PlayAnimClip runs, so a clip that has not started yet is not taken for one
    /// that has finished.
    /// </summary>
    bool m_hasPlayed = false;

    enum FlythroughCameraState
    {
        FLYING,
        SKIPPED,
        WATCHING_SPAWN,
        ROTATING_TO_BEHIND,
    }
    FlythroughCameraState m_state = FlythroughCameraState.FLYING;


    private static FlythroughCamera m_instance = null;
    public static FlythroughCamera GetInstance()
    {
        return m_instance;
    }

    public void SetAnimationClip(AnimationClip clip)
    {
        m_flythroughAnim = clip;
        animation.AddClip(m_flythroughAnim, m_flythroughAnim.name);
        // Playing once makes the clip stop at its end, so animation.isPlaying turns false and
        // FLYING can move on.
        animation[m_flythroughAnim.name].wrapMode = WrapMode.Once;
    }

    public void PlayAnimClip()
    {
        animation.Play(m_flythroughAnim.name);
        m_hasPlayed = true;
    }

    public void GoToEnd()
    {
        // Setting time to the clip length jumps the camera to the flythrough's final frame.
        animation[m_flythroughAnim.name].time = animation[m_flythroughAnim.name].length;
    }

    public void RotateToBehindCannon()
    {
        ChangeState(FlythroughCameraState.ROTATING_TO_BEHIND);
    }
    public void ActivateStartPipe()
    {
        PipeSystem.GetInstance().SetStart();
    }

    void Awake()
	{
        // The static instance is whichever FlythroughCamera ran Awake last.
        m_instance = this;
	}

    // Use this for initialization
    void Start () 
	{
    }

    // Update is called once per frame
    void Update () 
	{
        UpdateState();
	}

    void UpdateState()
    {
        switch (m_state)
        {
            case FlythroughCameraState.FLYING:

                // The game starts once the clip has been played and has stopped.
                if (m_hasPlayed && !animation.isPlaying)
                {
                    ChangeState(FlythroughCameraState.WATCHING_SPAWN);
                }

                // if we are in the main menu, allow skipping only after seeing the initial tutorial
                bool canSkip = false;

                // Outside the title screen on touch devices, exactly one touch counts as a skip.
                // Otherwise the left mouse button skips, but on the title screen only after the
                // initial tutorial has been shown.
                if (GameManager.GetInstance().UseTouch() && !GameManager.GetInstance().IsTitleScreen())
                {
                    if (Input.touchCount == 1)
                    {
                        canSkip = true;
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    if ( GameManager.GetInstance().IsTitleScreen() )
                    {
                        if ( StatManager.GetInstance().HasShownInitialTutorial() )
                        {
                            canSkip = true;
                        }
                    }
                    else 
                    {
                        canSkip = true;
                    }
                }

                // skip only not in intro
                if (MonoSingleton<GUIViewCore>.Instance.ActiveController.name != "IntroController" && canSkip )
                {
                    ChangeState(FlythroughCameraState.SKIPPED);
                }
                break;
            // Only RotateToBehindCannon moves the camera on from these states.
            case FlythroughCameraState.SKIPPED:
            case FlythroughCameraState.WATCHING_SPAWN:
                // wait for cannon to transition to ready
                break;
            case FlythroughCameraState.ROTATING_TO_BEHIND:

                m_blendTime += Time.deltaTime;
                const float BlendDuration = 1.0f;
                // With a one-second duration, t equals elapsed seconds, so at 0.5 s the camera
                // sits halfway between the two poses. Lerp and Slerp clamp t at 1, so the pose
                // holds at the target once t passes 1.
                float t = m_blendTime / BlendDuration;

                transform.position = Vector3.Lerp(m_oldPos, m_newPos, t);
                transform.rotation = Quaternion.Slerp(m_oldRot, m_newRot, t);

                if (t > 1.0f)
                {
                    GameManager.GetInstance().SwitchFromFlythroughToCannon();
                }

                break;
        }
    }

    void ChangeState(FlythroughCameraState newState)
    {
        m_state = newState;

        switch (m_state)
        {
            case FlythroughCameraState.FLYING:
                break;
            case FlythroughCameraState.SKIPPED:
                // Transition to end of flythrough
                GameManager.GetInstance().TransitionToEndOfFlythrough();
                break;
            case FlythroughCameraState.WATCHING_SPAWN:
                GameManager.GetInstance().StartGame();
                break;
            case (FlythroughCameraState.ROTATING_TO_BEHIND):

                // The blend starts from wherever the flythrough left the camera.
                m_oldPos = transform.position;
                m_oldRot = transform.rotation;
                if (GameManager.GetInstance().IsEndlessPepper())
                {
                    // The follow camera is updated before its pose is read, so the blend aims at
                    // its current pose.
                    EPFollowCamera.GetInstance().UpdateInstant();
                    m_newPos = EPFollowCamera.GetInstance().transform.position;
                    m_newRot = EPFollowCamera.GetInstance().transform.rotation;
                }
                else
                {
                    m_newPos = AimCamera.GetInstance().transform.position;
                    m_newRot = AimCamera.GetInstance().transform.rotation;
                }

                // Resetting the timer makes the blend start at t = 0, the recorded start pose.
                m_blendTime = 0;

                break;
        }
    }
}
