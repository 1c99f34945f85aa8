/*
 * Handles the handoff around loading. FadeToLoad records the next level, clears assets when an
 * AssetFactory exists, and switches to the outro controller; DoLoad then loads the "Loading"
 * scene. On start a random tip is shown, or none. Update keeps the tip up between m_minDisplayTime
 * and m_maxDisplayTime seconds, where a click after the minimum ends it early. It then switches to
 * the intro controller and starts the flythrough and the level intro text.
 */
using UnityEngine;

public class SceneTransition : MonoBehaviour 
{
	public GUIViewText m_loadText;
	public float m_minDisplayTime = 3.0f;
	public float m_maxDisplayTime = 5.0f;
	
	public string m_introController;
	private int m_levelIndex;
	
	private bool m_loadAsync;
	
	public bool m_credits = false;
	
	float m_currentTime = 0.0f;
	
	bool m_skipped = false;
	bool m_transitionedOut = false;
	
	private GameObject m_levelIntroTextObject;
	private bool m_loadTitle = false;
	
	private static SceneTransition m_instance = null;
	public static SceneTransition GetInstance()
	{
		return m_instance;
	}
	
	public void FadeToLoad( string levelName, bool loadAsync = false )
	{
		LoadingLevelCleanUp.nextLevel = levelName;
		m_loadAsync = loadAsync;
		
		if( GameManager.GetInstance() != null )
			GameManager.GetInstance().UpdateCoinCount();
		
		AssetFactory theFactory = AssetFactory.Instance;
		if( theFactory != null )
		{
			// SwitchToOutro is passed as the callback that runs after the resources are cleared;
			// without a factory it is called right away.
			theFactory.ClearResources( true, new AssetFactory.MethodToCallAfterClearingResources(SwitchToOutro) );
		}
		else
		{
			SwitchToOutro();
		}
	}

	void SwitchToOutro()
	{
		MonoSingleton< GUIViewCore >.Instance.SwitchController( "OutroController" );
	}
	
	public void DoLoad()
	{
		if( m_loadAsync )
			Application.LoadLevelAsync( "Loading" );
		else
			Application.LoadLevel( "Loading" );
	}
	
	void Awake()
	{
		m_instance = this;
	}
	
	void Start()
	{
		// Coming back to course select with a pending shop load opens ShopController instead of
		// the configured intro.
		if( StatManager.GetInstance().ShouldLoadShop() && Application.loadedLevelName == "SelectCourseScreen" )
		{
			m_introController = "ShopController";
		}

		m_levelIntroTextObject = GameObject.Find( "LevelIntroObject" );
		if( m_levelIntroTextObject != null )
		{
			m_levelIntroTextObject.SetActive( false );
		}

		if( m_loadText != null )
		{
			// Get random tip
			if( GetComponent<LoadingTips>().m_displayTip == true )
			{
				m_loadText.DisplayText = GetComponent<LoadingTips>().GetRandomTip();
			}
			else
			{
				m_loadText.DisplayText = " ";
			}

			// A single space marks "no tip": the intro starts at once here, and the same check in
			// Update skips the timed wait.
			if( m_loadText.DisplayText == " " )
			{
				MonoSingleton< GUIViewCore >.Instance.SwitchController( m_introController );
				
				if( FlythroughCamera.GetInstance() != null )
				{
					FlythroughCamera.GetInstance().PlayAnimClip();
				}
				if( m_levelIntroTextObject != null )
				{
					m_levelIntroTextObject.GetComponent<LevelIntroText>().SetupLevelIntroText();
				}
				
				return;
			}
			else
			{
				// newline character doesn't survive the json parser so we parse back out the \n to make a newline.
				m_loadText.DisplayText = m_loadText.DisplayText.Replace("\\n", "\n");
			}
		}
	}

	void Update()
	{
		if( m_transitionedOut )
		{
			return;
		}

		if( m_loadText != null )
		{
			if( m_loadText.DisplayText != " " )
			{
				m_currentTime += Time.deltaTime;
				
				if( Input.GetMouseButtonUp(0) == true )
				{
					m_skipped = true;
				}
				
				// With the defaults of 3 and 5, a click at 1 s is remembered and the switch
				// happens on the first frame past 3 s; with no click, it happens past 5 s.
				if( m_currentTime > m_maxDisplayTime || ( m_currentTime > m_minDisplayTime && m_skipped == true ) )
				{
					// Setting this flag makes Update return early from then on, so the switch runs
					// only once.
					m_transitionedOut = true;
					MonoSingleton< GUIViewCore >.Instance.SwitchController( m_introController );
					
					if( FlythroughCamera.GetInstance() != null )
					{
						FlythroughCamera.GetInstance().PlayAnimClip();
					}
					
					m_loadText.Toggle = false;
					
					if( m_levelIntroTextObject != null )
					{
						m_levelIntroTextObject.GetComponent<LevelIntroText>().SetupLevelIntroText();
					}
				}
			}
		}
		else
		{
			// Without a text field the same timing still applies, so the intro waits at least
			// m_minDisplayTime seconds.
			m_currentTime += Time.deltaTime;
			
			if( Input.GetMouseButtonUp(0) == true )
			{
				m_skipped = true;
			}
			
			if( m_currentTime > m_maxDisplayTime || ( m_currentTime > m_minDisplayTime && m_skipped == true ) )
			{
				m_transitionedOut = true;
				MonoSingleton< GUIViewCore >.Instance.SwitchController( m_introController );
				
				if( FlythroughCamera.GetInstance() != null )
				{
					FlythroughCamera.GetInstance().PlayAnimClip();
				}
				
				if( m_levelIntroTextObject != null )
				{
					m_levelIntroTextObject.GetComponent<LevelIntroText>().SetupLevelIntroText();
				}
			}
		}
	}
}
