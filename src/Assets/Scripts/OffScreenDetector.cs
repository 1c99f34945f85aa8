/*
 * Watches this window's position each frame and steps one of two item viewers when the window is
 * pushed past a screen edge. Start caches the window and screen sizes in point space and turns
 * them into four edge thresholds. Update runs a small state machine: from OnScreen, crossing a
 * threshold calls ChangeState, which fires one move and records the off-screen state. The detector
 * then waits in that state until the window comes back inside, so each exit triggers one move.
 * SetToIdle stops all checks until SetActive resumes them.
 */
using UnityEngine;

public class OffScreenDetector : MonoBehaviour 
{
	/// <summary>
	/// Current state; Idle skips all position checks in Update.
	/// </summary>
	private PositionState m_state;
	
	private GUIViewTexture m_window;
	private float m_screenWidth;
	private float m_screenHeight;
	
	private float m_offScreenRightX;
	private float m_offScreenLeftX;
	private float m_offScreenTopY;
	private float m_offScreenBottomY;
	
	/// <summary>
	/// Half sizes truncated to whole points by the int casts in Start, e.g. a width of 101 gives
	/// 50.
	/// </summary>
	private float m_halfWidth;
	private float m_halfHeight;
	
    private enum PositionState {
        Idle,
        OnScreen,
        OffScreenLeft,
        OffScreenRight,
        OffScreenTop,
        OffScreenBottom
    }
	
	
	void Start () 
	{
		m_window = GetComponent<GUIViewTexture>();
		
		
		// Start needs a GUIViewTexture on the same GameObject, and its size must already be set.
		m_halfWidth = (int)(m_window.SizeInPointSpace.x/2.0f);
		m_halfHeight = (int)(m_window.SizeInPointSpace.y/2.0f);
	
		m_screenWidth = MonoSingleton<GUIViewCore>.Instance.SizeInPointSpace.x;
		m_screenHeight = MonoSingleton<GUIViewCore>.Instance.SizeInPointSpace.y;
		
		// The right threshold adds the full window width while the left uses only half, e.g. width
		// 100 on a 480-wide screen gives 580 on the right and -50 on the left.
		m_offScreenRightX = m_screenWidth + m_window.SizeInPointSpace.x;
		m_offScreenTopY = m_screenHeight + m_halfHeight;
		
		m_offScreenBottomY = -m_halfHeight;
		m_offScreenLeftX = -m_halfWidth;
		
		m_state = PositionState.OnScreen;
	}
	
	void Update()
	{
		switch (m_state)
		{
		case PositionState.Idle: 
			break;
		case PositionState.OnScreen: 
			// Horizontal checks come first, so a window past both a side and the top or bottom
			// triggers only the horizontal move.
			if (m_window.PositionInPointsSpace.x > m_offScreenRightX)
			{
				ChangeState(PositionState.OffScreenRight);
			}
			else if (m_window.PositionInPointsSpace.x < m_offScreenLeftX)
			{
				ChangeState(PositionState.OffScreenLeft);
			}
			else if (m_window.PositionInPointsSpace.y > m_offScreenTopY)
			{
				ChangeState(PositionState.OffScreenTop);
			}
			else if (m_window.PositionInPointsSpace.y < m_offScreenBottomY)
			{
				ChangeState(PositionState.OffScreenBottom);
			}
			break;
		case PositionState.OffScreenLeft: 
			if (m_window.PositionInPointsSpace.x > m_offScreenLeftX)
			{
				ChangeState(PositionState.OnScreen);
			}
			break;
		case PositionState.OffScreenRight: 
			if (m_window.PositionInPointsSpace.x < m_offScreenRightX)
			{
				ChangeState(PositionState.OnScreen);
			}
			break;
		case PositionState.OffScreenTop: 
			// The vertical return checks test the whole vertical range rather than one edge.
			if (m_window.PositionInPointsSpace.y <= m_offScreenTopY && m_window.PositionInPointsSpace.y >= m_offScreenBottomY)
			{
				ChangeState(PositionState.OnScreen);
			}
			break;
		case PositionState.OffScreenBottom: 
			if (m_window.PositionInPointsSpace.y >= m_offScreenBottomY && m_window.PositionInPointsSpace.y <= m_offScreenTopY)
			{
				ChangeState(PositionState.OnScreen);
			}
			break;
		}
	}
	
	/// <summary>
	/// The move runs before m_state changes, and only on entering a state. Calling SetActive from
	/// an off-screen state returns to OnScreen with no move.
	/// </summary>
	void ChangeState(PositionState state)
	{
		switch (state)
		{
		case PositionState.Idle: 
			break;
		case PositionState.OnScreen: 
			break;
		case PositionState.OffScreenLeft: 
			ShopItemViewer.GetInstance().MoveRight();
			break;
		case PositionState.OffScreenRight: 
			ShopItemViewer.GetInstance().MoveLeft();
			break;
		case PositionState.OffScreenTop: 
			PurchasedItemsViewer.GetInstance().MoveDown();
			break;
		case PositionState.OffScreenBottom: 
			PurchasedItemsViewer.GetInstance().MoveUp();
			break;
		}
		
		m_state = state;
	}
	
	public void SetToIdle()
	{
		ChangeState(PositionState.Idle);		
	}
	
	public void SetActive()
	{
		ChangeState(PositionState.OnScreen);		
	}
}
