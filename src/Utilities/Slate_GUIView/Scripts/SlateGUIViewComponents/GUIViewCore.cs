/*
 * Acts as the single root of the GUI view tree: it maps a fixed point space (1024 by 768 unless
 * set in the inspector) onto the observer camera's pixel size and chooses which controller is
 * shown. ReCalculate derives one points-per-pixel factor from the vertical axis, caches the pixel
 * size, and then has each direct child GUIView recalculate. Every conversion and cached getter
 * first checks Dirty, which compares that cached size with the camera's current one, so values are
 * recalculated on demand; Update does the same each frame. Controllers are switched by name
 * through exit and intro transitions, and toggled on or off by ActivateController.
 */
using UnityEngine;
using System.Collections.Generic;
using CyteNex;

[ExecuteInEditMode]
public class GUIViewCore : MonoSingleton<GUIViewCore>, GUIViewBase
{
    public static readonly string InvalidControllerName = "None";

    /// <summary>
    /// Static, so the active controller is shared by every GUIViewCore instance.
    /// </summary>
    private static GUIViewController m_activeController = null;

    /// <summary>
    /// Size of the whole GUI in points; only its height sets the scale, so on a wider screen the
    /// usable point width grows past this width.
    /// </summary>
    [SerializeField]
    private Vector2 m_pointBase = new Vector2(1024.0f, 768.0f);
    
    [SerializeField]
    private GUIViewController m_startController = null;
    [SerializeField]
    private List<GUIViewController> m_controllers = new List<GUIViewController>();
    
    [SerializeField]
    private Camera m_observerCamera;
 
    /// <summary>
    /// Points per screen pixel as set by ReCalculate; it is zero until the first recalculation.
    /// </summary>
    private float m_xScale = 0.0f;
    private float m_pointWidth = 0.0f;

    private GUITexture m_coreGuiTexture = null;
    private bool m_showDebug = false;
    
    private GUIViewAnchor m_anchor = new GUIViewAnchor(GUIViewAnchorX.Center, GUIViewAnchorY.Middle);
    private GUIViewAnchor m_alignment = new GUIViewAnchor(GUIViewAnchorX.Center, GUIViewAnchorY.Middle);
    
    /// <summary>
    /// Stays zero until ReCalculate, so Dirty is true from the start and the first getter or
    /// conversion triggers a recalculation.
    /// </summary>
    private Vector2 m_screenPixelCount = Vector2.zero;
    private Rect m_screenSpaceRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

    private Vector2 m_zoomScale = Vector2.one;
    private Vector2 m_midAnchor = Vector2.zero;

    #region Local Debug Grid Properties

    private static readonly Color m_debugColor = new Color(1.0f, 0.0f, 1.0f, 0.25f);
    private static readonly Color m_defaultColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    private static Texture m_debugTexture = null;

    #endregion
    
    #region GUIViewBase Interface

    public Vector2 LocalPositionInPointSpace
    {
        get { return Vector2.zero; }
    }

    public Vector2 PositionInPointsSpace
    {
        get { return LocalPositionInPointSpace; }
    }

    public Vector2 PositionInPointsSpaceAbsolute
    {
        get { return LocalPositionInPointSpace; }
    }
    
    public Vector2 SizeInPointSpace
    {
        get { return m_pointBase; }
    }

    public float FinalLayer { get { return 0.0f; } }

    public Vector2 MidAnchorPoint
    {
        get
        {
            if(Dirty)
            {
                ReCalculate();
            }
            return m_midAnchor;
        }
    }

    public GUIViewAnchor Anchor { get { return m_anchor; } }
    public GUIViewAnchor Alignment { get { return m_alignment; } }
    public GUIViewBase Parent { get { return null; } }

    public bool ShowDebug
    {
        get { return m_showDebug; }
        set
        {
            // Outside the editor the setter does nothing. Turning debug off clears the texture and
            // restores grey, but leaves the GUITexture enabled.
            if(Application.isEditor)
            {
                m_showDebug = value;
                if(m_showDebug)
                {
                    ViewGuiTexture.enabled = true;
                    ViewGuiTexture.texture = DebugTexture;
                    ViewGuiTexture.color = DebugColor;
                }
                else
                {
                    ViewGuiTexture.texture = null;
                    ViewGuiTexture.color = DefaultColor;
                }
            }
        }
    }

    public Texture DebugTexture
    {
        get 
        {
            if(m_debugTexture == null)
            {
                m_debugTexture = Resources.Load("DefaultObjects/blankTexture") as Texture;
            }
            return m_debugTexture; 
        }
    }

    public Color DebugColor { get { return m_debugColor; } }
    public Color DefaultColor { get { return m_defaultColor; } }
    
    public Vector2 ScreenPixelCount
    {
        get 
        {
            if(Dirty)
            {
                ReCalculate();
            }
            return m_screenPixelCount;
        }
        private set { m_screenPixelCount = value; }
    }
    
