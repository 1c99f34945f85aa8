/*
 * Turns the hamster's collision with an object tagged "SawBlade" or "Bisect" into a death: it
 * stops the timer, drops any parachute, spawns a gore or poof effect, points the follow camera at
 * that effect, reports the dead hamster and adds achievement progress. Which effect appears
 * depends on the violence setting, the "GorePurchased" flag and a persisted counter. Awake must
 * run before any collision, since it publishes the singleton and, with a hamster skin equipped,
 * swaps in the skin's halves and slice material.
 */
using UnityEngine;

public class HamsterCollider : MonoBehaviour {

    /* A bunch of GameObject pre-fabs that we need */
    public GameObject m_sawDeathPrefab;
    public GameObject m_hamsterPoofEffectPrefab;
    public GameObject m_hamsterGhostPrefab;
    public GameObject m_hamsterPoofEffectHintPrefab;
    public GameObject m_torsoHalfPrefab;
    public GameObject m_buttHalfPrefab;

    /// <summary>
    /// Bounds for the random impulse that pushes the two halves apart in a Bisect death;
    /// m_minAngForce and m_maxAngForce below bound the spin impulse the same way.
    /// </summary>
    public float m_minForce = 2f;
    public float m_maxForce = 10f;
    public float m_minAngForce = 5f;
    public float m_maxAngForce = 15f;
    /// <summary>
    /// Set only in Awake when a skin is equipped; the saw death then puts it on every part that
    /// uses the "SteakBone" material.
    /// </summary>
    private Material m_sliceMaterial;
    /* This is just a safe location to move the hamster if there happens to be an error */
    private Transform m_safeLoc;
    
    //Singleton Instance
    private static HamsterCollider m_instance = null;
    
    /// <summary>
    /// Returns whichever instance ran Awake last, or null if none has.
    /// </summary>
    public static HamsterCollider GetInstance()
    {
        return m_instance;
    }

    void Awake()
    {
        m_instance = this;
        if (GameManager.m_hasHamsterSkinEquipped)
        {
            m_torsoHalfPrefab = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>().torsoHalf;
            // The Bisect case reads the rigidbody of each spawned half, so the skin's halves get a
            // Rigidbody here.
            m_torsoHalfPrefab.AddComponent<Rigidbody>();
            m_buttHalfPrefab = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>().buttHalf;
            m_buttHalfPrefab.AddComponent<Rigidbody>();
            m_sliceMaterial = GameManager.GetInstance().GetHamsterSkin().GetComponent<HamsterModelObjects>().sliceMaterial;
        }
    }

    void Update()
    {
    }

