/*
 * Uses an observer camera to render into a RenderTexture that becomes this view's texture. The
 * texture is built lazily when ViewTexture is first read. It is sized from the view's point-space
 * size, handed to the GUI texture and set as the camera's target. Toggling off or quitting
 * destroys it and detaches it from both.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIViewRenderTexture : GUIViewTexture {

    #region Unity Assigned

    [SerializeField]
    private RenderTextureFormat m_renderTextureFormat = RenderTextureFormat.ARGB32;

    [SerializeField]
    private int m_depth = 16;
    int Depth {
        get {
            return m_depth;
        }
    }

    RenderTextureFormat RenderTextureFormat
    {
        get
        {
            return m_renderTextureFormat;
        }
    }

    [SerializeField]
    private Camera m_observer;

    public Camera Observer
    {
        get
        {
            return m_observer;
        }
        set
        {
            m_observer = value;
        }
    }

    #endregion


    RenderTexture m_renderTexture;
public RenderTexture CurrentRenderTexture { get { return m_renderTexture; } 
    set
    {
        m_renderTexture = value;
    }
}

    public override Texture ViewTexture
    {
        get
        {
            // A build that returns early leaves the field null, so each later read tries again.
            if (m_renderTexture == null)
                BuildRenderTexture();

            return m_renderTexture as Texture;
        }
    }


    /// <summary>
    /// Rounds up to a power of two by smearing the top bit downward: 100 becomes 99, then 127 after
    /// the ORs, then 128. An exact power such as 64 returns itself.
    /// </summary>
    int nlpo2(int x)
    {
        x--;
        x |= x >> 1;
        x |= x >> 2;
        x |= x >> 4;
        x |= x >> 8;
        x |= x >> 16;
        return x + 1;
    }

    void BuildRenderTexture()
    {
        DestroyRenderTexture();

        var rect = ViewGuiTexture.GetScreenRect();

        // With a zero width or height no texture is made; ReCalculate runs, and a later
        // ViewTexture read retries.
        if (((int)rect.width) == 0 || ((int)rect.height) == 0)
        {
            ReCalculate();
            return;
        }


        if (Depth != 16 && Depth != 24)
            Debug.LogError("Bad depth");

        // Absolute values let a negative size still give positive dimensions, and fractions are
        // truncated, so a width of 99.7 gives 99.
        var sizeInScreenSpace = new Vector2( Mathf.Abs(SizeInPointSpace.x), Mathf.Abs(SizeInPointSpace.y));
        
        int width = (int)(sizeInScreenSpace.x);
        int height = (int)(sizeInScreenSpace.y);

        CurrentRenderTexture = new RenderTexture(width, height, Depth, RenderTextureFormat, RenderTextureReadWrite.Default);
        CurrentRenderTexture.isPowerOfTwo = false;

        ViewGuiTexture.texture = CurrentRenderTexture;

        SetObserverCamera();
    }


    void SetObserverCamera()
    {
        if (Observer != null)
        {
            Observer.targetTexture = null;
            Observer.targetTexture = CurrentRenderTexture;
        }
    }


    void DestroyRenderTexture()
    {
        // The GUI texture is detached first, so it never refers to the released texture.
        // DestroyImmediate is used because this also runs in edit mode.
        ViewGuiTexture.texture = null;
        if (CurrentRenderTexture != null)
        {
            CurrentRenderTexture.Release();
            DestroyImmediate(CurrentRenderTexture);
        }
        CurrentRenderTexture = null;

        if (Observer != null && Observer.targetTexture != null)
        {
            Observer.targetTexture = null;
        }
    }

	void OnApplicationQuit() { DestroyRenderTexture(); }

    protected override void ProcessToggle()
    {
        base.ProcessToggle();
        if (Toggle)
        {
            BuildRenderTexture();
        }
        else
        {
            DestroyRenderTexture();
        }
    }

}
