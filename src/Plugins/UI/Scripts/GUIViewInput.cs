/*
 * Base for views that take cursor input. A subclass sets ProcessStateUpdate, and LateUpdate calls
 * it during play only. LateUpdate comes after every Update in the frame, including the input
 * manager's.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class GUIViewInput: GUIView
{
    private bool m_inputEnabled = true;

    protected delegate void ProcessStateUpdateMethod();
	protected ProcessStateUpdateMethod ProcessStateUpdate;

    public bool InputEnabled
    {
        get { return m_inputEnabled; }
        set
        {
            m_inputEnabled = value;
        }
    }


    protected CursorState InputManagerCursorState { get { return MonoSingleton<GUIViewInputManager>.Instance.CurrentCursorState; } }

	protected void LateUpdate()
	{
		if(!Application.isPlaying) return;
		
		if(ProcessStateUpdate!=null)
			ProcessStateUpdate();
	}
}
