using UnityEngine;

//Plays the music on its AudioSource and keeps the player's volumes (0..1) in PlayerPrefs, where the options screen reads
//them back. AudioClipPlayer plays its sounds at the SFX volume.
public class AudioManager : MonoBehaviour
{
	private static AudioManager m_instance = null;

	public static AudioManager GetInstance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;
		audio.volume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
	}

	public void StopMusic()
	{
		audio.Stop();
	}

	public void SetSFXVolume(float volume)
	{
		PlayerPrefs.SetFloat("SFXVolume", volume);
	}

	public void SetMusicVolume(float volume)
	{
		audio.volume = volume;
		PlayerPrefs.SetFloat("MusicVolume", volume);
	}
}
