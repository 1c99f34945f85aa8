/*
 * Runs the in-game heads-up display: the parachute, jalapeno, rocket and glue buttons; the coin,
 * lives, hole, par, shots, time and distance readouts; and the off-screen flag indicators. The
 * instance registers itself in Awake, and other scripts and the button handlers here reach it
 * through the static GetInstance. When the view is toggled on, ProcessToggle lays out either the
 * title screen or a hole and greys out buttons for items with a zero count. Update waits for the
 * title tutorial to finish and, once the game ends, counts down before switching to the tally
 * screen. Most readouts have a dark shadow copy from TextReaction, and each setter writes the same
 * value to both copies.
 */
using UnityEngine;

public class HUD : GUIViewButtonEventList
{
	/// <summary>
	/// Set in Awake, so the most recently awakened HUD is the one GetInstance returns.
	/// </summary>
	private static HUD m_instance = null;
	/// <summary>
	/// In minigame mode, toggling on only tells VMManager to start playing, and the end-game
	/// countdown in Update is skipped.
	/// </summary>
	public bool m_isMinigame = false;

	public GUIViewButton m_parachuteBtn;
	public GUIViewText m_parachuteText;
	public GUIViewTexture m_parachuteTexture;

	public GUIViewButton m_jalBtn;
	public GUIViewText m_jalText;
	public GUIViewTexture m_jalTexture;

	public GUIViewButton m_rocketBtn;
	public GUIViewText m_rocketText;
	public GUIViewTexture m_rocketTexture;

	public GUIViewButton m_glueBtn;
	public GUIViewText m_glueText;
	public GUIViewTexture m_glueTexture;

	public GUIViewTexture m_guiCoin;
	public GUIViewText m_coinsText;

	public GUIView m_livesView;
	public GUIViewTexture m_guiLivesTexture;
	public GUIViewText m_livesText;

	public GUIViewTexture m_guiFlag;
	public GUIViewText m_holeText;

	public GUIViewButton m_pauseBtn;

	public GUIViewButton m_showDeathPositionsBtn;

	public GUIViewText m_shotsText;
	public GUIViewText m_scoreText;
	public GUIViewText m_parText;
	public GUIViewText m_parVal;
	public GUIViewText m_timeText;

	public GUIViewTexture m_endParTexture;
	
	public GUIViewText m_distanceText;

	public GameObject m_practiceTexurePrefab;

	/// <summary>
	/// These two flags work as a handshake with Update. ProcessToggle sets the waiting flag on the
	/// title screen while the initial tutorial has not been shown. The tracked flag latches once a
	/// HamsterTracker exists. When both are set and the tracker is gone again, the practice texture
	/// is spawned once.
	/// </summary>
	public bool m_waitingToStartPlayableTitle = false;
	public bool m_hasTrackedHamster = false;

	/// <summary>
	/// Grey textures are shown while an item button's input is off, and colour textures while it is
	/// on; the ButtonEnabled methods swap between them.
	/// </summary>
	public Texture m_greyJal;
	public Texture m_greyRocket;
	public Texture m_greyParachute;
	public Texture m_greyGlue;

	public Texture m_colorJal;
	public Texture m_colorRocket;
	public Texture m_colorParachute;
	public Texture m_colorGlue;

	public GUIViewTexture m_leftFlagIndicator;
	public GUIViewTexture m_rightFlagIndicator;

	// Disables button when coming back from the pause screen.
	bool m_jalBtnState = true;
	bool m_rocketBtnState = true;
	bool m_parachuteBtnState = true;
	bool m_glueBtnState = true;

	/// <summary>
	/// Shadow copies cached on first use by the time and distance setters and toggles, so
	/// GetComponent runs only once for each.
	/// </summary>
	GUIViewText m_timeTextDark = null;
	GUIViewText m_distanceTextDark = null;

