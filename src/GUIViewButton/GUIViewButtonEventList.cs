/*
 * Base for button event lists whose Toggle both enables the behaviour and, only in play mode, runs
 * the subclass's ProcessToggle.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class GUIViewButtonEventList : MonoBehaviour
{
    #region Variables

    bool m_toggle;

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

            //Enable or Disable the MonoBehaviour
            enabled = m_toggle;

            // In edit mode the component is still enabled or disabled, but ProcessToggle is
            // skipped.
            if (Application.isPlaying)
            {
                ProcessToggle();
            }
        }
    }
    #endregion Properties


    #region Methods

    protected abstract void ProcessToggle();

    #endregion Methods

    #region MonoBehaviourMethods

    protected void OnEnable()
    {
    }

    protected void OnDisable()
    {
    }


    #endregion MonoBehaviourMethods
}
