/*
 * Plays an AnimationClip on this GameObject by sampling it each frame while both this component
 * and the sibling GUIView are toggled on, then has the view recalculate. Setting Toggle restarts
 * the clip's countdown, and Start sets it when animate-on-start is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(GUIView))]
public class GUIViewAnimation : MonoBehaviour
{
    #region Variables

    [SerializeField]
    AnimationClip m_clip;

    [SerializeField]
    bool m_animateOnStart;

    GUIView m_siblingGUIView = null;

    bool m_toggle;

    float m_deltaTime;

    #endregion Variables

    #region Properties

    public bool Toggle
    {
        get
        {
            return m_toggle;
        }

        set
        {
            m_toggle = value;
            // m_deltaTime counts down from the clip length; any Toggle assignment restarts it.
            m_deltaTime = (Clip != null) ? Clip.length : 0;
        }
    }

    #endregion Properties

    #region Methods
    protected void Update()
    {
        if (Toggle && SiblingGUIView.Toggle && Clip != null)
        {
            m_deltaTime -= Time.deltaTime;
            // Elapsed time is length minus the remainder: a 2 s clip after 0.5 s samples at 0.5;
            // nothing stops it past the end.
            float length = Clip.length - m_deltaTime;

            this.gameObject.SampleAnimation(Clip, length);

            SiblingGUIView.RunRecalculate();
        }
    }
    #endregion Methods

    private bool AnimateOnStart
    {
        get
        {
            return m_animateOnStart;
        }
    }

    private GUIView SiblingGUIView
    {
        get
        {
            if (m_siblingGUIView == null)
            {
                m_siblingGUIView = gameObject.GetComponent<GUIView>();

                if (m_siblingGUIView == null)
                {
                    Debug.LogError("Failed to find sibling GUIView", this);
                }
            }

            return m_siblingGUIView;
        }
    }

    AnimationClip Clip
    {
        get
        {
            return m_clip;
        }
    }

    private void Start()
    {
        if (AnimateOnStart)
        {
            Toggle = true;
        }
    }
}
