/*
 * Sets a texture view's alpha by interpolating the configured range with the lerp value, e.g.
 * range (0,1) and 0.25 give alpha 0.25; other view types are left alone.
 */
using UnityEngine;

public class GUIViewEffect_Alpha : GUIViewEffect {

	[MinMax][SerializeField] private Vector2 m_alphaRange = Vector2.up;

				public override bool UpdateEffect (GUIView view, float lerpValue)
				{ 
					GUIViewTexture viewTex = view as GUIViewTexture;
					if(viewTex == null)
					{
						return false;
					}
					Color col = viewTex.TextureColor;
					col.a = Mathf.Lerp(AlphaRange.x,AlphaRange.y,lerpValue);
					viewTex.TextureColor = col;
					return false;
				}

	protected Vector2 AlphaRange {
		get {
			return m_alphaRange;
		}
	}
}
