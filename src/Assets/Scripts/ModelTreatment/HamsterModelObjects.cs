/*
 * Caches references to named parts of a hamster model's hierarchy so items such as hats, trails
 * and parachutes can be attached to it. GetModelObjects must run before the attach-point
 * properties return anything but null. For objects not named "Hamster", it also builds an
 * Animation by copying clips from a temporary instance of m_animationObject. The slice material
 * and the torso and butt halves come from serialized fields and are only passed through.
 */
using UnityEngine;
using System.Collections.Generic;

public class HamsterModelObjects : MonoBehaviour
{
    //Cached references objects for item attachment
    public GameObject m_animationObject;
    GameObject m_hatAttachPoint;
    GameObject m_trailAttachPoint;

    bool m_alreadyModeled = false;

    GameObject m_hamsterMesh;
    GameObject[] m_jalapenoObjects;

    Transform m_mouthAttachPoint;
    Transform m_backAttachPoint;
    Transform m_tailSnapLocation;
    Transform m_parachuteAttachPoint;

    [SerializeField]
    Material m_hamsterSliceMaterial;
    [SerializeField]
    GameObject m_halfTorso;
    [SerializeField]
    GameObject m_halfButt;

    [SerializeField]
    AnimationClip m_underParAnim, m_parAnim, m_overParAnim;

    static Dictionary<string, int> cs = null;

    /// <summary>
    /// Overwritten by every Awake, so with several hamster models the last one to wake is the one
    /// Instance returns.
    /// </summary>
    private static HamsterModelObjects m_instance = null;

    void Awake()
    {
        m_instance = this;
    }

    public static HamsterModelObjects Instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Replaces the jalapeno array on each call, so references from earlier calls are dropped.
    /// </summary>
    public void GetModelObjects()
    {
        m_jalapenoObjects = new GameObject[2];

        //set up animations if not already set up
        if (gameObject.name != "Hamster")
        {
            // Temporary copy used only as a source of clips. It is destroyed once they have been
            // copied.
            GameObject animSource = Instantiate(m_animationObject) as GameObject;
            
            if (gameObject.animation == null)
            {
                gameObject.AddComponent<Animation>();
            }

            // The three result clips are added only when all are assigned, under the names
            // Victory, Par and Boggie.
            if (m_underParAnim != null && m_parAnim != null && m_overParAnim != null)
            {
                gameObject.animation.AddClip(m_underParAnim, "Victory");
                gameObject.animation.AddClip(m_parAnim, "Par");
                gameObject.animation.AddClip(m_overParAnim, "Boggie");
            }

            //initialize idle animations
            foreach (AnimationState state in animSource.animation)
            {
                // Clips already on this object keep priority, and only names it lacks are copied
                // from the source.
                if (animation[state.name] == null)
                {
                    gameObject.animation.AddClip(animSource.animation[state.name].clip, state.name);
                }
            }

            // Relies on the source, or existing clips, providing a clip named "idle".
            animation.Play("idle");

            Destroy(animSource);
        }

        // Fills the two-slot jalapeno array in the order the two matching names are found.
        int counter = 0;
        //grab sub objects for attachment
        m_trailAttachPoint = gameObject;
        // Trails attach to the root object itself, which also serves as the mesh reference.
        m_hamsterMesh = gameObject;

        // Includes this object's own transform and, by Unity's default, only active children, so
        // an attach point on an inactive child stays null.
        Transform[] AllChildren = gameObject.GetComponentsInChildren<Transform>();

        foreach (Transform currentChild in AllChildren)
        {
            //find hat attach point and children objects for deformation
            switch (currentChild.gameObject.name)
            {
                case "Hamster:hat_attach":
                    m_hatAttachPoint = currentChild.gameObject;
                    break;
                //get jalapeno objects for deformation when mouth opens
                case "Hamster:Jalapeno2":
                case "Hamster:Jalapeno3":
                    m_jalapenoObjects[counter] = currentChild.gameObject;
                    counter++;
                    break;
                //get to know the position of all the child attachments
                case "Hamster:mouth":
                    m_mouthAttachPoint = currentChild;
                    break;
                // The parachute point doubles as the back attach point.
                case "Hamster:Parachute_attach":
                    m_backAttachPoint = currentChild;
                    m_parachuteAttachPoint = currentChild;
                    break;
                case "Hamster:tail2":
                    m_tailSnapLocation = currentChild;
                    break;
            }
        }

        //set model as grabbed
        m_alreadyModeled = true;
    }

    /// <summary>
    /// Becomes true after the first GetModelObjects call and is never reset here.
    /// </summary>
    public bool alreadyModeled
    {
        get { return m_alreadyModeled; }
    }

    public GameObject hatAttachPoint
    {
        get { return m_hatAttachPoint; }
    }

    public GameObject trailAttachPoint
    {
        get { return m_trailAttachPoint; }
    }

    public Transform parachuteAttachPoint
    {
        get { return m_parachuteAttachPoint; }
    }

    public GameObject hamsterMesh
    {
        get { return m_hamsterMesh; }
    }

    public GameObject[] jalapenoObjects
    {
        get { return m_jalapenoObjects; }
    }

    public Transform mouthAttachPoint
    {
        get { return m_mouthAttachPoint; }
    }

    public Transform backAttachPoint
    {
        get { return m_backAttachPoint; }
    }

    public Transform tailSnapLocation
    {
        get { return m_tailSnapLocation; }
    }

    public Material sliceMaterial
    {
        get { return m_hamsterSliceMaterial; }
    }

    public GameObject torsoHalf
    {
        get { return m_halfTorso; }
    }

    public GameObject buttHalf
    {
        get { return m_halfButt; }
    }
}