	/// <summary>
	/// Seconds counted down in Update after GameEnded turns true. At 0.016 s per frame, 7.0 runs
	/// out after about 438 frames, and then the tally screen starts.
	/// </summary>
	private float m_endGameTimer = 7.0f;

	protected override void ProcessToggle()
	{
		// Outside the editor, the death-positions button is disabled each time the HUD is shown.
		if (Toggle && !Application.isEditor && m_showDeathPositionsBtn != null)
		{
			m_showDeathPositionsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
		}

		if (m_isMinigame)
		{
			if (VMManager.GetInstance() != null)
			{
				VMManager.GetInstance().ChangeStateToPlaying();
			}
		}
		else if (Toggle && !m_isMinigame)
		{
			if (StatManager.GetInstance() != null)
			{
				// The lives readout is visible only when the whole course is being played.
				m_livesView.Toggle = StatManager.GetInstance().GetWholeCourseSelected();
			}
		}

		if (Toggle == true && !m_isMinigame)
		{
			GameManager.GetInstance().TimerEnabled(true);

			// Both indicators start hidden; the FlagOff methods show one of them later.
			m_leftFlagIndicator.Toggle = false;
			m_rightFlagIndicator.Toggle = false;

			if(GameManager.GetInstance().IsTitleScreen())
			{
				// The title screen shows the coin readout and nothing else.
				DisableAllHUD();
				ToggleGUICoinsObjects(true);

				if(!StatManager.GetInstance().HasShownInitialTutorial())
				{
					// Delay until we have tracked a Hamster after waiting for the tutorial to close
					m_waitingToStartPlayableTitle = true;
					m_hasTrackedHamster = false;
				}
			}
			else
			{
				// For each item whose field count is zero, the matching ButtonEnabled(false) is
				// called. That call hides the button if GameManager's getter also reports zero or
				// less, and otherwise greys it out.
				if (GameManager.GetInstance().m_numberOfParachutes == 0)
				{
					ParachuteButtonEnabled(false);
				}
				if (GameManager.GetInstance().m_numberOfJalapenos == 0)
				{
					JalapenoButtonEnabled(false);
				}
				if (GameManager.GetInstance().m_numberOfRockets == 0)
				{
					RocketButtonEnabled(false);
				}
				if (GameManager.GetInstance().m_numberOfGlues == 0)
				{
					GlueButtonEnabled(false);
				}
            }
        }
    }

    // Use this for initialization
    void Start()
	{
	}

	/// <summary>
	/// FlagInFrame, FlagOffLeft and FlagOffRight keep at most one indicator visible, and they
	/// change nothing while the HUD is hidden.
	/// </summary>
	public void FlagInFrame()
	{
		if (Toggle)
		{
			m_leftFlagIndicator.Toggle = false;
			m_rightFlagIndicator.Toggle = false;
		}
	}

	public void FlagOffLeft()
	{
		if (Toggle)
		{
			m_leftFlagIndicator.Toggle = true;
			m_rightFlagIndicator.Toggle = false;
		}
	}

	public void FlagOffRight()
	{
		if (Toggle)
		{
			m_leftFlagIndicator.Toggle = false;
			m_rightFlagIndicator.Toggle = true;
		}
	}

	public void ShowFlythroughItems()
	{
		ToggleHoleObjects(true);
		ToggleParText(true);
	}

	void Update()
	{
		if(HamsterTracker.GetInstance() != null)
		{
			// Latches true and is never cleared here, so a tracker seen once counts for the
			// title-screen handshake.
			m_hasTrackedHamster = true;
		}

		if(m_waitingToStartPlayableTitle && m_hasTrackedHamster)
		{
			// The tracker was seen earlier and is now gone. Clearing the waiting flag makes the
			// practice texture spawn only once.
			if(HamsterTracker.GetInstance() == null)
			{
				m_waitingToStartPlayableTitle = false;
				DelayStartTitleScreenGame();
			}
		}

		if (!m_isMinigame && GameManager.GetInstance() != null && GameManager.GetInstance().GameEnded())
		{
			m_endGameTimer -= Time.deltaTime;

			if (m_endGameTimer < 0.0f)
			{
				// Reached only after the countdown passes below zero; the camera moves first, then
				// the controller switches and the tally starts.
				FollowCamera.GetInstance().MoveToTallyPos();

				SwitchToTallyScreen();
				TallyScreenController.GetInstance().StartTally();
			}
		}
	}

