/*
 * Scrolls a holder view of children by dragging, clamped to per-axis ranges, and snaps a child to
 * the ranges' center point. Toggling on registers CorrectPosition on OnFinishedEvent. While
 * pressed, ProcessManipulation adds the cursor delta to the holder's position. When the event
 * fires, CorrectPosition chooses the nearest child, or on a fast swipe the neighbour in the swipe
 * direction. SetCenterView then starts a coroutine that moves the holder there, and while it runs
 * CorrectingPosition is true, which turns InputEnabled off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIViewScrollView : GUIViewTextureTranslator
{
	/// <summary>
	/// When true, each OnFinishedEvent runs CorrectPosition to snap a child to the center.
	/// </summary>
	[SerializeField]
	private bool m_correctPositionOnUp = true;	

	//NORMAL SPEED OF TRANSLATION MOUVEMENT
	[SerializeField]
	private float m_autoScrollSeconds_Normal = 600;
	
	//FAST SPEED OF TRANSLATION MOUVEMENT
	[SerializeField]
	private float m_autoScrollSeconds_Fast = .5f;
	
	/// <summary>
	/// range bounds the holder's x position in ProcessManipulation; point is the x of the center
	/// that children snap to.
	/// </summary>
	[SerializeField]
	private PointWithinRange m_rangeX = new PointWithinRange();
	
	[SerializeField]
	private PointWithinRange m_rangeY = new PointWithinRange();
	
	/// <summary>
	/// Compared with the absolute velocity of a single axis, not the combined speed.
	/// </summary>
	[SerializeField]
	private float m_cursorVelocityNeededToFastSwipe = 400f;
	
	/// <summary>
	/// Lets a fast swipe along an axis that cannot be dragged still step to the neighbouring child.
	/// </summary>
	[SerializeField]
	private bool m_respondToSwipesOnDisabledAxis = false;
	
	/// <summary>
	/// When true, the snapping coroutine keeps going even after the button leaves the Enabled
	/// state.
	/// </summary>
	[SerializeField]
	private bool m_IgnoreButtonState = false;
	
	/// <summary>
	/// Normal mode treats the normal setting as a speed and the fast setting as a duration. A
	/// 300-point move takes 0.5 s at 600, while fast mode takes 0.5 s at any distance.
	/// </summary>
	private bool m_autoScrollNormal = true;
	
	private Vector2 m_correctedInitialPosition = Vector2.zero;
	private Vector2 m_correctedTargetPosition = Vector2.zero;
	
	private float m_distanceToCover = 0f;
	
	private float m_startScrollingTime;
	
	private bool m_correctingPosition = false;
	
	public GUIView ClosetChildViewToCenter { get; private set; }
	/// <summary>
	/// Cached on first read and never rebuilt, so children added later are not included.
	/// </summary>
	private List<GUIView> m_childViewsHeld = null;
	public PointWithinRange RangeX
	{
		get { return m_rangeX; }
		set { m_rangeX = value; }
	}
	
	public PointWithinRange RangeY
	{
		get { return m_rangeY; }
		set { m_rangeY = value; }
	}
	
	/// <summary>
	/// GetComponentsInChildren also returns the holder itself and deeper descendants; only views
	/// whose parent is the holder are kept.
	/// </summary>
	public List<GUIView> ChildViewsHeld
	{
		get
		{
			if (m_childViewsHeld == null)
			{
				// Warp the view and store it to cache
				m_childViewsHeld = new List<GUIView>(TargetAsGUIView.GetComponentsInChildren<GUIView>());
				
				List<GUIView> removeList = new List<GUIView>();
				foreach (var view in m_childViewsHeld)
				{
					if ( view.transform.parent != TargetAsGUIView.transform )
					{
						removeList.Add( view );
					}
				}
				
				foreach (var removeView in removeList)
				{
					m_childViewsHeld.Remove( removeView );
				}
			}
			
			return m_childViewsHeld;
		}
	}
	
	//Override
	protected override void SetAdditionalSettingsPostChildren()
	{
		GetClosestViewHeldToCenterPoint();
	}

	/// <summary>
	/// fromCenter is the center point expressed in the holder's local space. Each child other than
	/// the current center is scored by its distance times the direction component, and is kept only
	/// if it lies on the direction's side. The lowest active score wins, else null. With direction
	/// (1,0), center 0 and holder at 0, children at x -100, 100 and 200 give 100.
	/// </summary>
	public GUIView GetViewFromCenterInDirection(Vector2 direction)
	{
		float closestSquaredMagnitude = Mathf.Infinity;
		Vector2 fromCenter = TargetCenterPointBasedOnRanges - TargetAsGUIView.LocalPositionInPointSpace;
		
		direction = direction.normalized;
		
		GUIView closest = null;
		foreach (GUIView view in this.ChildViewsHeld)
		{
			if(view == ClosetChildViewToCenter)
				continue;
			
			float dist = Vector2.Distance(view.LocalPositionInPointSpace, fromCenter);
			
			Vector2 diff = view.LocalPositionInPointSpace - fromCenter;
			
			if(Mathf.Abs(direction.x) > 0)
			{
				float testDist = dist * Mathf.Abs(direction.x);
				float product = diff.x * direction.x;
				if(testDist < closestSquaredMagnitude && testDist > 0 && product > 0)
				{
					if(view.gameObject.activeInHierarchy)
					{
						closestSquaredMagnitude = testDist;
						closest = view;
					}
				}
			}
			
			if(Mathf.Abs(direction.y) > 0)
			{
				float testDist = dist * Mathf.Abs(direction.y);
				float product = diff.y*= direction.y;
				
				if(testDist < closestSquaredMagnitude && testDist > 0 && product > 0)
				{
					if(view.gameObject.activeInHierarchy)
					{
						closestSquaredMagnitude = testDist;
						closest = view;
					}
				}
			}
		}
		
		return closest;
	}

	/// <summary>
	/// Does nothing when no child lies in that direction.
	/// </summary>
	public void AutoScrollCenterView(Vector2 direction)
	{
		var newView = GetViewFromCenterInDirection(direction);
		if(newView!=null)
		{
			if(newView.gameObject.activeInHierarchy)
			{
				SetCenterView(newView, false);
			}
		}
	}
	
	public void SetCenterView(GUIView targetView, bool instant)
	{
		// A view outside ChildViewsHeld is logged but still scrolled to.
		if(!ChildViewsHeld.Contains(targetView))
		{
			Debug.LogError("This view is not an imediate child of this scroll view target", this);
			Debug.Log(targetView);
		}
		
		// A coroutine started by name can only be stopped by name, so the start below uses the
		// string form too.
		if(CorrectingPosition)
		{
			StopCoroutine("CorrectPositionCoRoutine");
		}
		
		// The holder target is the center minus the child's position, which puts the child on the
		// center point; a null view targets the center point itself.
		CorrectedInitialPosition = TargetAsGUIView.LocalPositionInPointSpace;
		
		CorrectingPosition = true;
		//used to target the upper left view in target
		CorrectedTargetPosition = targetView!=null? TargetCenterPointBasedOnRanges - targetView.LocalPositionInPointSpace : TargetCenterPointBasedOnRanges;
		
		StartScrollingTime = Time.fixedTime;
		DistanceToCover = Vector2.Distance(CorrectedInitialPosition, CorrectedTargetPosition);
		
		// An instant jump still starts the coroutine: its loop is skipped at once, and it clears
		// CorrectingPosition and recalculates.
		if(instant)
		{
			TargetAsGUIView.LocalPositionInPointSpace = CorrectedTargetPosition;
		}
		
		StartCoroutine("CorrectPositionCoRoutine");
	}
	
	protected override Transform Target
	{
		get
		{
			// On first read, builds a centered holder view the same size as this one; SetSliderUp
			// parents it. The state lists are cleared so no objects are tied to button states.
			if (m_target == null)
			{
				var go = new GameObject("Scrolling Target View");
				var tView = go.AddComponent<GUIView>();
				tView.SizeInPointSpace = SizeInPointSpace;
				tView.Anchor = new GUIViewAnchor(GUIViewAnchorX.Center, GUIViewAnchorY.Middle);
				m_target = tView.transform;
				
				StateGuiObjects[(int)GUIViewButton.ButtonState.Enabled].Clear();
				StateGuiObjects[(int)GUIViewButton.ButtonState.OnDown].Clear();
				StateGuiObjects[(int)GUIViewButton.ButtonState.Selected].Clear();
				tView.ReCalculate();
			}
			return m_target;
		}
		
		set
		{
			m_target = value;
		}
	}
	
	protected override void ProcessToggle()
	{
		base.ProcessToggle();
		BasicToggle();

		if (Toggle)
		{
			SetSliderUp();
		}
	}
	
	protected override void ProcessManipulation(bool calcX, bool calcY)
	{
		// Drags are ignored while snapping unless the button is held down.
		if(CorrectingPosition && CurrentState != GUIViewButton.ButtonState.OnDown)
			return;
		
		var newPosition = TargetAsGUIView.LocalPositionInPointSpace;
		// The cursor delta is converted to point space and each allowed axis is clamped: x 50 plus
		// a delta of 30 with range (-100, 60) gives 60.
		var cursorDelta = MonoSingleton<GUIViewCore>.Instance.GetScreenSpacePositionInPointSpace(InputManagerCursorState.Delta);
		
		if (AllowAxisX && calcX)
		{
			newPosition.x = Mathf.Clamp(newPosition.x + cursorDelta.x, RangeX.range.x, RangeX.range.y);
		}
		
		if (AllowAxisY && calcY)
		{
			newPosition.y = Mathf.Clamp(newPosition.y + cursorDelta.y, RangeY.range.x, RangeY.range.y);
		}
		
		TargetAsGUIView.LocalPositionInPointSpace = newPosition;
		
		RunRecalculate();
	}
	
	protected override bool SwitchStateObjects(GUIViewButton.ButtonState buttonState)
	{
		return true;
	}
	
	private bool CorrectPositionOnUp { get { return m_correctPositionOnUp; } }
	
	public bool CorrectingPosition
	{
		get { return m_correctingPosition; }
		set
		{
			m_correctingPosition = value;
			//we do not want to manipulate a scroll view thatis auto correcting
			InputEnabled = ! m_correctingPosition;
		}
	}
	
	private Vector2 CorrectedTargetPosition 
	{
		get { return m_correctedTargetPosition; }
		set { m_correctedTargetPosition = value; }
	}
	
	private Vector2 CorrectedInitialPosition 
	{
		get { return m_correctedInitialPosition; }
		set { m_correctedInitialPosition = value; }
	}
	
	private bool AutoScrollNormal
	{
		get { return m_autoScrollNormal; }
		set { m_autoScrollNormal = value; }
	}
	
	private float CursorVelocityNeededToFastSwipe
	{
		get { return m_cursorVelocityNeededToFastSwipe; }
	}
	
	private float AutoScrollSeconds
	{
		get { return m_autoScrollNormal ? AutoScrollSecondsNormal : AutoScrollDeltaFast; }
	}
	private float AutoScrollSecondsNormal
	{
		get { return m_autoScrollSeconds_Normal; }
	}
	private float AutoScrollDeltaFast
	{
		get { return m_autoScrollSeconds_Fast; }
	}
	
	private Vector2 TargetCenterPointBasedOnRanges
	{
		get { return new Vector2( RangeX.point, RangeY.point ); }
	}
	
	private float DistanceToCover
	{
		get { return m_distanceToCover; }
		set { m_distanceToCover = value; }
	}
	
	private float StartScrollingTime
	{
		get { return m_startScrollingTime; }
		set { m_startScrollingTime = value; }
	}
	
	public bool RespondToSwipesOnDisabledAxis
	{
		get { return m_respondToSwipesOnDisabledAxis; }
	}
	
	private void SetSliderUp()
	{
		StateGuiObjects[(int)GUIViewButton.ButtonState.Enabled].Clear();
		StateGuiObjects[(int)GUIViewButton.ButtonState.OnDown].Clear();
		StateGuiObjects[(int)GUIViewButton.ButtonState.Selected].Clear();
		
		ViewAreaManipulating = this;
		
		if(Target)
		{
			Target.parent = transform;
		}
		
		if(this.CorrectPositionOnUp)
		{
			OnFinishedEvent += CorrectPosition;
		}
	}
	
	/// <summary>
	/// The velocity is negated because content follows the finger, so a leftward swipe brings the
	/// child on the right to the center. Above the threshold only the faster axis is kept, and the
	/// current center is cleared so it is not excluded; with no neighbour, the nearest child is
	/// found again. Below the threshold the last ClosetChildViewToCenter is snapped to.
	/// </summary>
	private void CorrectPosition()
	{
		AutoScrollNormal = true;
		if(ResponedToSwipeOnly())
		{
			return;
		}
		
		CursorState cursor = MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState;
		
		var vector = new Vector2(AllowAxisX ? -cursor.VelocityTotal.x : 0, AllowAxisY ? -cursor.VelocityTotal.y : 0);
		
		var max = Mathf.Max(Mathf.Abs(cursor.VelocityTotal.x), Mathf.Abs(cursor.VelocityTotal.y));
		
		if(max > CursorVelocityNeededToFastSwipe)
		{
			if(max == Mathf.Abs(cursor.VelocityTotal.x))
			{
				vector.y = 0;
			}
			else
			{
				vector.x = 0;
			}
			
			ClosetChildViewToCenter = null;
			var next = GetViewFromCenterInDirection(vector);
			if (next!=null)
			{
				AutoScrollNormal = false;
				SetCenterView(next, false);
				return;
			}
			else
			{
				GetClosestViewHeldToCenterPoint();
			}
		}
		
		SetCenterView(ClosetChildViewToCenter, false);
	}
	
	/// <summary>
	/// Only disabled axes are checked. A velocity past the threshold on one sets the swipe
	/// direction and fast mode, and returning true makes CorrectPosition skip its own snapping. A
	/// zero direction finds no view, so nothing moves.
	/// </summary>
	private bool ResponedToSwipeOnly()
	{
		if(!RespondToSwipesOnDisabledAxis)
			return false;
		
		bool somethingDone = false;
		
		var velocity = MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState.VelocityTotal;
		
		Vector2 direction = Vector2.zero;
		
		if(!AllowAxisX)
		{
			float xvel = Mathf.Abs(velocity.x);
			if(xvel > CursorVelocityNeededToFastSwipe)
			{
				direction.x = -velocity.x;
				AutoScrollNormal = false;
				somethingDone = true;
			}
		}
		
		if(!AllowAxisY)
		{
			float yvel = Mathf.Abs(velocity.y);
			if(yvel > CursorVelocityNeededToFastSwipe)
			{
				direction.y = -velocity.y;
				AutoScrollNormal = false;
				somethingDone = true;
			}
		}
		
		//lets scroll in the direction of the swipe
		//if both axis have velocity, lets scroll in the direction of the most velocity
		if(direction.x != 0 && direction.y != 0)
		{
			if( Mathf.Abs(direction.x) > Mathf.Abs(direction.y) )
			{
				direction.y = 0;
			}
			else
			{
				direction.x = 0;
			}
		}
		
		AutoScrollCenterView(direction);
		
		return somethingDone;
	}

	IEnumerator CorrectPositionCoRoutine()
	{
		// Loops until the holder reaches the target; Vector2.Lerp clamps its fraction to 1, so a
		// fraction past 1 lands on the target and ends the loop.
		while(TargetAsGUIView.LocalPositionInPointSpace != CorrectedTargetPosition)
		{
			float percentLeft = 0f;
			if(AutoScrollNormal)
			{
				float distCovered = (Time.fixedTime - StartScrollingTime) * this.AutoScrollSeconds;
				percentLeft = distCovered / DistanceToCover;
			}
			else
			{
				float timeCovered = (Time.fixedTime - StartScrollingTime);
				// A zero fast duration jumps straight to the target.
				percentLeft = this.AutoScrollSeconds!=0? timeCovered/this.AutoScrollSeconds : 1f;
			}
			
			TargetAsGUIView.LocalPositionInPointSpace = Vector2.Lerp(CorrectedInitialPosition, CorrectedTargetPosition, percentLeft);
			
			RunRecalculate();
			
			yield return new WaitForEndOfFrame();
			
			//some users will want to move a view
			if( CurrentState != GUIViewButton.ButtonState.Enabled && !m_IgnoreButtonState)
			{
				// Leaving early keeps CorrectingPosition true, so input stays disabled until a
				// later SetCenterView run finishes.
				yield break;
			}
		}

		CorrectingPosition = false;
		RunRecalculate();
	}
	
	/// <summary>
	/// Play mode only. Picks the active direct child nearest to the center point in holder space;
	/// on a tie, the first one in the list is kept.
	/// </summary>
	private void GetClosestViewHeldToCenterPoint()
	{
		if(!Application.isPlaying)
			return;
		
		float closestSquaredMagnitude = Mathf.Infinity;
		Vector2 fromCenter = TargetCenterPointBasedOnRanges - TargetAsGUIView.LocalPositionInPointSpace;
		
		ClosetChildViewToCenter = null;
		foreach (GUIView view in this.ChildViewsHeld)
		{
			float sqrMagnitude = Vector2.Distance(view.LocalPositionInPointSpace, fromCenter);
			if (sqrMagnitude < closestSquaredMagnitude)
			{
				if(view.gameObject.activeInHierarchy)
				{
					closestSquaredMagnitude = sqrMagnitude;
					ClosetChildViewToCenter = view;
				}
			}
		}
	}
	
}
