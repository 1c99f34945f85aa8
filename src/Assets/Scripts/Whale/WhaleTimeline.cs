/*
 * Drives a whale cutscene. It splits one animation clip into five looping frame-range cuts and
 * starts the first. The other methods switch to later cuts, play named whale sounds, start or stop
 * tail and firework particles, spawn an exit splash, and report the finished sequence to
 * HoleController.
 */
using UnityEngine;

public class WhaleTimeline : MonoBehaviour
{
    public GameObject m_fireworksObj;
    public GameObject m_splashExitPrefab;
    public Animation m_animatedObject;
    public Transform m_splashExitTransform;
    public ParticleSystem m_dripParticle;
    public ParticleSystem[] m_tailParticles;

    private AudioClipPlayer m_audioClipPlayer;

	// Use this for initialization
	void Start ()
    {
        m_audioClipPlayer = GetComponent<AudioClipPlayer>();
        // The frame ranges cut the clip into five consecutive sections, with two unused frames
        // between each pair. Every cut loops, so it repeats until a PlayCut method switches to
        // another.
        m_animatedObject.AddClip(m_animatedObject.clip, "Cut1", 0, 248);
        m_animatedObject.AddClip(m_animatedObject.clip, "Cut2", 251, 369);
        m_animatedObject.AddClip(m_animatedObject.clip, "Cut3", 372, 457);
        m_animatedObject.AddClip(m_animatedObject.clip, "Cut4", 460, 588);
        m_animatedObject.AddClip(m_animatedObject.clip, "Cut5", 591, 1000);

        m_animatedObject["Cut1"].wrapMode = WrapMode.Loop;
        m_animatedObject["Cut2"].wrapMode = WrapMode.Loop;
        m_animatedObject["Cut3"].wrapMode = WrapMode.Loop;
        m_animatedObject["Cut4"].wrapMode = WrapMode.Loop;
        m_animatedObject["Cut5"].wrapMode = WrapMode.Loop;
        m_animatedObject.Play("Cut1");
	}

    void SequenceComplete()
    {
        // Requires a HoleController instance to exist when the sequence ends.
        HoleController.GetInstance().FinalCameraSequenceComplete();
    }

    void SpawnExitSplash()
    {
        // The splash object is removed after 5 s; the drip particles and the splash sound start
        // with it.
        GameObject splash = Instantiate(m_splashExitPrefab, m_splashExitTransform.position, Quaternion.identity) as GameObject;
        Destroy(splash, 5.0f);
        m_dripParticle.Play();
        m_audioClipPlayer.PlaySound("WhaleSplash_Once");
    }

    void WhaleFinSound()
    {
        m_audioClipPlayer.PlaySound("WhaleFin_Once");
    }

    void WhaleLaughSound()
    {
        m_audioClipPlayer.PlaySound("WhaleLaugh_Once");
    }

    void WhaleTailSound()
    {
        m_audioClipPlayer.PlaySound("WhaleTail_Once");
        // Deactivates the whole fireworks object along with the tail sound.
        m_fireworksObj.SetActive(false);
    }

    void WhaleCallSound()
    {
        m_audioClipPlayer.PlaySound("WhaleCall_Once");
        // Both follow-ups are scheduled together, so the high call (0.1 to 0.2 s) always plays
        // before the low call (0.25 to 0.3 s).
        Invoke("WhaleCallLow", Random.Range(0.25f, 0.3f));
        Invoke("WhaleCallHigh", Random.Range(0.1f, 0.2f));
    }

    void WhaleCallLow()
    {
        m_audioClipPlayer.PlaySound("WhaleCallLow_Once");
    }

    void WhaleCallHigh()
    {
        m_audioClipPlayer.PlaySound("WhaleCallHigh_Once");
    }

    void StopFireworks()
    {
        // GetComponentsInChildren skips inactive objects by default. This therefore stops systems
        // only while m_fireworksObj is still active, before WhaleTailSound hides it.
        ParticleSystem[] particles = m_fireworksObj.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; ++i )
        {
            particles[i].Stop();
        }
    }

    void StopTailParticles()
    {
        // Stops every tail system in array order; StartTailParticles plays the same set again.
        for (int i = 0; i < m_tailParticles.Length; ++i )
        {
            m_tailParticles[i].Stop();
        }
    }

    void StartTailParticles()
    {
        for (int i = 0; i < m_tailParticles.Length; ++i )
        {
            m_tailParticles[i].Play();
        }
    }

    void PlayCut2()
    {
        m_animatedObject.Play("Cut2");
    }

    void PlayCut3()
    {
        m_animatedObject.Play("Cut3");
    }

    void PlayCut4()
    {
        m_animatedObject.Play("Cut4");
    }

    void PlayCut5()
    {
        m_animatedObject.Play("Cut5");
    }
	// Update is called once per frame
	void Update ()
    {
	}
}
