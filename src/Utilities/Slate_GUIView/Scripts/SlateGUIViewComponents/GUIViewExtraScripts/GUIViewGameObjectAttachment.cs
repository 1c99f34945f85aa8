/*
 * Keeps a GUI view positioned over a scene GameObject. While no object is attached, every Update
 * searches the scene for one by a fixed name. Once one is attached, each Update projects its world
 * position through the GUIViewCore observer camera into point space. Toggle follows whether an
 * object is attached, and the parent is pinned to the GUIViewCore singleton.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIViewGameObjectAttachment : GUIView 
{
    private GameObject m_attachedGameObject = null;
    
    #region Mono

    protected override void Update()
    {
        UpdateConnectionToAttachedGameObject();

        if(AttachedGameObject != null && MonoSingleton<GUIViewCore>.Instance.ObserverCamera != null)
        {
            Vector2 screenSpacePosition = (Vector2)MonoSingleton<GUIViewCore>.Instance.ObserverCamera.WorldToScreenPoint(AttachedGameObject.transform.position); 
            Vector2 pointSpace = MonoSingleton<GUIViewCore>.Instance.GetScreenSpacePositionInPointSpace(screenSpacePosition);

            // The position is written, and ReCalculate called, only on frames where the projected
            // point changed.
            if(LocalPositionInPointSpace != pointSpace)
            {
                LocalPositionInPointSpace = pointSpace;
                ReCalculate();
            }
        }
        base.Update();
    }

    protected override void ProcessToggle()
    {
        base.ProcessToggle();
        if(Toggle)
        {
            SetBaseSettings();
        }
    }
    
    #endregion

    #region GUIViewBase Interface

    /// <summary>
    /// Always reports the GUIViewCore singleton as the parent and ignores assignments.
    /// </summary>
    public override GUIViewBase Parent
    {
        get 
        { 
            if(MonoSingleton<GUIViewCore>.Instance != null)
            {
                return MonoSingleton<GUIViewCore>.Instance;
            }
            return null;
        }
        set { }
    }

    #endregion

    #region Properties

    public GameObject AttachedGameObject
    {
        get { return m_attachedGameObject; }
        set
        {
            // Only an actual change touches Toggle, so assigning the same object again does not
            // set Toggle again.
            if(m_attachedGameObject != value)
            {
                m_attachedGameObject = value;
                Toggle = m_attachedGameObject != null ? true : false;
            }
        }
    }
    
    #endregion
    
    #region Functions

    private void UpdateConnectionToAttachedGameObject()
    {
        // The name search runs only while the view is off. A destroyed attachment compares equal
        // to null in Unity, so the second check turns the view off and the next Update searches
        // again.
        if(!Toggle)
        {
            GameObject robot = GameObject.Find("Robot(User Player #0)");
            if(robot != null)
            {
                AttachedGameObject = robot;
            }
        }
        if(Toggle && AttachedGameObject == null)
        {
            Toggle = false;
        }
    }

    private void SetBaseSettings()
    {
        // Runs each time the view is toggled on, resetting both anchor and alignment to the
        // bottom-left.
        Anchor = new GUIViewAnchor(GUIViewAnchorX.Left, GUIViewAnchorY.Bottom);
        Alignment = new GUIViewAnchor(GUIViewAnchorX.Left, GUIViewAnchorY.Bottom);
    }
    
    #endregion
}
