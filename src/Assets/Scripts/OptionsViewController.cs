/*
 * Runs the options screen. Button handlers flip the mirror and gore preferences through
 * PlayerPrefsX and update their status labels, and slider events pass volumes to AudioManager.
 * Awake registers the static instance and subscribes the slider events. Start then loads the saved
 * settings into the sliders and labels.
 */
using UnityEngine;

public class OptionsViewController : GUIViewButtonEventList 
{
	public GUIViewSliderBar m_sfxSlider;
	public GUIViewSliderBar m_musicSlider;
	public GUIViewText m_flipStatus;
	public GUIViewText m_goreStatus;
	public GUIView m_goreView;
	private AudioClipPlayer m_player;
	
	private static OptionsViewController m_instance = null;
	public static OptionsViewController GetInstance()
	{
		return m_instance;
	}
	
	public void Back (GUIViewButton button)
	{
		m_player.PlaySound("Select_Once");
	  MonoSingleton<GUIViewCore>.Instance.SwitchController("SelectCourseController");	
	}
	
	public void ToggleFlip (GUIViewButton button)
	{
		m_player.PlaySound("Select_Once");
		// Inverts the stored flag, which defaults to true. The label shows the opposite of the
		// stored value: mirroring true reads "Off", matching Start.
		bool mirroring = (PlayerPrefsX.GetBool("MirrorHorizontal", true) == false) ? true : false;
		
		PlayerPrefsX.SetBool("MirrorHorizontal", mirroring);
		
		if(mirroring)
		{
			m_flipStatus.DisplayText = "Off";
		}
		
		else
		{
			m_flipStatus.DisplayText = "On";
		}
	}
	
	public void ToggleGore (GUIViewButton button)
	{
		m_player.PlaySound("Select_Once");
		// Here, unlike mirroring, the label matches the stored flag directly.
		bool gore = (PlayerPrefsX.GetBool("ViolenceEnabled") == false) ? true : false;
		
		PlayerPrefsX.SetBool("ViolenceEnabled", gore);
		
		if(gore)
		{
			m_goreStatus.DisplayText = "On";
		}
		
		else
		{
			m_goreStatus.DisplayText = "Off";
		}
	}
	
	public void SFXVolumeChanged()
	{
		AudioManager.GetInstance().SetSFXVolume(m_sfxSlider.ValueFractional);
		// The test sound plays only when the SFX slider is released, while music volume also
		// updates during dragging through OnManipulateEvent.
		m_player.PlaySound("Select_Once");
	}
	
	public void MusicVolumeChanged()
	{
		AudioManager.GetInstance().SetMusicVolume(m_musicSlider.ValueFractional);
	}
	
	protected override void ProcessToggle()
	{
		if(Toggle)
		{
			// Whenever this view is toggled on, the gore row is shown only if it has been
			// purchased.
			m_goreView.Toggle = PlayerPrefsX.GetBool("GorePurchased");
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		m_instance = this;
		m_player = GetComponent<AudioClipPlayer>();
		m_sfxSlider.OnFinishedEvent += SFXVolumeChanged;
		m_musicSlider.OnFinishedEvent += MusicVolumeChanged;
		m_musicSlider.OnManipulateEvent += MusicVolumeChanged;
	}
	
	void Start()
	{
	    // With no saved value, both sliders start at full volume, 1.0.
	    m_sfxSlider.SetSliderFractionalAmount(PlayerPrefs.GetFloat("SFXVolume", 1.0f));
		m_musicSlider.SetSliderFractionalAmount(PlayerPrefs.GetFloat("MusicVolume", 1.0f));
		
		if(PlayerPrefsX.GetBool("MirrorHorizontal", true) == true)
		{
			m_flipStatus.DisplayText = "Off";
		}
		
		else
		{
			m_flipStatus.DisplayText = "On";
		}
		
		if(PlayerPrefsX.GetBool("ViolenceEnabled") == true)
		{
			m_goreStatus.DisplayText = "On";
		}
		
		else
		{
			m_goreStatus.DisplayText = "Off";
		}
		
		// Hides the gore row at start when it has not been purchased.
		if(!PlayerPrefsX.GetBool("GorePurchased"))
		{
			m_goreView.Toggle = false;
		}
	}
}