    public Rect ScreenSpaceRect 
    { 
        get 
        {
            if(Dirty)
            {
                ReCalculate();
            }
            return m_screenSpaceRect;
        }
        private set
        {
            m_screenSpaceRect = value;
        }
    }

    #endregion

    #region Public Interface

    public void TurnOfAllDebug()
    {
        // Without includeInactive, GetComponentsInChildren skips GUIViews on inactive objects; it
        // includes any GUIView on this object itself.
        GUIView[] children = gameObject.GetComponentsInChildren<GUIView>();
        foreach(GUIView child in children)
        {
            child.ShowDebug = false;
        }
    }

    public GUIViewController ActiveController 
    { 
        get
        {
            return m_activeController;
        }
        private set
        {
            m_activeController = value;
            // Setting null only clears the reference; it toggles nothing off.
            if(m_activeController != null)
            {
                m_activeController.gameObject.GetComponent<GUIViewController>().Toggle = true;
            }
        }
    }

    public void ReCalculate()
    {
        transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
        transform.localScale = Vector3.forward;

        // Caching the pixel size first clears Dirty, so the getters and GetSizeInScreenSpace
        // called below return values instead of re-entering ReCalculate.
        ScreenPixelCount = ActualScreenPixelCount;

        ScreenSpaceRect = new Rect(0.0f, 0.0f, ScreenPixelCount.x, ScreenPixelCount.y);
        ViewGuiTexture.pixelInset = ScreenSpaceRect;

        // Example: a 1024 by 768 base on a 1920 by 1080 camera gives XScale 768/1080 ≈ 0.711
        // points per pixel, PointWidth ≈ 1365.3, pointHeight 768 and ZoomScale ≈ (1.333, 1).
        XScale = SizeInPointSpace.y / ScreenPixelCount.y;
        PointWidth = ScreenPixelCount.x * XScale;

        float pointHeight = ScreenPixelCount.y * XScale;

        ZoomScale = new Vector2(PointWidth / SizeInPointSpace.x, pointHeight / SizeInPointSpace.y);

        Vector2 screenSize = GetSizeInScreenSpace(SizeInPointSpace, false);
        // The y term reduces to half the base height, since screenSize.y is that height divided by
        // XScale; with the example above the mid anchor is about (682.7, 384).
        m_midAnchor = new Vector2(PointWidth * 0.5f, screenSize.y * XScale * 0.5f);

        UpdateChildren();
    }

    public Vector2 GetScreenSpacePositionInPointSpace(Vector2 pointInScreenSpace)
    {
        if(Dirty)
        {
            // You tried to convert screen points into point space without calculating first. Call ReCalculate() first!
            ReCalculate();
        }
    
        // Dividing by the reciprocal multiplies by XScale, turning pixels into points: 540 pixels
        // at XScale 0.711 is about 384 points.
        Vector2 screenSpaceInPointSpace = pointInScreenSpace / (1.0f / XScale);
        return screenSpaceInPointSpace;
    }

    public Vector2 GetPositionInScreenSpace(Vector2 pointInPointSpace)
    {
        if(Dirty)
        {
            // You tried to convert points into screen space without calculating first. Call ReCalculate() first!
            ReCalculate();
        }
        
        // Multiplying by the reciprocal divides by XScale; both axes use the vertical factor.
        Vector2 screenSpaceInPointSpace = pointInPointSpace * (1.0f / XScale);
        return screenSpaceInPointSpace;
    }

    public Vector2 GetSizeInScreenSpace(Vector2 sizeInPointSpace, bool scaleWithScreen)
    {
        if(Dirty)
        {
            // You tried to convert sizes into screen space without calculating first. Call ReCalculate() first!
            ReCalculate();
        }
        
        Vector2 pointInScreenSpace = new Vector2(sizeInPointSpace.x / XScale,sizeInPointSpace.y / XScale);
        return pointInScreenSpace;
    }

    public Vector2 GetScreenSpaceSizeInPointSpace(Vector2 sizeInScreenSpace)
    {
        if(Dirty)
        {
            // You tried to convert screen space sizes into point space without calculating first. Call ReCalculate() first!
            ReCalculate();
        }
        
        Vector2 pointInPointSpace = new Vector2(sizeInScreenSpace.x * XScale, sizeInScreenSpace.y * XScale);
        return pointInPointSpace;
    }

    public float GetFontSizeInScreenSpace(float sizeInPointSpace)
    {
        if(Dirty)
        {
            // You tried to convert font size in screen space into point space without calculating first. Call ReCalculate() first!
            ReCalculate();
        }
        
        // Font sizes scale like heights: a 24-point font at XScale 0.711 is about 33.75 pixels.
        return sizeInPointSpace / XScale;
    }

    public void ActivateController(GUIViewController newActiveController)
    {
        foreach(GUIViewController controller in Controllers)
        {
            if(controller != null)
            {
                // Controllers are matched by GameObject, so the new controller is left alone here,
                // and a null argument turns every listed controller off.
                if(newActiveController == null || controller.gameObject != newActiveController.gameObject)
                {
                    controller.gameObject.GetComponent<GUIViewController>().Toggle = false;
                }
            }
        }
        ActiveController = newActiveController != null ? newActiveController.gameObject.GetComponent<GUIViewController>() : null;
    }

