/*
 * Each frame, asks a GUIViewEffectController for a lerp value per GUIView and passes it to the
 * subclass's UpdateEffect, calling ReCalculate on any view for which UpdateEffect returns true.
 * Three serialized flags pick the targets, and more than one can be on at once: the sibling
 * GUIView, each child GUIView with its own lerp value, or each child GUIView with the sibling's
 * lerp value. The sibling view is found by GetComponent on first use and cached. The controller is
 * taken from the inspector, or else found the same way and cached.
 */
using UnityEngine;

public abstract class GUIViewEffect : MonoBehaviour 
{
	[SerializeField]
	private bool m_applyToSelf = true;
	
	protected bool ApplyToSelf
	{
		get { return m_applyToSelf; }
	}
	
	[SerializeField]
	private bool m_applyToChildrenGUIViews = false;
	
	protected bool ApplyToChildrenGUIViews
	{
		get { return m_applyToChildrenGUIViews; }
	}
	
	[SerializeField]
	private bool m_applyToChildrenGUIViewWithSelfValue = false;
	
	public bool ApplyToChildrenGUIViewWithSelfValue
	{
		get { return m_applyToChildrenGUIViewWithSelfValue; }
	}
	
	[SerializeField]
	private GUIViewEffectController m_targetGUIViewEffectController = null;
	
	private GUIView m_evaluatingGUIView = null;
	protected GUIView EvaluatingGUIView
	{
		get
		{
			// A null result is logged and returned as is, and GetComponent is tried again on the
			// next access.
			if(m_evaluatingGUIView == null)
			{
				m_evaluatingGUIView = GetComponent<GUIView>();
				
				if(m_evaluatingGUIView == null)
				{
					Debug.Log("Missing sibling GUI View", this);
				}
			}
			
			return m_evaluatingGUIView;
		}
	}
	
	protected GUIViewEffectController TargetGUIViewEffectController
	{
		get
		{
			// A controller assigned in the inspector wins; GetComponent is only the fallback when
			// the field is empty.
			if(m_targetGUIViewEffectController == null)
			{
				m_targetGUIViewEffectController = GetComponent<GUIViewEffectController>();
				
				if(m_targetGUIViewEffectController == null)
				{
					Debug.Log("Missing evaluating target GUI View Effect Controller", this);
				}
			}
			
			return m_targetGUIViewEffectController;
		}
	}
	
	private void Update()
	{
		if(ApplyToSelf)
		{
			if(UpdateEffect(EvaluatingGUIView, TargetGUIViewEffectController.EvaluateLerpValue(EvaluatingGUIView)))
			{
				EvaluatingGUIView.ReCalculate();
			}
		}
		
		if(ApplyToChildrenGUIViews)
		{
			// GetComponentsInChildren also returns this object's own GUIView, so the loop skips
			// it; it is already handled by the ApplyToSelf branch.
			GUIView[] childGUIViews = this.gameObject.GetComponentsInChildren<GUIView>();
			
			foreach(GUIView view in childGUIViews)
			{
				if(view != EvaluatingGUIView && UpdateEffect(view, TargetGUIViewEffectController.EvaluateLerpValue(view)))
				{
					view.ReCalculate();
				}
			}
		}
		
		if(ApplyToChildrenGUIViewWithSelfValue)
		{
			// Computed once, so every child gets the same value as the sibling view in this frame.
			float selfLerpValue = TargetGUIViewEffectController.EvaluateLerpValue(EvaluatingGUIView);
			// Under this flag, the sibling view itself is updated only on an object with exactly
			// this name.
			if(this.name == "SelectBtn1")
			{
				if(UpdateEffect(EvaluatingGUIView, selfLerpValue))
				{
					EvaluatingGUIView.ReCalculate();
				}
			}
			
			GUIView[] childGUIViews = this.gameObject.GetComponentsInChildren<GUIView>();
			
			foreach(GUIView view in childGUIViews)
			{
				if(view != EvaluatingGUIView && UpdateEffect(view, selfLerpValue))
				{
					view.ReCalculate();
				}
			}
		}
	}
	
	/// <summary>
	/// Subclasses apply the effect for lerpValue to the view and return true when the view must be
	/// recalculated.
	/// </summary>
	public abstract bool UpdateEffect(GUIView targetForEffect, float lerpValue);
}
