/*
 * Scrolls one texture on one of this renderer's materials. It adds m_animationSpeed times the
 * frame time to an offset each frame, or subtracts it when the direction is flipped, and applies
 * the offset only while animation is on and the renderer is enabled.
 */
using UnityEngine;

public class AnimateUV : MonoBehaviour {

	public int m_materialIdx = 0;
	public bool m_shouldAnimate = false;
	public bool m_flipDirection = false;
	
	public string m_texName = "_MainTex";
	
	public Vector2 m_animationSpeed = new Vector2( 1.0f, 0.0f );
	/// <summary>
	/// The running offset keeps its value while animation is off, so turning animation back on
	/// continues from where it stopped.
	/// </summary>
	private Vector2 m_uvOffset = Vector2.zero;

	public void FlipDirection()
	{
		m_flipDirection = !m_flipDirection;
	}

	public void SetShouldAnimate( bool isOn )
	{
		m_shouldAnimate = isOn;
	}

	// Use this for initialization
	void Start () {	}
	
	// Update is called once per frame
	void Update () {}

	void LateUpdate()
	{
		if (m_shouldAnimate == false)
		{
			return;
		}
		if ( m_flipDirection )
		{
			m_uvOffset -= (m_animationSpeed * Time.deltaTime);
		}
		else
		{
			m_uvOffset += (m_animationSpeed * Time.deltaTime);
		}
		if( renderer.enabled )
		{
			renderer.materials[m_materialIdx].SetTextureOffset( m_texName, m_uvOffset );
		}
	}
}
