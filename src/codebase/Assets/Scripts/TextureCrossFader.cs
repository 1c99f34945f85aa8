/*
 * Steps through an array of textures by fading them in a loop driven by a small state machine run
 * in Update. Waiting counts down a timer. FadingInNext then takes the current texture's alpha from
 * 1 to 0 over two seconds and advances the index. After the last index, FadingInReset fades
 * texture 0 back to full alpha, restores the rest and starts again. NotCentered puts every texture
 * back at full alpha and index 0.
 */
using UnityEngine;

public class TextureCrossFader : MonoBehaviour
{
	public float m_waitTime = 1f;
	public GUIViewTexture[] m_crossFadingTextures;
	private int m_indexer;
	private int m_numOfTextures;
	private Color m_currentColor;
	private Color m_newColor;
	
	private float m_alpha;
	private float m_fadeTime;
	/// <summary>
	/// The first wait is 1 s; each entry into Waiting through ChangeState also sets the timer back
	/// to 1 s.
	/// </summary>
	private float m_timer = 1.0f;
	
	private bool m_centered;
	private GUIViewScrollView m_scroller;
	private GUIViewButton m_currentButton;
	
	enum FadeState {FadingInNext , FadingInReset, NotCentered, Waiting};
	private FadeState m_state;
	private FadeState m_lastState;
	
	void Start() 
	{
		m_indexer = 0;
		
		//minus one because the array is 0 based
		m_numOfTextures = m_crossFadingTextures.Length - 1;
		
		//start off with the first texture full alpha (set from inspector)
		m_state = FadeState.Waiting;
		
		m_scroller = FindObjectOfType(typeof(GUIViewScrollView)) as GUIViewScrollView;
		m_currentButton = GetComponent<GUIViewButton>();
		
		
	}
	
	void Update()
	{
		m_centered = true;
		switch(m_state)
		{
		case FadeState.FadingInNext:
			if(!m_centered)
			{
				ChangeState(FadeState.NotCentered);
			}
			
			if(m_fadeTime < 1.0f)
			{
				// Advancing at half of deltaTime makes a fade last two seconds. Mathf.Lerp clamps
				// t, so once m_fadeTime passes 1 the alpha is exactly 0, which the equality check
				// below needs.
				m_fadeTime+= Time.deltaTime * 0.5f;
				m_alpha = Mathf.Lerp(1.0f,0.0f,m_fadeTime);
				m_newColor = new Color(0.5f,0.5f,0.5f,m_alpha);
				m_crossFadingTextures[m_indexer].TextureColor = m_newColor;
			}
			
			if(m_crossFadingTextures[m_indexer].TextureColor.a == 0.0f)
			{
				// The current texture is fully transparent, so the next one becomes the target for
				// the following fade.
				m_indexer++;
				ChangeState(FadeState.Waiting);
			}
			break;
		case FadeState.FadingInReset:
			
			if(!m_centered)
			{
				ChangeState(FadeState.NotCentered);
			}
			// m_fadeTime is still 0 from the last entry into Waiting, since entering FadingInReset
			// does not touch it.
			if(m_fadeTime < 1.0f)
			{
				m_fadeTime+= Time.deltaTime * 0.5f;
				m_alpha = Mathf.Lerp(0.0f,1.0f,m_fadeTime);
				m_newColor = new Color(0.5f,0.5f,0.5f,m_alpha);
				m_crossFadingTextures[m_indexer].TextureColor = m_newColor;
			}
			if(m_crossFadingTextures[m_indexer].TextureColor.a == 1.0f)
			{
				// Starts at 1 because texture 0 was just faded back in; with three textures,
				// indices 1 and 2 go back to full alpha.
				for(int j = 1; j <= m_numOfTextures; j++)
				{
					m_crossFadingTextures[j].TextureColor = new Color(0.5f,0.5f,0.5f,1.0f);
				}
				ChangeState(FadeState.FadingInNext);
			}
			break;
		case FadeState.Waiting:
			
			if(!m_centered)
			{
				ChangeState(FadeState.NotCentered);
			}
			m_timer-=Time.deltaTime;
			if(m_timer<0)
			{
				m_timer =m_waitTime;
				// Once the index reaches the last texture, it wraps to 0 and texture 0 is faded
				// back in instead of fading another one out.
				if(m_indexer == m_numOfTextures)
				{
					m_indexer = 0;
					ChangeState(FadeState.FadingInReset);
				}
				else
				{
					ChangeState(FadeState.FadingInNext);
				}
			}
			break;
		case FadeState.NotCentered:
			if(m_centered)
			{
				ChangeState(FadeState.FadingInNext);
			}
			break;
		}
	}
	
	private void ChangeState(FadeState state)
	{
		switch(state)
		{
		case FadeState.FadingInNext:
			m_fadeTime = 0;
			break;
		case FadeState.FadingInReset:
			break;
		case FadeState.Waiting:
			m_timer = 1.0f;
			m_fadeTime = 0;
			break;
		case FadeState.NotCentered:
			// Every texture, index 0 included, goes back to full alpha.
			for(int j = 0; j <= m_numOfTextures ; j++)
			{
				m_crossFadingTextures[j].TextureColor = new Color(0.5f,0.5f,0.5f,1.0f);
			}
			m_indexer = 0;
			break;
		}
		m_state = state;
	}
}
