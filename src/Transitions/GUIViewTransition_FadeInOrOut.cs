/*
 * Fades a full-screen black texture's alpha over Duration with ease-in timing, then clears
 * TransitionActivated so the base chain continues. Fading in goes from transparent to opaque;
 * fading out goes the other way and hides the texture at the end.
 */
using UnityEngine;
using System.Collections;

public class GUIViewTransition_FadeInOrOut : GUIViewTransition
{
    [SerializeField]
    GUIViewTexture m_fullScreenDimmedBG;

    [SerializeField]
    bool m_fadeIn = true;

    protected GUIViewTexture FullScreenDimmedBG
    {
        get
        {
            if (m_fullScreenDimmedBG == null)
            {
                Debug.LogError("Please attach a texture to this component.", this);
            }
            return m_fullScreenDimmedBG;
        }
    }

    protected override IEnumerator Run()
    {
        FullScreenDimmedBG.Toggle = true;

        float dt = 0;

        while (FadeBackGround(FadeIn ? ColorFaded : ColorFull, FadeIn ? ColorFull : ColorFaded, ref dt, Duration))
        {
            yield return null;
        }

        if (FadeIn == false)
        {
            FullScreenDimmedBG.Toggle = false;
        }

        GUIViewTransition.TransitionActivated = false;
    }

    protected bool FadeBackGround(Color startColor, Color endColor, ref float dt, float time)
    {
        if (dt < 1f && time > 0f)
        {
            // dt is progress; Duration 2 at 60 fps adds about 0.008 per frame. Duration 0 jumps
            // straight to the end colour.
            dt += Time.deltaTime * (1 / time);

            // Only alpha moves during the fade; the full end colour, black included, is set on the
            // call that returns false.
            Color the_color = FullScreenDimmedBG.TextureColor;
            the_color.a = Mathf.Lerp(startColor.a, endColor.a, Ease(dt, EaseType.In));
            FullScreenDimmedBG.TextureColor = the_color;
            return true;
        }
        else
        {
            FullScreenDimmedBG.TextureColor = endColor;
            return false;
        }
    }

    bool FadeIn
    {
        get
        {
            return m_fadeIn;
        }
        set
        {
            m_fadeIn = value;
        }
    }
    static Color m_colorFull = new Color(0, 0, 0, 1);

    static Color m_colorFaded = new Color(0, 0, 0, 0);

    static Color ColorFull
    {
        get
        {
            return m_colorFull;
        }
    }

    static Color ColorFaded
    {
        get
        {
            return m_colorFaded;
        }
    }
}