	public void SpawnEndTexture(Texture texture)
	{
		// Clones the m_endParTexture template at the template's position and parents the clone
		// beside the HUD. The template itself is left unchanged.
		GUIViewTexture t = (GUIViewTexture)GameObject.Instantiate(m_endParTexture, m_endParTexture.transform.position, Quaternion.identity);
		t.transform.parent = this.transform.parent.transform;
		t.ViewTexture = texture;
		t.Toggle = true;
	}

	public void DisableHUD(GUIViewButton button)
	{
		// Deactivates the whole GUIViewCore object, not just this view.
		GUIViewCore.Instance.gameObject.SetActive(false);
	}

	public void ShowScoreCard(GUIViewButton button)
	{
		// Both branches save the item button input states first, so RestoreHUDState can reapply
		// them when play resumes.
		if(StatManager.GetInstance().GetWholeCourseSelected())
		{
			SaveHUDState();
			GUIViewCore.Instance.SwitchController("ScoreCard");
		}
		else
		{
			SaveHUDState();
			GUIViewCore.Instance.SwitchController("PauseScreen");
		}
	}

	public void ShowMinigamePause(GUIViewButton button)
	{
		// Unlike ShowScoreCard, this does not save the button states.
		GUIViewCore.Instance.SwitchController("PauseScreen");
	}

	public void EnableParachute(GUIViewButton button)
	{
		// Shows the decremented count, for example "x2". If GetNumParachutes then reports zero or
		// less, the button is hidden instead of greyed.
		int count = GameManager.GetInstance().DecrementParachuteCount();
		GetInstance().SetGUIParachuteText("x" + count);
		GameManager.GetInstance().UseParachuteCam();
		GetInstance().ParachuteButtonEnabled(false);
	}

	public void EnableJalapeno(GUIViewButton button)
	{
		// The button is turned off before the effect starts. No count is decremented in this
		// handler.
		GetInstance().JalapenoButtonEnabled(false);
		if(Putting.GetInstance() != null)
		{
			// The static flag is set only when a Putting instance exists.
			Putting.m_jalapenoEnabled = true;
		}
		
		JalapenoController.GetInstance().EnableJalapeno(true);
	}

	public void EnableRocket(GUIViewButton button)
	{
		GetInstance().RocketButtonEnabled(false);
		RocketItem.GetInstance().EnableRocketBoost(true);
	}

	public void EnableGlue(GUIViewButton button)
	{
		// Same order as EnableParachute: decrement, show the count, start the effect, then update
		// the button.
		int count = GameManager.GetInstance().DecrementGlueCount();
		GetInstance().SetGUIGlueText("x" + count);		
		StopItem.GetInstance().EnableGlue(true);
		GetInstance().GlueButtonEnabled(false);
	}

	public void EnableUseLife(GUIViewButton button)
	{
		HamsterLife.GetInstance().AddLife();
	}

	public void ShowDeathPositions(GUIViewButton button)
	{
		// Positions are drawn only in the editor, but the button hides itself on every press.
		if (Application.isEditor && DeathInfo.Instance != null)
		{
			DeathInfo.Instance.ShowDeathPositions();
		}

		button.gameObject.SetActive(false);
	}

	public GUIViewText GetGUIScoreText()
	{
		return m_scoreText;
	}

	public void SetGUIParachuteText(string newText)
	{
		// The chained assignment puts the same string into the dark shadow and the main text.
		m_parachuteText.DisplayText = m_parachuteText.GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
	}

