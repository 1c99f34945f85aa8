/*
 * Runs the customization screen, where the player browses purchased hats, trails and hamster
 * skins. Each category keeps two parallel lists, one of purchased items and one of preview
 * objects. Awake seeds both lists with an empty entry at index 0, and the AddPurchased methods
 * append to them. The Show handlers switch category: they disable that category's button, enable
 * the others, show a prompt when only the empty entry exists, clear PurchasedItemsViewer and
 * restart it with that category's lists. ProcessToggle opens the screen on hats, and Back leaves
 * for SelectCourseController.
 */
using UnityEngine;
using System.Collections.Generic;

//Controls the customization screen of HEV
public class CustomizationController : GUIViewButtonEventList
{
    public GUIViewButton m_hatsBtn, m_trailsBtn, m_hamsterSkinsBtn;

    Vector3 m_spawnPos = new Vector3(-4000, 0.0f, 0.0f); // Where we want to spawn items initially
    /// <summary>
    /// Fixed rotation given to each skin item when it is added, and again each time the skins list
    /// is shown.
    /// </summary>
    Quaternion m_hamsterSkinRotation = Quaternion.Euler(6, 225, 0);

    /// <summary>
    /// Purchased items per category, filled only by Awake and the AddPurchased methods, so index 0
    /// holds the empty placeholder and a Count of 1 means nothing has been bought.
    /// </summary>
    List<ItemObject> m_purchasedHats;
    List<ItemObject> m_purchasedTrails;
    List<ItemObject> m_purchasedHamsterSkins;

    /// <summary>
    /// Previews parallel to the purchased lists: both are appended together, so preview i belongs
    /// to purchased item i.
    /// </summary>
    List<GameObject> m_hamsterHatPreviews;
    List<GameObject> m_hamsterTrailPreviews;
    List<GameObject> m_hamsterSkinPreviews;

    public ItemObject m_emptyHat;
    public ItemObject m_emptyTrail;
    public ItemObject m_emptyHamsterSkin;
    public GameObject m_emptyPreviewHat;
    public GameObject m_emptyPreviewTrail;
    public GameObject m_emptyPreviewHamSkin;

    public GameObject m_regularHamster;
    public GUIView m_scrollView;
    public GUIViewScrollView m_scroller;
    public GUIViewText m_notifyText1, m_notifyText2, m_hamsterName;
    public GUIViewTexture m_arrowLeft, m_arrowRight;

    Vector3 m_offScreenPos;
    float m_itemOffset; // Offset spawning between each hat
    AudioClipPlayer m_player;

    int m_currentLevel;
    int m_maxLevel;

    float m_moveSpeed;

    /// <summary>
    /// Set in Awake, so GetInstance returns null until this component has awoken.
    /// </summary>
    private static CustomizationController m_instance = null;

    /// <summary>
    /// Acts only when the screen is toggled on, and opens it on hats. Unlike ShowHats, it leaves
    /// the trail and skin buttons in whatever state they had and does not disable the viewer first.
    /// </summary>
    protected override void ProcessToggle()
    {
       if (Toggle)
        {
            m_regularHamster.SetActive(false);

            // Each notify text has a dark companion from TextReaction, and the chained assignment
            // sets both to the same value.
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = false;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = false;
            m_hamsterName.Toggle = false;

            CustomHamsterController.GetInstance().SetIdle();

            PurchasedItemsViewer.GetInstance().StartWithCustomItems(m_purchasedHats, m_hamsterHatPreviews, m_scrollView, PurchasedItemsViewer.ItemType.Hats);

            // Only the empty placeholder hat is present, so a purchase prompt is shown instead of
            // a list.
            if (m_purchasedHats.Count == 1)
            {
                m_notifyText1.DisplayText = m_notifyText1.GetComponent<TextReaction>().GetDarkText().DisplayText = "Please purchase hats";
                m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = true;
                m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = true;
            }

            m_hatsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
        }
    }

