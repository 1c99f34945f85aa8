/*
 * Drives a GUIText component on the same GameObject from serialized text, font, material and
 * texture settings. The base GUIView calls SetAdditionalSettings and ProcessToggle, and these push
 * the font, size, anchor and a centred pixel offset onto the GUIText. The Text property finds or
 * adds that component on first use, so every other member reaches it through Text. Font size goes
 * through GUIViewCore's screen-space conversion and the view's Scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIViewText : GUIView
{
    #region Variables

    [SerializeField]
    private int m_fontSize;

    [SerializeField]
    private string m_displayText = string.Empty;

    [SerializeField]
    private Color m_viewTextColor = Color.gray;

    [SerializeField]
    private Font m_textFont;

    [SerializeField]
    private Texture m_fontTexture;

    [SerializeField]
    private Material m_fontMaterial;

    private GUIText m_text = null;

    #endregion Variables

    #region Properties

    public string DisplayText
    {
        get
        {
            return m_displayText;
        }

        set
        {
            // Unchanged text is skipped so ReCalculate runs only on a real change.
            if (value != m_displayText)
            {
                m_displayText = value;
                Text.text = DisplayText;
                ReCalculate();
            }
        }
    }
    #endregion Properties

    #region Methods
    public void ReApplyFontScaling()
    {
        // Example: if the core converts FontSize to 20 and Scale is 1.5, the size is 30; fractions
        // are truncated.
        Text.fontSize = (int)(MonoSingleton<GUIViewCore>.Instance.GetFontSizeInScreenSpace(FontSize) * Scale);
    }

    public void ReApplyMirroredValues()
    {
        SetAdditionalMirroredValues();
    }

    #endregion Methods

    #region Overrides

    protected override void SetAdditionalSettings()
    {
        base.SetAdditionalSettings();

        SetAdditionalMirroredValues();

        // Centres the text on the texture's inset rectangle, e.g. x 10 and width 100 give an x
        // offset of 60.
        Text.pixelOffset = new Vector2(ViewGuiTexture.pixelInset.x + ViewGuiTexture.pixelInset.width / 2,
                                           ViewGuiTexture.pixelInset.y + ViewGuiTexture.pixelInset.height / 2);
    }

    protected override void ProcessToggle()
    {
        base.ProcessToggle();

        Text.enabled = Toggle;

        if (Toggle)
        {
            Text.font = TextFont;
            Text.material = FontMaterial;

            ReApplyFontScaling();

            // The font's own material replaces FontMaterial when present, and the anchor is
            // reapplied after the font change.
            if (TextFont != null && TextFont.material != null)
            {
                Text.material = TextFont.material;
                SetAdditionalMirroredValues();
            }

            ViewGuiTexture.texture = FontTexture;
        }

        // Runs whether or not the view is toggled on.
        Text.text = DisplayText;
    }

    private void SetAdditionalMirroredValues()
    {
        if (m_mirrorable)
        {
            Text.anchor = Anchor.ConvertToUnityAnchor();
        }
    }

    #endregion Overrides


    private GUIText Text
    {
        get
        {
            if (m_text == null)
            {
                m_text = gameObject.GetComponent<GUIText>();
                // Only a newly added GUIText is set to centred; an existing one keeps its own
                // anchor and alignment.
                if (m_text == null)
                {
                    m_text = gameObject.AddComponent<GUIText>();
                    m_text.anchor = TextAnchor.MiddleCenter;
                    m_text.alignment = TextAlignment.Center;
                }
            }

            return m_text;
        }
    }

    private int FontSize
    {
        get
        {
            return m_fontSize;
        }
    }

    private Color ViewTextureColor
    {
        get
        {
            return m_viewTextColor;
        }
    }
    public Font TextFont
    {
        get
        {
            return m_textFont;
        }
    }
    public Texture FontTexture
    {
        get
        {
            return m_fontTexture;
        }
    }
    public Material FontMaterial
    {
        get
        {
            // Falls back to the font's material when no material is assigned.
            if (m_fontMaterial == null && TextFont != null && TextFont.material != null)
            {
                return TextFont.material;
            }

            return m_fontMaterial;
        }
    }
}