	public void SetGUIJalText(string newText)
	{
		m_jalText.DisplayText = m_jalText.GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
	}

	public void SetGUIRocketText(string newText)
	{
		m_rocketText.DisplayText = m_rocketText.GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
	}

	public void SetGUIGlueText(string newText)
	{
		m_glueText.DisplayText = m_glueText.GetComponent<TextReaction>().GetDarkText().DisplayText = newText;
	}

	public GUIViewText GetGUICoinsText()
	{
		return m_coinsText;
	}

	public GUIViewText GetGUIDistText()
	{
		return m_distanceText;
	}

	public void SetGUIDistText(string dist)
	{
		// Using the distance as an example: since I centered the dark text, I can't just override the font 
		// background color. Since overlaying multiple versions can get quite expensive in terms of draw/batch calls managers,
		// Instead I keep the child dark shadow version in sync with the parent as a workaround.
		if(m_distanceTextDark == null)
		{
			// Fetched once; later calls and ToggleGUIDistObjects reuse the cached copy.
			m_distanceTextDark = m_distanceText.GetComponent<TextReaction>().GetDarkText();
		}

		m_distanceText.DisplayText = m_distanceTextDark.DisplayText = dist;
	}

	public void SetTimeText(string time)
	{
		// See SetGUIDistText comments
		if(m_timeTextDark == null)
		{
			m_timeTextDark = m_timeText.GetComponent<TextReaction>().GetDarkText();
		}
		m_timeText.DisplayText = m_timeTextDark.DisplayText = time;
	}

	public void ToggleGUICoinsObjects(bool val)
	{
		m_guiCoin.Toggle = val;
		m_coinsText.Toggle = m_coinsText.GetComponent<TextReaction>().GetDarkText().Toggle = val;
	}

	public void ToggleGUIDistObjects(bool val)
	{
		// See SetGUIDistText comments
		if (m_distanceTextDark == null)
		{
			m_distanceTextDark = m_distanceText.GetComponent<TextReaction>().GetDarkText();
		}

		m_distanceText.Toggle = m_distanceTextDark.Toggle = val;
	}

	public void ToggleTimeText(bool val)
	{
		// See SetGUIDistText comments
		if(m_timeTextDark == null)
		{
			m_timeTextDark = m_timeText.GetComponent<TextReaction>().GetDarkText();
		}
		m_timeText.Toggle = m_timeTextDark.Toggle = val;
	}

	public void ToggleShotsText(bool val)
	{
		// Shots and score readouts are always shown and hidden together.
		m_shotsText.Toggle = m_shotsText.GetComponent<TextReaction>().GetDarkText().Toggle = val;
		m_scoreText.Toggle = m_scoreText.GetComponent<TextReaction>().GetDarkText().Toggle = val;
	}

	public void ToggleParText(bool val)
	{
		m_parText.Toggle = m_parText.GetComponent<TextReaction>().GetDarkText().Toggle = val;
		m_parVal.Toggle = m_parVal.GetComponent<TextReaction>().GetDarkText().Toggle = val;
	}

	public void ToggleHoleObjects(bool val)
	{
		m_holeText.Toggle = m_holeText.GetComponent<TextReaction>().GetDarkText().Toggle = val;
        m_guiFlag.Toggle = val;
	}

	public void ToggleLivesObjects(bool val)
	{
		// Passing true shows the lives only when the whole course is selected; passing false
		// always hides them.
		if (val)
		{
			val = StatManager.GetInstance().GetWholeCourseSelected();
		}

		m_guiLivesTexture.Toggle = val;
		m_livesText.Toggle = m_livesText.GetComponent<TextReaction>().GetDarkText().Toggle = val;
	}