    public void SwitchController(string name)
    {
        // An empty name or the "None" value only clears the active reference; because the setter
        // toggles nothing off for null, the current controller keeps its toggle state.
        if(name == null || name == string.Empty || name == InvalidControllerName)
        {
            ActiveController = null;
            return;
        }
        // The first non-null controller whose GameObject has exactly this name is chosen.
        GUIViewController newController = Controllers.Find(delegate(GUIViewController controllerIt) { return controllerIt != null && controllerIt.gameObject.name == name; });
        if(newController != null)
        {
            if(ActiveController != null)
            {
                ActiveController.Transition(GUIViewTransition.TranistionType.Exit, newController);
            }
            else
            {
                // Passing the controller as its own next makes Transition activate it through
                // ActivateController when its intro list is empty, rather than treat it as a
                // handoff.
                newController.Transition(GUIViewTransition.TranistionType.Intro, newController);
            }
        }
        else
        {
            Debug.LogError("Could not find the controller passed in.");
        }
    }
    #endregion
    
    #region Camera Properties

    public List<GUIViewController> Controllers
    {
        get { return m_controllers; }
    }

    public Camera ObserverCamera
    {
        get
        {
            return m_observerCamera;
        }
        set
        {
            if(m_observerCamera != value)
            {
                m_observerCamera = value;
                // A camera change re-applies font scaling on each GUIViewText found in the scene,
                // not only those under this object.
                GUIViewText[] textChildren = FindObjectsOfType(typeof(GUIViewText)) as GUIViewText[];
                foreach(GUIViewText text in textChildren)
                {
                    text.ReApplyFontScaling();
                }
            }
        }
    }

    public static string ScrollViewCameraLayerPrefix
    {
        get { return "CyteNex GUIViewScrollView Layer"; }
    }

    public Vector2 ZoomScale
    {
        get { return m_zoomScale; }
        private set { m_zoomScale = value;}
    }

    #endregion

    protected override void Init()
    {
        CyteNex.Diagnostics.RegisterContextForLogging(MonoSingleton<GUIViewCore>.Instance, LogType.Log);
        // A texture left on the GUITexture is cleared unless debug display is on.
        if(ViewGuiTexture != null && ViewGuiTexture.texture != null && !ShowDebug)
        {
            ViewGuiTexture.texture = null;
        }
        ReCalculate();
        // In play mode the static reference is cleared before activation, so a value left from
        // another instance is not kept; both branches then toggle the start controller on and the
        // others off.
        if(Application.isPlaying)
        {
            ActiveController = null;
            ActivateController(StartController);
        }
        else
        {
            ActivateController(StartController);
        }
    }

    private Vector2 ActualScreenPixelCount
    {
        get
        {
            if(ObserverCamera != null)
            {
                return new Vector2(ObserverCamera.pixelWidth, ObserverCamera.pixelHeight);
            }
            // With no camera the pixel size is taken as one by one, which makes XScale equal to
            // the base height.
            return Vector2.one;
        }
    }

    public GUIViewController StartController
    {
        get 
        {
            if(m_startController != null)
            {
                // Resolves the GUIViewController component on the start controller's GameObject.
                return m_startController.gameObject.GetComponent<GUIViewController>();
            }
            return m_startController;
        }
        set { m_startController = value; }
    }
    
    private float XScale
    {
        get { return m_xScale; }
        set { m_xScale = value; }
    }

    private float PointWidth
    {
        get { return m_pointWidth; }
        set { m_pointWidth = value; }
    }
    
    private GUITexture ViewGuiTexture 
    { 
        get 
        {
            if(m_coreGuiTexture == null)
            {
                // An existing GUITexture is reused; otherwise one is added on first access.
                m_coreGuiTexture = gameObject.GetComponent<GUITexture>();
                if(m_coreGuiTexture == null)
                {
                    m_coreGuiTexture = gameObject.AddComponent<GUITexture>();
                }
            }
            
            return m_coreGuiTexture;
        } 
    }

    private bool Dirty
    {
        // True whenever the camera's pixel size differs from the size cached by the last
        // ReCalculate, for example after a window resize.
        get { return ActualScreenPixelCount != m_screenPixelCount; }
    }

    private void OnDisable()
    {
    }


    private void Update()
    {
        // Without a camera, Update never recalculates, though the getters still do on demand.
        if(enabled && Dirty && ObserverCamera != null)
        {
            ReCalculate();
        }
    }

    private void UpdateChildren()
    {
        GUIView[] children = gameObject.GetComponentsInChildren<GUIView>();
        foreach(GUIView child in children)
        {
            // Only direct children are recalculated here.
            if(child.transform.parent == transform)
            {
                child.ReCalculate();
            }
        }
    }
}
