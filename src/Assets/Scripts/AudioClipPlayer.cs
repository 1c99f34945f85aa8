using UnityEngine;

//Plays its GameObject's named sounds: each sound is an AudioSource on it or its children whose clip has the sound's name.
//Names ending in _Loop loop, names ending in _Once play once.
public class AudioClipPlayer : MonoBehaviour
{
	public void PlaySound(string soundName)
	{
		AudioSource source = FindSound(soundName);
		if(source == null || !enabled)
		{
			return;
		}
		if(soundName.EndsWith("_Loop"))
		{
			source.loop = true;
		}
		else if(soundName.EndsWith("_Once"))
		{
			source.loop = false;
		}
		source.volume = PlayerPrefs.GetFloat("SFXVolume", 1.0f);
		source.Play();
	}

	public void StopSound(string soundName)
	{
		AudioSource source = FindSound(soundName);
		if(source != null)
		{
			source.Stop();
		}
	}

	public void AdjustSoundPitch(string soundName, float pitchOffset)
	{
		AudioSource source = FindSound(soundName);
		if(source != null)
		{
			source.pitch = 1.0f + pitchOffset;
		}
	}

	private AudioSource FindSound(string soundName)
	{
		foreach(AudioSource source in GetComponentsInChildren<AudioSource>(true))
		{
			if(source.clip != null && source.clip.name == soundName)
			{
				return source;
			}
		}
		Debug.LogWarning(name + " has no sound " + soundName);
		return null;
	}
}