	public void DisableAllHUD()
	{
		// Hides the item buttons. The ButtonEnabled(false) calls that follow also switch off their
		// input and grey them, so they stay inactive when shown again.
		m_jalBtn.Toggle = false;
		m_rocketBtn.Toggle = false;
		m_parachuteBtn.Toggle = false;
		m_glueBtn.Toggle = false;

		JalapenoButtonEnabled(false);
		RocketButtonEnabled(false);
		ParachuteButtonEnabled(false);
		GlueButtonEnabled(false);

		PauseButtonEnabled(false);

		ToggleGUICoinsObjects(false);
		ToggleHoleObjects(false);
		ToggleLivesObjects(false);
		ToggleParText(false);
		ToggleShotsText(false);
		ToggleTimeText(false);
	}

	public void SetParTexture(GUIViewTexture texture)
	{
	}

	public GUIViewTexture GetGUICoinTexture()
	{
		return m_guiCoin;
	}
	
	public GUIViewText GetGUILivesText()
	{
		return m_livesText;
	}

	public void PauseButtonEnabled(bool val)
	{
		m_pauseBtn.Toggle = val;
	}

	public void PauseButtonInputEnabled(bool val)
	{
		m_pauseBtn.InputEnabled = val;
	}

	/// <summary>
	/// A count of zero or less hides the button and leaves its input state alone. Otherwise input
	/// follows val, and enabling restarts its GUIViewAnimation each call, with no check for an
	/// unchanged state.
	/// </summary>
	public void ParachuteButtonEnabled(bool val)
	{
		if(GameManager.GetInstance().GetNumParachutes() <= 0)
		{
			m_parachuteBtn.Toggle = false;
		}
		else
		{
			m_parachuteBtn.InputEnabled = val;
			if (!val)
			{
				m_parachuteTexture.guiTexture.texture = m_greyParachute;
			}
			else
			{
				m_parachuteTexture.GetComponent<GUIViewAnimation>().Toggle = true;
				m_parachuteTexture.guiTexture.texture = m_colorParachute;
			}
		}
	}

	public void JalapenoButtonEnabled(bool val)
	{
		if (GameManager.GetInstance().GetNumJalapenos() <= 0)
		{
			m_jalBtn.Toggle = false;
		}
		else
		{
			// Forced off while a movie is being made or while parachuting, whatever val was.
			if (GameManager.GetInstance().GetIsMakingMovie() || Parachute.m_isParachuting) //If making a movie or in Parachute
			{
				val = false;
			}
			// Updated only when the state actually changes, so repeated enable calls do not
			// restart the animation.
			if (m_jalBtn.InputEnabled != val)
			{
				m_jalBtn.InputEnabled = val;
				if (!val)
				{
					m_jalTexture.guiTexture.texture = m_greyJal;
				}
				else
				{
					m_jalTexture.GetComponent<GUIViewAnimation>().Toggle = true;
					m_jalTexture.guiTexture.texture = m_colorJal;
				}
			}
		}
	}

	public void RocketButtonEnabled(bool val)
	{
		if (GameManager.GetInstance().GetNumRockets() <= 0)
		{
			m_rocketBtn.Toggle = false;
		}
		else
		{
			// Same as the jalapeno case, but only a movie forces the button off.
			if (GameManager.GetInstance().GetIsMakingMovie()) //If making a movie
			{
				val = false;
			}

			if (m_rocketBtn.InputEnabled != val)
			{
				m_rocketBtn.InputEnabled = val;
				if (!val)
				{
					m_rocketTexture.guiTexture.texture = m_greyRocket;
				}
				else
				{
					m_rocketTexture.GetComponent<GUIViewAnimation>().Toggle = true;
					m_rocketTexture.guiTexture.texture = m_colorRocket;
				}
			}
		}
	}

