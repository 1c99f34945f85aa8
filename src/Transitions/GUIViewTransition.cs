/*
 * Base for screen transitions that chain through a shared queue. Activate and DeActivate store the
 * queue and the next controller, disable the input manager and start a coroutine that runs the
 * subclass's Run, then polls the static TransitionActivated flag until Run clears it. Each
 * finished transition dequeues the next and starts it the same way; when the queue is empty the
 * next controller is activated, and after an exit chain its intro transition is started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public abstract class GUIViewTransition : MonoBehaviour
{
    protected enum EaseType
    {
        None,
        In,
        Out,
        InOut
    }

    public enum TranistionType
    {
        Intro,
        Exit
    }

    #region Variables

    [SerializeField]
    float m_duration = 1;

    GUIViewController m_nextController;

    Queue<GUIViewTransition> m_queuedTransitions = new Queue<GUIViewTransition>();

    protected abstract IEnumerator Run();

    /// <summary>
    /// Shared by every transition, so only one Run can be tracked at a time; a Run that never
    /// clears it leaves the chain waiting forever.
    /// </summary>
    static bool m_transitionActivated = false;

    public static bool TransitionActivated
    {
        get 
        {
            return m_transitionActivated; 
        }

        set
        {
            m_transitionActivated = value;
        }
    }
    #endregion Variables

    #region Properties

    public float Duration
    {
        get { return m_duration; }
        protected set { m_duration = value; }
    }
    #endregion Properties

    #region Methods

    public void DeActivate(Queue<GUIViewTransition> tranistions, GUIViewController nextController)
    {
        QueuedTransitions = tranistions;
        NextController = nextController;
        // Input stays disabled for the whole chain; nothing in this class turns it back on.
        MonoSingleton<GUIViewInputManager>.Instance.enabled = false;
        // The coroutine is started by name with this as its argument, so translation and this are
        // the same object.
        StartCoroutine("ExitControllerAndRunNext", this);
    }

    public void Activate(Queue<GUIViewTransition> tranistions, GUIViewController nextController)
    {
        QueuedTransitions = tranistions;
        NextController = nextController;
        MonoSingleton<GUIViewInputManager>.Instance.enabled = false;
        StartCoroutine("RunQueue", this);
    }

    protected float Ease(float dt, EaseType easeType)
    {
        // dt is progress in 0..1. At dt 0.5, In gives about 0.29, Out about 0.71 and InOut 0.5.
        if (easeType == EaseType.None)
            return dt;
        else if (easeType == EaseType.In)
            return Mathf.Lerp(0, 1, 1 - Mathf.Cos(dt * Mathf.PI * .5f));
        else if (easeType == EaseType.Out)
            return Mathf.Lerp(0, 1, Mathf.Sin(dt * Mathf.PI * .5f));
        else
            return Mathf.SmoothStep(0, 1, dt);
    }
    #endregion Methods

    GUIViewController NextController
    {
        get
        {
            return m_nextController;
        }
        set
        {
            m_nextController = value;
        }
    }

    public Queue<GUIViewTransition> QueuedTransitions
    {
        get
        {
            return m_queuedTransitions;
        }
        set
        {
            m_queuedTransitions = value;
        }
    }

    #region Generators
    IEnumerator RunQueue(GUIViewTransition translation)
    {
        TransitionActivated = true;
        //Run my implemented transition
        StartCoroutine("Run");

        // Polls once per frame until Run sets the flag false.
        while (TransitionActivated)
        {
            yield return null;
        }

        //Check to see if there is any more transitons queued and initiate the next one.
        if (translation.QueuedTransitions.Count > 0)
        {
            // The same queue is handed on, so each queued transition runs once, in order, each on
            // its own component.
            var nextTranition = translation.QueuedTransitions.Dequeue();
            nextTranition.Activate(translation.QueuedTransitions, translation.NextController);
            yield break;
        }
        //If there are no more transitions activate the next controller
        else
        {
            MonoSingleton<GUIViewCore>.Instance.ActivateController(translation.NextController); ;
            yield break;
        }
    }

    IEnumerator ExitControllerAndRunNext(GUIViewTransition translation)
    {
        TransitionActivated = true;

        StartCoroutine("Run");

        while (TransitionActivated)
        {

            yield return null;
        }
        if (translation.QueuedTransitions.Count > 0)
        {
            var nextTranition = translation.QueuedTransitions.Dequeue();
            nextTranition.DeActivate(translation.QueuedTransitions, translation.NextController);
            yield break;
        }
        else
        {
            MonoSingleton<GUIViewCore>.Instance.ActivateController(translation.NextController);
            // Exits are followed by the next controller's intro; a null controller is still passed
            // to ActivateController but gets no intro.
            if (translation.NextController != null)
            {
                translation.NextController.Transition(TranistionType.Intro, null);
            }

            yield break;
        }

    }
    #endregion Generators

}
