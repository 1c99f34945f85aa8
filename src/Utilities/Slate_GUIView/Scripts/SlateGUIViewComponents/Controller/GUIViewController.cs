/*
 * Runs one GUI view controller's intro and exit transitions, and keeps its button event list in
 * step with its toggle state. Transition copies the chosen transition list into a queue and hands
 * the first entry the rest of that queue. With an empty list, it either starts the next
 * controller's intro or reports this controller to the GUIViewCore singleton as active. Handler
 * methods on the event list that take a single GUIViewButton are gathered by reflection into a
 * lazily built cache, and the EventList setter resets that cache.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using CyteNex;

[ExecuteInEditMode]
public class GUIViewController : GUIView
{
    [SerializeField]
    private GUIViewButtonEventList m_eventList = null;
    private List<MethodInfo> m_masterEventList = null;
    
    [SerializeField]
    private List<GUIViewTransition> m_introTransitions = new List<GUIViewTransition>();
    [SerializeField]
    private List<GUIViewTransition> m_exitTransitions = new List<GUIViewTransition>();

    #region Public Interface

    public GUIViewButtonEventList EventList
    {
        get { return m_eventList; }
        // Dropping the cache makes the next MasterEventList read rebuild it from the new list's
        // methods.
        private set { m_eventList = value; m_masterEventList = null; }
    }

    public void Transition(GUIViewTransition.TranistionType transitionType, GUIViewController nextController)
    {
        List<GUIViewTransition> transitionList = transitionType == GUIViewTransition.TranistionType.Intro ? IntroTransitions : ExitTransitions;
        // Dequeuing from this copy leaves the serialized transition lists unchanged.
        Queue<GUIViewTransition> transitionQueue = new Queue<GUIViewTransition>(transitionList);
        if(transitionQueue.Count == 0)
        {
            // SwitchController starts a first intro with the controller passed as its own next, so
            // for an empty intro list this test fails and the else branch activates it; a
            // different next controller gets an intro with no next controller of its own.
            if(nextController != null && nextController != this)
            {
                if(transitionType != GUIViewTransition.TranistionType.Exit )
                {
                    Debug.LogError("Only exit tranistions should have a next controller.", this);
                }
                nextController.Transition(GUIViewTransition.TranistionType.Intro, null);
            }
            else if(transitionType == GUIViewTransition.TranistionType.Intro)
            {
                MonoSingleton<GUIViewCore>.Instance.ActivateController(this);
            }
            return;
        }

        // Only the first transition runs here; it receives the remaining queue, and an exit
        // transition also receives the controller to introduce afterwards.
        GUIViewTransition transition = transitionQueue.Dequeue();
        
        if(transitionType == GUIViewTransition.TranistionType.Intro)
        {
            transition.Activate(transitionQueue, this);
        }
        else
        {
            transition.DeActivate(transitionQueue, nextController);
        }
    }
    #endregion
    
    #region Mono

    protected override void OnEnable()
    {
        RecalculatesViewInformation = false; // There is no controller between this and the core so we don't ever want to do this, the controller should have to manually run Recalculate when needed.
        base.OnEnable();
    }

    protected override void ProcessToggle()
    {
        // Turning the controller on in play mode enables the input manager; turning it off leaves
        // the input manager enabled.
        base.ProcessToggle();
        if(EventList != null)
        {
            EventList.Toggle = Toggle;
        }
        if(Toggle && Application.isPlaying)
        {
            MonoSingleton<GUIViewInputManager>.Instance.enabled = true; 
        }
    }
    

    #endregion

    #region Local Properties

    private List<MethodInfo> MasterEventList
    {
        get
        {
            // The field is assigned before GetDerivedClassButtonEvents runs, because that method
            // reads this property; with the field still null, the two would call each other
            // without end.
            if(null == m_masterEventList)
            {
                m_masterEventList = new List<MethodInfo>();
                GetDerivedClassButtonEvents();
            }

            return m_masterEventList;
        }
    }

    #endregion

    #region General Functions

    private void GetDerivedClassButtonEvents()
    {
        MasterEventList.Clear();
        if(m_eventList != null)
        {
            System.Type type = m_eventList.GetType();
            MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            foreach(MethodInfo info in methods)
            {
                ParameterInfo[] paramList = info.GetParameters();
                // The parameter type must be exactly GUIViewButton, so a method taking a subclass
                // or base of it is not collected.
                if(paramList.Length == 1 &&  paramList[0].ParameterType == typeof(GUIViewButton))
                {
                    MasterEventList.Add(info);
                }
            }
        }
    }

    #endregion

    #region Transition List Properties

    private List<GUIViewTransition> IntroTransitions { get { return m_introTransitions; } }
    private List<GUIViewTransition> ExitTransitions { get { return m_exitTransitions; } }

    #endregion
}
