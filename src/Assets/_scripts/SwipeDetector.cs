/*
 * Classifies each press and release of the primary mouse button or touch as a swipe up, down, left
 * or right. It compares the normalized release-minus-press vector with m_oppositeDirMin and
 * requires more than 10 pixels of travel. Vertical swipes faster than 1300 in the input manager's
 * total velocity log the scroller's neighbouring view, while the horizontal branches take no
 * action. The static m_swipeDone is false from press until release, so other code can tell a
 * gesture is in progress.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour {
    public GUIViewScrollView m_scroller;
	
    public enum PreviousDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    private Vector2 m_firstPressPos;
    private Vector2 m_secondPressPos;
    private Vector2 m_currentSwipeDir;
    private Vector2 m_lastSwipePos;
    private float m_startTime;
    private float m_speed;
    private Vector2 m_heading;
    private float m_magnitude;

    /// <summary>
    /// With 0.5, a swipe counts only while the off-axis component of the unit direction is below
    /// 0.5, which means within 30 degrees of the axis.
    /// </summary>
    public float m_oppositeDirMin = 0.5f;
    private float m_minSwipeDist = 10.0f;
 
    public static bool m_swipeDone = true;
    public static PreviousDirection previousDirection;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_swipeDone = false;
            m_firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            m_secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);	
	    	// Measured in screen pixels, because Input.mousePosition is in pixels.
	    	float _distTravelled = Vector2.Distance(m_firstPressPos, m_secondPressPos);
			
		  	m_currentSwipeDir = new Vector2(m_secondPressPos.x -  m_firstPressPos.x, m_secondPressPos.y - m_firstPressPos.y);
			m_currentSwipeDir.Normalize();
		    
		    //swipe up
		    if (m_currentSwipeDir.y > 0 && m_currentSwipeDir.x > -m_oppositeDirMin && m_currentSwipeDir.x < m_oppositeDirMin && _distTravelled > m_minSwipeDist)
		    {
                Debug.Log("up swipe");
                // Speed comes from GUIViewInputManager's cursor state, separately from the
                // positions recorded here.
                if (MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.VelocityTotal.y > 1300)
                {
                    Debug.Log("nextview: " + m_scroller.GetViewFromCenterInDirection(new Vector2(0, -1)));
                }
		    }
            
            if (m_currentSwipeDir.y < 0 && m_currentSwipeDir.x > -m_oppositeDirMin && m_currentSwipeDir.x < m_oppositeDirMin && _distTravelled > m_minSwipeDist)
			{
                if (MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.VelocityTotal.y < -1300)
                {
                    Debug.Log("nextview: " + m_scroller.GetViewFromCenterInDirection(new Vector2(0, 1)));

                }
			}
            
            if (m_currentSwipeDir.x < 0 && m_currentSwipeDir.y > -m_oppositeDirMin && m_currentSwipeDir.y < m_oppositeDirMin && _distTravelled > m_minSwipeDist)
		    {
                if (MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.VelocityTotal.x < 1300)
                {
                    
                }
		    }
            
            if (m_currentSwipeDir.x > 0 && m_currentSwipeDir.y > -m_oppositeDirMin && m_currentSwipeDir.y < m_oppositeDirMin && _distTravelled > m_minSwipeDist)
		    {
                if (MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.VelocityTotal.x > 1300)
                {

                }
		    }
			// Set on every release, whether or not any swipe matched.
			m_swipeDone = true;
		}
    }
}
