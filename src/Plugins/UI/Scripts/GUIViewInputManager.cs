/*
 * Polls the mouse or touch screen once per frame in play mode and writes the result into one
 * shared CursorState, then picks the GUIViewInput under the cursor as that state's active input.
 * Reset chooses the polling method for the running platform and clears the static caches. Update
 * calls that method, which sets press state and position before ProcessCursor hit-tests the views.
 * The cursor state and view list are static caches that Reset clears; the global enable flag is
 * static too, but Reset leaves it as it is. Views read the result through InputManagerCursorState
 * in their LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GUIViewInputManager : MonoSingleton<GUIViewInputManager>
{
    private delegate void ProcessInputMethod();
	private ProcessInputMethod ProcessInput;

    /// <summary>
    /// Created lazily on first read; after Reset nulls it, the next read starts from a fresh
    /// CursorState.
    /// </summary>
    private static CursorState m_currentCursorState;
    public  CursorState CurrentCursorState
    {
        get
        {
            if (m_currentCursorState == null)
            {
                m_currentCursorState = new CursorState();
            }
            return m_currentCursorState;
        }
    }

	protected override void Init()
	{
        Reset();
	}
    /// <summary>
    /// Platforms not listed here leave ProcessInput null, so Update polls nothing on them. Clearing
    /// m_enabledInput makes the next hit test find and sort the views again.
    /// </summary>
    public void Reset()
    {
        m_enabledInput = null;
        m_currentCursorState = null;
        ProcessInput = null;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
			ProcessInput = new ProcessInputMethod(ProcessTouch);
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isWebPlayer)
        {
			ProcessInput = new ProcessInputMethod(ProcessMouse);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
			ProcessInput = new ProcessInputMethod(ProcessMouse);
        }
    }

    protected override void OnDestroy()
    {
        Reset();
        base.OnDestroy();
    }

    #region Properties
	private Camera m_sceneCamera = null;
	private Camera SceneCamera
	{
		get
		{
			if(m_sceneCamera == null)
			{
				var go = GameObject.Find("Main Camera");
				if(go != null)
					m_sceneCamera = go.GetComponent<Camera>();
			}
			return m_sceneCamera;
		}
	}
    
    /// <summary>
    /// Built once on first use and kept until Reset, so views created later are not seen until
    /// then; destroyed ones are dropped by the bare gInput test in ProcessCursor.
    /// </summary>
    private static List<GUIViewInput> m_enabledInput;
    private List<GUIViewInput> EnabledInput
    {
        get
        {
            if (m_enabledInput == null)
            {
                var array = FindObjectsOfType(typeof(GUIViewInput)) as GUIViewInput[];

                //now order buttons depending on layer
                m_enabledInput = new List<GUIViewInput>(array);

				// Sorts by FinalLayer in descending order, so the first hit in ProcessCursor is
				// the topmost view; layers 1, 3, 2 come out as 3, 2, 1.
				m_enabledInput.Sort( (inputA, inputB)=> (-inputA.FinalLayer).CompareTo(-inputB.FinalLayer) );
            }
            return m_enabledInput;
        }
    }


    private static bool m_inputIsEnabled = true;
	public bool InputIsEnabled
	{
		get { return m_inputIsEnabled; }
		set { m_inputIsEnabled = value; }
	}
    #endregion

    void OnDisable() { Reset(); }
    void OnApplicationQuit() { Reset(); }

    void Update()
    {
        if (!Application.isPlaying) return;

		if(ProcessInput!=null)
			ProcessInput();
    }


    //these will set the current state
    private void ProcessMouse()
    {
        //do we press down
		if (Input.GetMouseButtonDown(0))
		{
            // Tested in the order down, up, held, so a button pressed this frame reports Press
            // rather than Down.
            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.Press, Input.mousePosition);
		}
        else if (Input.GetMouseButtonUp(0))
		{
            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.Released, Input.mousePosition);
        }
		else if(Input.GetMouseButton(0))
		{
            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.Down, Input.mousePosition);
        }
        else
        {
            // With no button activity the state is None, but the position still follows the mouse.
            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.None, Input.mousePosition);
        }

        ProcessCursor();
    }


    private void ProcessTouch()
    {
        // Only the first touch drives the cursor; any further fingers are ignored.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                //if we are beginning
                case TouchPhase.Began: { CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.Press, touch.position); break; }
                case TouchPhase.Ended:
                    {
                        // Released is sent only if a press was under way; an end with no tracked
                        // press leaves the state unchanged.
                        if (CurrentCursorState.PressedState != CursorState.PressState.None)
                        {
                            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.Released, touch.position);
                        }
                        else if (CurrentCursorState.PressedState != CursorState.PressState.None)
                        {
                            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.None, touch.position);
                        }
                        break;
                    }
                case TouchPhase.Canceled: { CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.None, touch.position); break; }

                //if its stationary or moving we are still holding it down
                case TouchPhase.Moved:
                case TouchPhase.Stationary: { CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.Down, touch.position); break; }
            }
        }
        else if (CurrentCursorState.PressedState != CursorState.PressState.None)
        {
            // With no touches, a non-None state drops to None at the screen origin; once it is
            // None, no update is made.
            CurrentCursorState.ApplyNewStateAndPosition(CursorState.PressState.None, Vector2.zero);
        }

        ProcessCursor();
    }


    private void ProcessCursor()
    {
        GUIViewInput input = null;
        // Only a pressed, held or released cursor is hit-tested; with None, null is applied as the
        // active input.
        if (CurrentCursorState.PressedState != CursorState.PressState.None)
        {
            foreach (var gInput in EnabledInput)
            {
                // InputIsEnabled turns off all hits at once; the bare gInput test skips entries
                // whose objects were destroyed after the list was cached.
                if (InputIsEnabled && gInput && gInput.ContainsPoint(CurrentCursorState.Position) && gInput.InputEnabled)
                {
                    input = gInput.gameObject.GetComponent<GUIViewInput>();
                    break;
                }
            }
        }

        //always apply new input, even null input
        CurrentCursorState.ApplyNewActiveInput(input);
    }


}