    /// <summary>
    /// Seeds every list with its empty entry before anything can call the AddPurchased methods,
    /// which keeps index 0 as the placeholder.
    /// </summary>
    void Awake()
    {
        m_purchasedHats = new List<ItemObject>();
        m_purchasedTrails = new List<ItemObject>();
        m_purchasedHamsterSkins = new List<ItemObject>();

        m_hamsterHatPreviews = new List<GameObject>();
        m_hamsterTrailPreviews = new List<GameObject>();
        m_hamsterSkinPreviews = new List<GameObject>();

        m_purchasedHats.Add(m_emptyHat);
        m_purchasedTrails.Add(m_emptyTrail);
        m_purchasedHamsterSkins.Add(m_emptyHamsterSkin);

        m_hamsterHatPreviews.Add(m_emptyPreviewHat);
        m_hamsterTrailPreviews.Add(m_emptyPreviewTrail);
        m_hamsterSkinPreviews.Add(m_emptyPreviewHamSkin);

        m_instance = this;
    }

    // Use this for initialization
    void Start()
    {
        m_player = GetComponent<AudioClipPlayer>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Detaches any trail shown while the trails category was open and idles the hamster before the
    /// viewer is cleared and control passes to the course selection controller.
    /// </summary>
    public void Back(GUIViewButton button)
    {
        AttachObject.GetInstance().DetachTrail();
        CustomHamsterController.GetInstance().SetIdle();
        PurchasedItemsViewer.GetInstance().Disable();
        
        m_player.PlaySound("Select_Once");
        GUIViewCore.Instance.SwitchController("SelectCourseController");
    }

    /// <summary>
    /// Detaches the trail left by the trails category and re-enables the two other buttons. It
    /// disables the viewer before restarting it with the hat lists.
    /// </summary>
    public void ShowHats(GUIViewButton button)
    {
        m_regularHamster.SetActive(false);

        if (m_purchasedHats.Count == 1)
        {
            m_notifyText1.DisplayText = m_notifyText1.GetComponent<TextReaction>().GetDarkText().DisplayText = "Please purchase hats";
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = true;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = true;
        }
        else
        {
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = false;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = false;
        }
        m_hamsterName.Toggle = false;
        CustomHamsterController.GetInstance().SetIdle();
        AttachObject.GetInstance().DetachTrail();
        m_hatsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
        m_trailsBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
        m_hamsterSkinsBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
        PurchasedItemsViewer.GetInstance().Disable();
        m_player.PlaySound("Select_Once");

        PurchasedItemsViewer.GetInstance().StartWithCustomItems(
                m_purchasedHats, m_hamsterHatPreviews,
                m_scrollView,
                PurchasedItemsViewer.ItemType.Hats);
    }

    /// <summary>
    /// The only handler that sets the custom hamster flying, and the only one that does not detach
    /// the trail.
    /// </summary>
    public void ShowTrails(GUIViewButton button)
    {
        m_regularHamster.SetActive(false);

        if (m_purchasedTrails.Count == 1)
        {
            m_notifyText1.DisplayText = m_notifyText1.GetComponent<TextReaction>().GetDarkText().DisplayText = "Please purchase trails";
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = true;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = true;
        }
        else
        {
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = false;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = false;
        }
        m_hamsterName.Toggle = false;
        CustomHamsterController.GetInstance().SetFlying();
        m_hatsBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
        m_trailsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
        m_hamsterSkinsBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
        PurchasedItemsViewer.GetInstance().Disable();
        m_player.PlaySound("Select_Once");

        PurchasedItemsViewer.GetInstance().StartWithCustomItems(
                m_purchasedTrails, m_hamsterTrailPreviews,
                m_scrollView,
                PurchasedItemsViewer.ItemType.Trails);
    }

    /// <summary>
    /// Shows the plain hamster model. The name label appears only when at least one skin has been
    /// bought.
    /// </summary>
    public void ShowPurchasedHamsterSkins(GUIViewButton button)
    {
        m_regularHamster.SetActive(true);

        if (m_purchasedHamsterSkins.Count == 1)
        {
            m_notifyText1.DisplayText = m_notifyText1.GetComponent<TextReaction>().GetDarkText().DisplayText = "Please purchase skins";
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = true;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = true;
            m_hamsterName.Toggle = false;
        }
        else
        {
            m_notifyText1.Toggle = m_notifyText1.GetComponent<TextReaction>().GetDarkText().Toggle = false;
            m_notifyText2.Toggle = m_notifyText2.GetComponent<TextReaction>().GetDarkText().Toggle = false;
            m_hamsterName.Toggle = true;
        }
        CustomHamsterController.GetInstance().SetIdle();
        AttachObject.GetInstance().DetachTrail();
        m_hatsBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
        m_trailsBtn.CurrentState = GUIViewButton.ButtonState.Enabled;
        m_hamsterSkinsBtn.CurrentState = GUIViewButton.ButtonState.Disabled;
        PurchasedItemsViewer.GetInstance().Disable();
        m_player.PlaySound("Select_Once");

        // Each skin with an Animation has its root animation turned off and its rotation reset.
        // Its child mesh then caches its attach points, and its idle loop starts at a random time
        // between 0 and the clip length, so the skins do not move in step.
        foreach (ItemObject hamsterSkin in m_purchasedHamsterSkins)
        {
            if (hamsterSkin.gameObject.animation != null)
            {
                GameObject hamsterMesh = hamsterSkin.transform.GetChild(0).gameObject;

                hamsterSkin.gameObject.animation.enabled = false;
                hamsterSkin.gameObject.transform.rotation = m_hamsterSkinRotation;

                hamsterMesh.GetComponent<HamsterModelObjects>().GetModelObjects();
                hamsterMesh.animation["idle"].time = Random.Range(0, hamsterMesh.animation["idle"].length);
                hamsterMesh.animation.Play("idle");
            }
        }

        // Entry 0 is the empty skin from Awake, so this line and the one after the viewer starts
        // act on the same object.
        m_purchasedHamsterSkins[0].gameObject.SetActive(true);

        PurchasedItemsViewer.GetInstance().StartWithCustomItems(
                m_purchasedHamsterSkins, m_hamsterSkinPreviews,
                m_scrollView,
                PurchasedItemsViewer.ItemType.HamsterSkins);

        m_emptyHamsterSkin.gameObject.SetActive(true);
    }

    /// <summary>
    /// The preview is a copy of the hat's first child, spawned at m_spawnPos with its Animation
    /// switched off, so that child must carry an Animation component.
    /// </summary>
    public void AddPurchasedHat(ItemObject hat)
    {
        m_purchasedHats.Add(hat);

        GameObject hatPreview = Instantiate(hat.transform.GetChild(0).gameObject, m_spawnPos, Quaternion.identity) as GameObject;
        hatPreview.GetComponent<Animation>().enabled = false;

        m_hamsterHatPreviews.Add(hatPreview);
    }

    /// <summary>
    /// Works like AddPurchasedHat: the trail's first child is copied at m_spawnPos as the preview,
    /// with its Animation disabled.
    /// </summary>
    public void AddPurchasedTrail(ItemObject trail)
    {
        m_purchasedTrails.Add(trail);

        GameObject trailPreview = Instantiate(trail.transform.GetChild(0).gameObject, m_spawnPos, Quaternion.identity) as GameObject;
        trailPreview.GetComponent<Animation>().enabled = false;

        m_hamsterTrailPreviews.Add(trailPreview);
    }

    /// <summary>
    /// The preview copy caches its attach points right away. If the stat manager's current skin
    /// equals this item's GameObjectName and is not "none", the preview becomes the custom hamster
    /// at once.
    /// </summary>
    public void AddPurchasedHamsterSkin(ItemObject hamsterSkin)
    {
        hamsterSkin.transform.rotation = m_hamsterSkinRotation;

        m_purchasedHamsterSkins.Add(hamsterSkin);

        GameObject hamsterSkinPreview = Instantiate(hamsterSkin.transform.GetChild(0).gameObject, m_spawnPos, Quaternion.identity) as GameObject;

        hamsterSkinPreview.GetComponent<HamsterModelObjects>().GetModelObjects();

        m_hamsterSkinPreviews.Add(hamsterSkinPreview);

        if (StatManager.GetInstance().GetCurrentHamsterSkin() == hamsterSkin.GameObjectName && StatManager.GetInstance().GetCurrentHamsterSkin() != "none")
        {
            PurchasedItemsViewer.GetInstance().ChangeCustomHamster(hamsterSkinPreview);
        }
    }

    public static CustomizationController GetInstance()
    {
        return m_instance;
    }

    /// <summary>
    /// Exposes the name label that ShowPurchasedHamsterSkins toggles.
    /// </summary>
    public GUIViewText hamsterNameText
    {
        get { return m_hamsterName; }
    }
}
