/*
 * Destroys its GameObject once the attached AudioSource stops playing, after first seeing it play,
 * unless the serialized flag allows destruction without that.
 */
using UnityEngine;

public class DestroySoundWhenFinished : MonoBehaviour {
	
	bool m_didPlay = false;
	
    [SerializeField] private bool m_destroyEvenIfNotPlayed = false;
    private bool DestroyEvenIfNotPlayed { get { return m_destroyEvenIfNotPlayed; } }

	void Update () {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource != null)
        {
            if (!m_didPlay && audioSource.isPlaying)
            {
                m_didPlay = true;
            }
            // With the flag set, a source that is idle is destroyed on the first frame.
            if (m_didPlay || DestroyEvenIfNotPlayed)
            {
                if (!audioSource.isPlaying)
                {
                    Destroy(gameObject);
                }
            }
        }
	}
}