    void OnCollisionEnter(Collision colInfo)
    {
        // Nothing happens during a screen transition or when Unity reports no contact point; only
        // the first contact's tag is checked, and any tag other than the two cases is ignored.
        if( !BaseScreenTransition.GetInstance().IsTransitioning() && colInfo.contacts.Length > 0)
        {
            ContactPoint contact = colInfo.contacts[0];

            switch( contact.otherCollider.tag )
            {
                case "SawBlade":
                    if (GameManager.GetInstance().IsUsingParachute() && Parachute.GetInstance() != null)
                    {
                        Parachute.GetInstance().DetachParachute();
                    }
                    GameManager.GetInstance().TimerEnabled(false);

                    // If the saw has a child named "SafePos", the shot position moves there;
                    // without one it is left as it was.
                    m_safeLoc = contact.otherCollider.gameObject.transform.FindChild( "SafePos" );
                    if( m_safeLoc != null )
                    {
                        GameManager.GetInstance().UpdateShotPos( m_safeLoc );
                    }

                    GameObject smokeCloudGO = null;

                    if (GameManager.GetInstance().IsViolenceEnabled())
                    {
                        // Create a flying hamster
                        smokeCloudGO = Instantiate( m_hamsterGhostPrefab, transform.position, Quaternion.identity ) as GameObject; 

                        // Create the hamster death
                        Vector3 deathPos = transform.position;
                        // The saw death model spawns one unit above the hamster with its rotation,
                        // while the ghost uses identity rotation.
                        deathPos.y += 1;
                        GameObject sawDeade = Instantiate ( m_sawDeathPrefab, deathPos, transform.rotation ) as GameObject;
                        if (GameManager.m_hasHamsterSkinEquipped)
                        {
                            // GetComponentsInChildren also returns the root's own Transform, so
                            // the root is checked as well.
                            Transform[] allChildren = sawDeade.gameObject.GetComponentsInChildren<Transform>();

                            foreach (Transform child in allChildren)
                            {
                                if (child.transform.renderer != null)
                                {
                                    // Reading renderer.material makes a per-object copy whose name
                                    // ends in " (Instance)", which is why the name is compared
                                    // with that suffix.
                                    if (child.transform.renderer.material.name == "SteakBone (Instance)")
                                    {
                                        child.transform.renderer.material = m_sliceMaterial;
                                    }
                                }
                            }
                        }
                        // The saw death model is removed five seconds after it spawns.
                        Destroy(sawDeade, 5.0f);
                        PlayerPrefsX.SetBool("SawShown", true);

                        // DeathAllGore gets 4 progress only once "SawShown", "SharkShown",
                        // "BisectShown" and "ShredShown" are all set, and it gets it again on
                        // every later gore death of this kind.
                        if (PlayerPrefsX.GetBool("SharkShown") && PlayerPrefsX.GetBool("BisectShown"))
                        {
                            if (PlayerPrefsX.GetBool("ShredShown"))
                            {
                                AchievementManager.GetInstance().AddAchievementProgress("DeathAllGore", 4.0f);
                            }
                        }
                    }
                    else
                    {
                        // Without violence, a player who bought gore always gets the plain poof;
                        // everyone else can also get the hint poof.
                        if (PlayerPrefsX.GetBool("GorePurchased", false))
                        {
                            // Create a hamster poof
                            smokeCloudGO = Instantiate(m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
                        }
                        else
                        {
                            //1 in 5 chance to see the hint ghost, guarantee it once every 5 times!
                            if (UnityEngine.Random.Range(0, 5) == 0 || PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
                            {
                                // Range(0, 5) returns 0 to 4, so the hint has a one in five
                                // chance. Each plain poof adds 1 to the counter: after six plain
                                // poofs in a row it reads 6, the > 5 test passes and the hint is
                                // forced.
                                PlayerPrefs.SetInt("TimesShownNormalGhost", 0);
                                // The poof effects spawn at the root object's position, not at
                                // this collider's.
                                smokeCloudGO = Instantiate(m_hamsterPoofEffectHintPrefab, transform.root.transform.position, transform.rotation) as GameObject;
                            }
                            else
                            {
                                int timesShown = PlayerPrefs.GetInt("TimesShownNormalGhost", 0);
                                PlayerPrefs.SetInt("TimesShownNormalGhost", timesShown + 1);
                                smokeCloudGO = Instantiate(m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
                            }
                        }
                    }

                    // Remember to reset the saw blade color to normal after it kills (the color of the material that is, not the object)
                    if( contact.otherCollider.gameObject.GetComponent<SawBladeMaterialSwapper>() != null )
                    {
                        // The saw is only switched to its blood look if it has a
                        // SawBladeMaterialSwapper.
                        contact.otherCollider.gameObject.GetComponent<SawBladeMaterialSwapper>().SwapToBloodSaw();
                    }

                    /* Here's the circus where we set the camera to do a sweet ass zoom */
                    FollowCamera.GetInstance().SetToSharkDeath( GameManager.GetInstance().GetCurrentCamera().transform.position, smokeCloudGO, true );

                    // With no HamsterTracker in the scene, Putting's instance is used instead, so
                    // one of the two must exist.
                    if (HamsterTracker.GetInstance() != null)
                    {
                        HamsterTracker.GetInstance().DeadHamster();
                    }
                    else
                    {
                        Putting.GetInstance().DeadHamster();
                    }

                    AchievementManager.GetInstance().AddAchievementProgress("DeathBySaw", 1f);
                    break;

                // Follows the same steps as the saw case, but with violence on it spawns two
                // flying halves in place of the saw death model.
                case "Bisect":

                    if (GameManager.GetInstance().IsUsingParachute() && Parachute.GetInstance() != null)
                    {
                        Parachute.GetInstance().DetachParachute();
                    }
                    GameManager.GetInstance().TimerEnabled(false);
                    // Every branch below assigns blastFx before the camera call uses it.
                    GameObject blastFx;

                    if (GameManager.GetInstance().IsViolenceEnabled())
                    {
                        GameObject gibTop = Instantiate(m_torsoHalfPrefab, transform.position, transform.rotation) as GameObject;
                        GameObject gibBottom = Instantiate(m_buttHalfPrefab, transform.position, transform.rotation) as GameObject;

                        Destroy(gibTop, 5.0f);
                        Destroy(gibBottom, 5.0f);

                        // The halves get opposite pushes along their forward axis. With the
                        // defaults 2 and 10, the top moves forward at 2 to 10 and the bottom moves
                        // backward at 2 to 10, so they fly apart.
                        gibTop.rigidbody.AddForce(gibTop.transform.forward * Random.Range(m_minForce, m_maxForce), ForceMode.Impulse);
                        gibBottom.rigidbody.AddForce(gibBottom.transform.forward * -Random.Range(m_minForce, m_maxForce), ForceMode.Impulse);

                        // Unity's default cap on angular velocity is 7; raising it to 50 lets the
                        // torque below spin the halves much faster.
                        gibTop.rigidbody.maxAngularVelocity = 50;
                        gibBottom.rigidbody.maxAngularVelocity = 50;

                        // Both halves spin around the hamster's right axis in the same direction,
                        // each with its own random strength.
                        gibTop.rigidbody.AddTorque(transform.right * Random.Range(m_minAngForce, m_maxAngForce), ForceMode.Impulse);
                        gibBottom.rigidbody.AddTorque(transform.right * Random.Range(m_minAngForce, m_maxAngForce), ForceMode.Impulse);
                        // The ghost spawned here is the object the camera zooms to.
                        blastFx = Instantiate(m_hamsterGhostPrefab, transform.position, Quaternion.identity) as GameObject;
                        // Marks the bisect gore as seen for the DeathAllGore check, as in the saw
                        // case.
                        PlayerPrefsX.SetBool("BisectShown", true);

                        if (PlayerPrefsX.GetBool("SawShown") && PlayerPrefsX.GetBool("SharkShown"))
                        {
                            if (PlayerPrefsX.GetBool("ShredShown"))
                            {
                                AchievementManager.GetInstance().AddAchievementProgress("DeathAllGore", 4.0f);
                            }
                        }
                    }
                    else
                    {
                        if (PlayerPrefsX.GetBool("GorePurchased", false))
                        {
                            blastFx = Instantiate(m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
                        }
                        else
                        {
                            //1 in 5 chance to see the hint ghost, guarantee it once every 5 miss!
                            if (UnityEngine.Random.Range(0, 5) == 0 || PlayerPrefs.GetInt("TimesShownNormalGhost", 0) > 5)
                            {
                                // Uses the same persisted counter as the saw case, so plain poofs
                                // from both kinds of death count toward the forced hint.
                                PlayerPrefs.SetInt("TimesShownNormalGhost", 0);
                                blastFx = Instantiate(m_hamsterPoofEffectHintPrefab, transform.root.transform.position, transform.rotation) as GameObject;
                            }
                            else
                            {
                                int timesShown = PlayerPrefs.GetInt("TimesShownNormalGhost", 0);
                                PlayerPrefs.SetInt("TimesShownNormalGhost", timesShown + 1);
                                blastFx = Instantiate(m_hamsterPoofEffectPrefab, transform.root.transform.position, transform.rotation) as GameObject;
                            }
                        }
                    }

                    /* Here's the circus where we set the camera to do a sweet ass zoom */
                    FollowCamera.GetInstance().SetToSharkDeath( GameManager.GetInstance().GetCurrentCamera().transform.position, blastFx, true );     

                    if (HamsterTracker.GetInstance() != null)
                    {
                        HamsterTracker.GetInstance().DeadHamster();
                    }
                    else
                    {
                        Putting.GetInstance().DeadHamster();
                    }
                    // Slice deaths count toward "DeathBySlice", and saw deaths count toward
                    // "DeathBySaw".
                    AchievementManager.GetInstance().AddAchievementProgress("DeathBySlice", 1f);
                    break;                  
            }
        }
    }
}
