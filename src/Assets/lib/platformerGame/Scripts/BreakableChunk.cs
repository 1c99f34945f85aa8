/*
 * A debris piece. SetCenterForce launches it away from a center point with a random spin, and it
 * then lives for a random time, fades its tint and trail, and destroys itself. If an object named
 * sea was found, each frame it checks the water height and turns into a splash once it drops
 * below. Fast collisions play a sound and spawn impact particles.
 */
using UnityEngine;

public class BreakableChunk : MonoBehaviour
{
    public GameObject m_mesh;

    public float m_minLife = 4.0f;
    public float m_maxLife = 5.0f;

    public float m_trailFadeTime;
    public ParticleSystem m_trailEffectPrefab;

    public Transform m_trailTransform;

    public ParticleSystem m_collisionEffectPrefab;

    public float m_fadeTime = 1.0f;

    public float m_angularVelocity = 20.0f;

    public Vector3 m_angularVelocityWeight = Vector3.one;

    public GameObject m_waterSplashPrefab;

    private AudioClipPlayer m_audioClipPlayer;

    Vector3 m_centerPos = Vector3.zero;
    float m_life;
    float m_activeTime;
    float m_fadeStartTime;
    float m_force;
    float m_trailEmitRate;

    ParticleSystem m_currentTrail;
    /// <summary>
    /// Shared by all chunks: the ocean lookup happens once, and m_hasOcean turns false for every
    /// later chunk if no object named sea exists.
    /// </summary>
    static ModifyVerts m_oceanVerts;
	
    public void SetCenterForce(Vector3 centerPos, float force)
    {
	m_centerPos = centerPos;
        m_force = force;

        m_audioClipPlayer = gameObject.GetComponent<AudioClipPlayer>();

        Vector3 dir = transform.position - m_centerPos;
        dir.Normalize();

        rigidbody.AddForce(dir * m_force, ForceMode.Impulse);

        // Each weight is clamped to 0..1, so 0 stops spin about that axis and 1 allows up to plus
        // or minus m_angularVelocity.
        m_angularVelocityWeight.x = Mathf.Clamp(m_angularVelocityWeight.x, 0.0f, 1.0f);
        m_angularVelocityWeight.y = Mathf.Clamp(m_angularVelocityWeight.y, 0.0f, 1.0f);
        m_angularVelocityWeight.z = Mathf.Clamp(m_angularVelocityWeight.z, 0.0f, 1.0f);

        Vector3 angularVelocity;
        angularVelocity.x = Random.Range(-m_angularVelocity, m_angularVelocity) * m_angularVelocityWeight.x;
        angularVelocity.y = Random.Range(-m_angularVelocity, m_angularVelocity) * m_angularVelocityWeight.y;
        angularVelocity.z = Random.Range(-m_angularVelocity, m_angularVelocity) * m_angularVelocityWeight.z;

        rigidbody.AddTorque(angularVelocity, ForceMode.Impulse);

        m_life = Random.Range(m_minLife, m_maxLife);

        // Fading starts m_fadeTime before the end of life; with life 4.5 and fade 1 it starts at
        // 3.5.
        m_fadeStartTime = m_life - m_fadeTime;
        // A trail is made only once, so later calls reuse it. Its starting emission rate is saved
        // for the fade.
        if (m_trailEffectPrefab != null && m_currentTrail == null)
        {
            if (m_trailTransform != null)
            {
                m_currentTrail = Instantiate(m_trailEffectPrefab, m_trailTransform.position, m_trailTransform.rotation) as ParticleSystem;
            }
            else
            {
                m_currentTrail = Instantiate(m_trailEffectPrefab, transform.position, transform.rotation) as ParticleSystem;
            }

            m_currentTrail.transform.parent = transform;
            m_trailEmitRate = m_currentTrail.emissionRate;
        }
    }

    void Start()
    {
        // only find in case... there's no ocean matters
        if (m_oceanVerts == null&& m_hasOcean == true)
        {
            GameObject oceanObject = GameObject.Find("sea");
            if(oceanObject!=null)
                 m_oceanVerts = oceanObject.GetComponent<ModifyVerts>();
            else
                m_hasOcean = false;
        }

    }

    static bool m_hasOcean = true;


    void Update()
    {
	m_activeTime += Time.deltaTime;

        // self-destruct!
        if (m_hasOcean)
        {
            // Update reads m_oceanVerts whenever m_hasOcean is still true, so this relies on Start
            // having found the sea. Water above the chunk's y means it is submerged.
            float heightDiff =  m_oceanVerts.GetWaterHeight_External(transform.position.x, transform.position.z);
            if (heightDiff > transform.position.y)
            {
                GameObject hitWaterEffect = Instantiate(m_waterSplashPrefab, transform.position, Quaternion.identity) as GameObject;

                Destroy(hitWaterEffect, 3.0f);
                Destroy(gameObject);
            }

        }

        if (m_currentTrail != null && m_activeTime > m_trailFadeTime)
        {
            // Mathf.Lerp clamps t, so emission falls to 0 over m_fadeTime seconds after
            // m_trailFadeTime and then stays at 0.
            float t = (m_activeTime - m_trailFadeTime) / m_fadeTime;
            m_currentTrail.emissionRate = Mathf.Lerp(m_trailEmitRate, 0.0f, t);
        }

        if (m_currentTrail != null)
        {
            // With a trail, destruction waits past the life until its last particle is gone.
            if (m_activeTime > m_life)
            {
                if (m_currentTrail.particleCount == 0)
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            if (m_activeTime > m_life)
            {
                Destroy(gameObject);
            }
        }


        // fade
        Color fadeColor = Color.white;
        // Alpha reaches 0 at the end of life: with fade start 3.5 and fade 1, at 4.0 it is
        // 1-(0.5/1)=0.5.
        fadeColor.a = 1.0f - (m_activeTime - m_fadeStartTime) / m_fadeTime;// how long this frag gonna stay and fade


        foreach (Material mat in m_mesh.renderer.materials)
        {
            mat.SetColor("_TintColor", fadeColor);
        }
    }



    void OnCollisionEnter(Collision colInfo)
    {
        if (colInfo.contacts.Length > 0)
        {
            ContactPoint contact = colInfo.contacts[0];

            if (rigidbody.velocity.magnitude > 12.0f)
            {
                if (m_audioClipPlayer != null)
                {
                    m_audioClipPlayer.PlaySound("Hit_Once");
                }

                if (m_collisionEffectPrefab != null)
                {
                    Quaternion rot = Quaternion.LookRotation(contact.normal);
                    ParticleSystem hitEffect;

                    // The integer Random.Range excludes its max, so the multiplier is 1 and the
                    // count is speed times 0.2, truncated. A speed of 15 gives 3, and the 12
                    // threshold means at least 2.
                    int numEffects = (int)((Random.Range(1, 2) * rigidbody.velocity.magnitude) * 0.2f);

                    for (int i = 0; i < numEffects; ++i)
                    {
                        hitEffect = Instantiate(m_collisionEffectPrefab, contact.point, rot) as ParticleSystem;
                        Destroy(hitEffect.gameObject, hitEffect.startLifetime);
                    }

                }

            }
        }
    }
}
