/*
 * Shows a single texture through the base view's GUITexture, keeping a serialized texture and tint
 * in step with it and supplying the texture, colour and default colour the base class uses for
 * debug display.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIViewTexture : GUIView
{
    #region Variables

    [SerializeField]
    private Texture m_actualViewTexture;

    [SerializeField]
    private Color m_viewTextureColor = Color.gray;

    #endregion Variables

    #region Properties
    public Color TextureColor
    {
        get
        {
            return m_viewTextureColor;
        }

        set
        {
            m_viewTextureColor = value;
            ViewGuiTexture.color = value;
        }
    }

    public virtual Texture ViewTexture
    {
        get
        {
            // With no texture assigned, it adopts the GUITexture's current one, loading the blank
            // default from Resources if that is empty too, and caches the result.
            if (m_actualViewTexture == null)
            {
                if (ViewGuiTexture.texture == null)
                {
                    ViewGuiTexture.texture = LoadDefaultTexture();
                }

                m_actualViewTexture = ViewGuiTexture.texture;
            }
            return m_actualViewTexture;
        }

        set
        {
            m_actualViewTexture = value;
            ViewGuiTexture.texture = m_actualViewTexture;
        }
    }
    #endregion Properties
    public static Texture LoadDefaultTexture()
    {
        return Resources.Load("DefaultObjects/blankTexture") as Texture;
    }

    #region Overrides
    protected override Texture DebugTexture
    {
        get { return ViewTexture; }
    }

    protected override Color DebugColor
    {
        get
        {
            var color = TextureColor;

            // The debug tint inverts blue into green, e.g. blue 0.2 gives (1, 0.8, 1, 0.75).
            return new Color(1f, 1f - color.b, 1f, .75f);
        }
    }

    public override Color DefaultColor
    {
        get
        {
            return TextureColor;
        }
    }

    protected override void OnEnable()
    {
        ViewGuiTexture.texture = ViewTexture;
        base.OnEnable();
    }

    protected override void RemoveDebugTexture()
    {
        // Just shows or hides the GUITexture to match Toggle.
        ViewGuiTexture.enabled = Toggle;
    }
    #endregion Overrides

}