	/// <summary>
	/// Like the others, but enabling only swaps the texture and starts no animation.
	/// </summary>
	public void GlueButtonEnabled(bool val)
	{
		if (GameManager.GetInstance().GetNumGlues() <= 0)
		{
			m_glueBtn.Toggle = false;
		}
		else
		{
			if (GameManager.GetInstance().GetIsMakingMovie()) //If making a movie
			{
				val = false;
			}
			m_glueBtn.InputEnabled = val;
			if (!val)
			{
				m_glueTexture.guiTexture.texture = m_greyGlue;
			}
			else
			{
				m_glueTexture.guiTexture.texture = m_colorGlue;
			}
		}
	}

	public void SwitchToEndHUD()
	{
		GUIViewCore.Instance.SwitchController("EndGameViewController");
	}

	public void SwitchToTallyScreen()
	{
		GUIViewCore.Instance.SwitchController("TallyScreenController");
	}

	public void SaveHUDState()
	{
		// Records only the input flags. Visibility and counts are read fresh when the states are
		// restored.
		m_parachuteBtnState = m_parachuteBtn.InputEnabled;
		m_jalBtnState = m_jalBtn.InputEnabled;
		m_rocketBtnState = m_rocketBtn.InputEnabled;
		m_glueBtnState = m_glueBtn.InputEnabled;
	}

	public void RestoreHUDState()
	{
		// Restoring goes back through the ButtonEnabled methods, so count, movie and parachute
		// checks apply again. For example, a jalapeno saved as enabled comes back greyed while
		// parachuting.
		ParachuteButtonEnabled(m_parachuteBtnState);
		JalapenoButtonEnabled(m_jalBtnState);
		RocketButtonEnabled(m_rocketBtnState);
		GlueButtonEnabled(m_glueBtnState);
	}

	protected void Awake()
	{
		m_instance = this;
	}

	public void SetHoleData()
	{
		// Extracts the number from the level name.
		string str = Application.loadedLevelName;
		int holeNum, holeParExpected;
		// Reads only the last character of the scene name, so "Water3" gives hole 3. A name that
		// does not end in a digit makes int.Parse throw.
		holeNum = int.Parse(str[str.Length - 1].ToString());

		if (!GameManager.GetInstance().IsTitleScreen())
		{
			// The expected par comes back from StatManager as a string and is parsed to an int.
			holeParExpected = int.Parse(StatManager.GetInstance().GetHoleParExpected(Application.loadedLevelName));

			if (GameManager.GetInstance() != null 
				&& !GameManager.GetInstance().IsTitleScreen())
            {
				m_holeText.GetComponent<TextReaction>().GetDarkText().DisplayText = m_holeText.DisplayText = string.Empty + holeNum;
				m_parVal.GetComponent<TextReaction>().GetDarkText().DisplayText = m_parVal.DisplayText = string.Empty + holeParExpected;

				SetGUIJalText("x" + GameManager.GetInstance().m_numberOfJalapenos);
				SetGUIRocketText("x" + GameManager.GetInstance().m_numberOfRockets);
				SetGUIGlueText("x" + GameManager.GetInstance().m_numberOfGlues);
				SetGUIParachuteText("x" + GameManager.GetInstance().m_numberOfParachutes);
			}
		}

		// Runs on the title screen too, so the coin total is always refreshed.
		GetInstance().GetGUICoinsText().GetComponent<TextReaction>().GetDarkText().DisplayText = GetInstance().GetGUICoinsText().DisplayText = string.Empty + StatManager.GetInstance().GetCoinCount();
	}

	public static HUD GetInstance()
	{
		return m_instance;
	}

	void DelayStartTitleScreenGame()
	{
		// Spawns the practice prefab at the origin under the HUD's parent, then attaches it to the
		// GUI core at point-space origin.
		GameObject t = (GameObject)GameObject.Instantiate(m_practiceTexurePrefab, Vector3.zero, Quaternion.identity);
		t.transform.parent = GetInstance().transform.parent.transform;

		t.GetComponent<GUIViewTexture>().Parent = GUIViewCore.Instance;
		t.GetComponent<GUIViewTexture>().LocalPositionInPointSpace = Vector2.zero;
	}
}
