/*
 * Tracks asset bundle loads per asset type and lets callers wait on whole groups of assets. A
 * singleton MonoBehaviour keeps a static table with one AssetBranch per RegisteredAssetTypes
 * value. Each branch maps bundle names to AssetElement entries, and Update drives every unfinished
 * entry each frame. A caller fills an AssetsGroupNeeded with AddAssetToList, which queues loads
 * for assets not yet present, then calls LoadAssetGroup. The group's callback fires at once if
 * everything is already loaded, or later from CheckPlayerAssets when the last missing element
 * finishes; two shared lists, PendingAssetsGroups and PendingAssetsProcessingByOtherGroups, hold
 * the groups still waiting.
 */
using CyteNex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////
/**@brief A central point to request specific but common assets. Also deals with 
 * loading and deleating these assets from memory.
 *
 */
////////////////////////////////////////////////////////////////////////////////////
public class AssetFactory : MonoBehaviour
{
    #region Types
    /// <summary>
    /// A collection of asset bundle names and assets that are needed together as one group
    /// so further steps in the state machine can be called
    /// </summary>
    public class AssetsGroupNeeded
    {
        #region Sub Classes

        /// <summary>
        /// A simple class that holds the whole asset bundle request
        /// </summary>
        public class BundleAndAsset
        {
            /// <summary>
            /// The asset type picks which AssetBranch is searched; the bundle and asset names
            /// together identify one element within it.
            /// </summary>
            public AssetFactory.RegisteredAssetTypes Type;
            public string BundleName;
            public string AssetName;
            /// <summary>
            /// Compared in the duplicate checks between groups, but ignored by
            /// AssetFactory.Contains and when matching a finished AssetElement to pending groups.
            /// </summary>
            public bool ExtraObj;

            /// <summary>
            /// Ctor
            /// </summary>
            public BundleAndAsset(AssetFactory.RegisteredAssetTypes type,  string bundle, string asset, bool extraObj)
            {
                Type = type;
                BundleName = bundle;
                AssetName = asset;
                ExtraObj = extraObj;
            }

            public override string ToString()
            {
                // Example: Hats, "b", "a", true gives "Hats:b,aEXTRA Object"; when ExtraObj is
                // false the null argument formats as nothing, giving "Hats:b,a".
                return string.Format("{0}:{1},{2}{3}",Type,BundleName,AssetName,ExtraObj?"EXTRA Object":null);
            }
        }

        #endregion Sub Classes

        #region Member Variables

        /// <summary>
        /// Set by AddAssetToList_Internal when it had to start a load for a missing asset;
        /// LoadAssetGroup uses it to decide whether this group waits in PendingAssetsGroups or is
        /// checked against loads run by other groups.
        /// </summary>
        bool m_hasDataToLoad = false;
        /// <summary>
        /// Multicast callback for the group, invoked with Data once every entry is loaded; the
        /// sweeps in CheckPendingList and CheckOtherAssetGroupIfOtherLoadersLoadedThis set it to
        /// null after invoking it.
        /// </summary>
        private AssetGroupFinishedLoadingMethod     m_assetGroupFinishedLoadingEvent    = null;
        /// <summary>
        /// Holds every request added through AddAssetToList, including ones that another pending
        /// group is already loading.
        /// </summary>
        private List<BundleAndAsset>                m_bundleAndAssetsNeeded       = new List<BundleAndAsset>();
        /// <summary>
        /// Caller value stored by LoadAssetGroup and handed back unchanged to the callback.
        /// </summary>
        private object m_data = null;

        #endregion Member Variables

        #region Properties

        public bool HasDataToLoad
        {
            get { return m_hasDataToLoad; }
            set { m_hasDataToLoad = value; }
        }
        private List<BundleAndAsset> BundleAndAssetsNeeded
        {
            get { return m_bundleAndAssetsNeeded; }
        }
        private object Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
        #endregion Properties

        #region Methods

        #region Static: Create Assets Group

        /// <summary>
        /// Begins the process of loading assets an then calling the finished event.
        /// </summary>
        /// <param name="neededAssets">The group of bundle and assets you need to load for a task.</param>
        /// <param name="assetGroupFinishedLoadingMethod">The finish loading event to call when done.</param>
        /// <param name="returnData">Data you wish to use after loading is done.</param>
        public static void LoadAssetGroup(AssetsGroupNeeded neededAssets,AssetGroupFinishedLoadingMethod assetGroupFinishedLoadingMethod, object returnData)
        {
            // Data is stored before branching so that whichever path later completes the group
            // passes the caller's value.
            neededAssets.Data = returnData;
            // HasDataToLoad true means this group started at least one load itself, so it waits in
            // PendingAssetsGroups until CheckPlayerAssets sees all its entries loaded.
            if (neededAssets.BundleAndAssetsNeeded.Count > 0 &&
                (neededAssets.HasDataToLoad==true))
            {
                // Reaching this with a callback already set means the group was passed to
                // LoadAssetGroup before; the new callback is combined with the old one rather than
                // replacing it.
                if (neededAssets.m_assetGroupFinishedLoadingEvent != null)
                {
                    UnityEngine.Debug.Log("Already set?");
                }
                neededAssets.m_assetGroupFinishedLoadingEvent += assetGroupFinishedLoadingMethod;
                AssetFactory.Instance.PendingAssetsGroups.Add(neededAssets);
            }
            else
            {
                // Otherwise every entry was either already loaded or left to another group by
                // AddAssetToList_Internal; this path checks which.
                AssetFactory assetFactory = AssetFactory.Instance;
                bool haveWeAlwaysHadWhatWeNeed = false;

                foreach (BundleAndAsset needed in neededAssets.BundleAndAssetsNeeded)
                {
                    BundleAndAsset neededAssetBundle = needed;

                    // All pending groups other than this one, recomputed for each entry.
                    List<AssetsGroupNeeded> pendingAssetGroups = AssetFactory.Instance.PendingAssetsGroups.FindAll(delegate(AssetsGroupNeeded pendingIt)
                    {
                        return (pendingIt != neededAssets);
                    });

                    // A missing entry here is expected to be one that AddAssetToList_Internal left
                    // to another pending group, so the other groups are searched for a request
                    // matching on type, bundle, asset and ExtraObj.
                    if (assetFactory.Contains(neededAssetBundle.Type,neededAssetBundle.BundleName, neededAssetBundle.AssetName)==false)
                    {
                        UnityEngine.Debug.Log("WAITING still for " + neededAssetBundle);
                        bool foundInWaitingGroup = false;
                        foreach (AssetsGroupNeeded pendingAssetGroup in pendingAssetGroups)
                        {
                            BundleAndAsset inPendingList = pendingAssetGroup.BundleAndAssetsNeeded.Find(
                                delegate(BundleAndAsset pendingIt)
                                {
                                    return(pendingIt.Type==neededAssetBundle.Type &&
                                     pendingIt.BundleName == neededAssetBundle.BundleName &&
                                     pendingIt.AssetName == neededAssetBundle.AssetName &&
                                     pendingIt.ExtraObj == neededAssetBundle.ExtraObj);
                                });
                            if(inPendingList!=null)
                            {
                                foundInWaitingGroup = true;
                            }
                        }

                        // An error is logged when no other group holds the request, but the group
                        // is still parked below and waits like the others.
                        if(foundInWaitingGroup==false)
                        {
                            UnityEngine.Debug.LogError("Asset group was told other objects where loading by other group and could not locate them.");
                        }
                        // The group is parked once even if several of its entries are missing;
                        // CheckPendingList, run from another group's CheckPlayerAssets, later
                        // fires it when all its entries are loaded.
                        if (AssetFactory.Instance.PendingAssetsProcessingByOtherGroups.Contains(neededAssets) == false)
                        {
                            AssetFactory.Instance.PendingAssetsProcessingByOtherGroups.Add(neededAssets);
                        }
                        // Set true when at least one entry is still missing.
                        haveWeAlwaysHadWhatWeNeed = true;
                    }
                }

                // False here means every entry was loaded, or the list was empty, so the callback
                // runs synchronously before LoadAssetGroup returns; for example, a group of two
                // hats that are both already loaded calls back immediately with returnData.
                if (haveWeAlwaysHadWhatWeNeed==false)
                {
                    assetGroupFinishedLoadingMethod(returnData);
                }
                else
                {
                    // Otherwise the callback is stored and fired by the sweep that finds the group
                    // complete.
                    neededAssets.m_assetGroupFinishedLoadingEvent += assetGroupFinishedLoadingMethod;
                }
            }
        }

        /// <summary>
        /// Static because we are out of member variable scope and don't want
        /// use a slow reference.
        /// </summary>
        /// <param name="assetElement"></param>
        private static void CheckOtherAssetGroupIfOtherLoadersLoadedThis(object assetElement)
        {
            // Same sweep as CheckPendingList, restricted to PendingAssetsProcessingByOtherGroups,
            // but it checks the callback for null before invoking it; the assetElement argument is
            // not read.
            AssetFactory assetFactory = AssetFactory.Instance;
            List<AssetsGroupNeeded> assetsToLoad = new List<AssetsGroupNeeded>();
            foreach (AssetsGroupNeeded pendingGroup in assetFactory.PendingAssetsProcessingByOtherGroups)
            {
                // A group qualifies only if every entry is loaded; an empty group qualifies
                // trivially.
                bool foundAll = true;
                foreach (var item in pendingGroup.BundleAndAssetsNeeded)
                {
                    if (assetFactory.Contains(item.Type,item.BundleName, item.AssetName)==false)
                    {
                        foundAll = false;
                    }
                }
                if (foundAll == true)
                {
                    assetsToLoad.Add(pendingGroup);
                }
            }

            // Groups are removed in a second pass because removing from a list while a foreach
            // walks it throws, and they are removed before any callback runs so a callback that
            // starts another sweep does not find them again.
            foreach (AssetsGroupNeeded it in assetsToLoad)
            {
                assetFactory.PendingAssetsProcessingByOtherGroups.Remove(it);
            }

            foreach (AssetsGroupNeeded it in assetsToLoad)
            {
                if (it.m_assetGroupFinishedLoadingEvent != null)
                {
                    it.m_assetGroupFinishedLoadingEvent(it.Data);
                    it.m_assetGroupFinishedLoadingEvent = null;
                }
            }
        }
        #endregion Static: Create Assets Group

        #region Regular: Add Assets To Load        
        /// <summary>
        /// Adds an asset to the list to load.
        /// </summary>
        /// <param name="bundle"></param>
        /// <param name="asset"></param>
        /// <returns>True if success</returns>
        public bool AddAssetToList(AssetFactory.RegisteredAssetTypes type, string bundle, string asset)
        {
            // Shorthand for a request that is not marked as an extra object.
            return this.AddAssetToList(type,bundle, asset, false);
        }
        
        /// <summary>
        /// Adds an asset to the list to load.
        /// </summary>
        /// <param name="bundle">Name of the asset bundle.</param>
        /// <param name="asset">Name of the asset in the asset bundle to laod.</param>
		/// <param name="customLoad">Marks the request as an extra object.</param>
        /// <returns>True if success</returns>
        public bool AddAssetToList(AssetFactory.RegisteredAssetTypes type, string bundle, string asset, bool customLoad)
        {
            // Returns false for invalid names, and also when another pending group already
            // requests the same asset, even though the entry was still added to this group.
            return AddAssetToList_Internal(type,bundle, asset, customLoad);
        }
        #endregion Regular: Add Assets To Load
        #region Regular: Get Pending list
        /// <summary>
        /// Finds the lists of assets pending that are need the asset if found loaded.
        /// </summary>
        /// <param name="bundleAndAssetRequest">The outputed bundle and asset found to be loaded.</param>
        /// <param name="needLists">AssetsGroupNeeded that are needed because of the AssetElement returred.</param>
        /// <param name="assetElement">The asset that was found loaded that needs to be compared</param>
        public static void GetPendingListAndAssetBundlesNeededFromAssetElement(out AssetFactory.AssetsGroupNeeded.BundleAndAsset bundleAndAssetRequest, out AssetFactory.AssetsGroupNeeded[] needLists, AssetElement assetElement)
        {
            GetPendingListAndAssetBundlesNeededFromAssetElement_Internal(out bundleAndAssetRequest, out needLists, assetElement);
        }
        #endregion Regular: Get Pending list
        #region Private: Get Pending list
        private static void GetPendingListAndAssetBundlesNeededFromAssetElement_Internal(out AssetFactory.AssetsGroupNeeded.BundleAndAsset bundleAndAssetRequest, out AssetFactory.AssetsGroupNeeded[] needLists, AssetElement assetElement)
        {
            // bundleAndAssetRequest stays null when no pending group needs the element, while
            // needLists always ends as an array, empty in that case.
            bundleAndAssetRequest = null;
            needLists = null;
            List<AssetFactory.AssetsGroupNeeded> listsFound = new List<AssetFactory.AssetsGroupNeeded>();
            for (int assetGroupIndex = 0; assetGroupIndex < AssetFactory.Instance.PendingAssetsGroups.Count; assetGroupIndex++)
            {
                // Each pending group contributes at most once: the inner break stops at its first
                // entry matching type, bundle and name, with ExtraObj ignored.
                for (int assetsIndex = 0; assetsIndex < AssetFactory.Instance.PendingAssetsGroups[assetGroupIndex].BundleAndAssetsNeeded.Count; assetsIndex++)
                {

                    if (AssetFactory.Instance.PendingAssetsGroups[assetGroupIndex].BundleAndAssetsNeeded[assetsIndex].Type == assetElement.Type &&
                        AssetFactory.Instance.PendingAssetsGroups[assetGroupIndex].BundleAndAssetsNeeded[assetsIndex].BundleName == assetElement.BundleName &&
                        AssetFactory.Instance.PendingAssetsGroups[assetGroupIndex].BundleAndAssetsNeeded[assetsIndex].AssetName == assetElement.Name)
                    {
                        listsFound.Add(AssetFactory.Instance.PendingAssetsGroups[assetGroupIndex]);
                        // When several groups match, the request returned is the one from the last
                        // matching group in list order.
                        bundleAndAssetRequest = AssetFactory.Instance.PendingAssetsGroups[assetGroupIndex].BundleAndAssetsNeeded[assetsIndex];
                        break;
                    }
                }
            }

            needLists = listsFound.ToArray();

        }
        #endregion Private: Get Pending list

        #region Private: Add Assets To Load
        private bool AddAssetToList_Internal(AssetFactory.RegisteredAssetTypes type, string bundle, string asset, bool extraObj)
        {
            // Null, empty or UninitializedName bundle names are refused before anything is
            // recorded.
            if(bundle == null ||
               bundle == string.Empty ||
               bundle == BundledObject.UninitializedName)
            {
                return false;
            }
            // Asset names are also refused when they are "None", which AddAssetsToLoad_Internal
            // does not check.
            if (asset == null ||
               asset == string.Empty ||
               asset == BundledObject.UninitializedName ||
               asset == "None")
            {
                return false;
            }

            /// Find if its already in any asset groups needed...
            List<AssetFactory.AssetsGroupNeeded> pendingAssetsGroup = AssetFactory.Instance.PendingAssetsGroups;

            // add this one since we are itrating
            this.BundleAndAssetsNeeded.Add(new AssetFactory.AssetsGroupNeeded.BundleAndAsset(type, bundle, asset, extraObj));
            // Only PendingAssetsGroups is searched, so a request held only by a group parked in
            // PendingAssetsProcessingByOtherGroups is not treated as shared.
            foreach (AssetsGroupNeeded itGroup in pendingAssetsGroup)
            {
                // Skips this group so the entry just appended is not found as a duplicate of
                // itself.
                if (itGroup == this)
                {
                    continue;
                }

                AssetFactory.AssetsGroupNeeded.BundleAndAsset findInList = itGroup.BundleAndAssetsNeeded.Find(delegate(AssetFactory.AssetsGroupNeeded.BundleAndAsset assetIt)
                    {
                        return (assetIt.Type == type &&
                            assetIt.BundleName == bundle &&
                            assetIt.AssetName == asset &&
                            assetIt.ExtraObj == extraObj);
                    });

                // A match means another group already started this load; the entry stays in this
                // group's list, no load is queued and HasDataToLoad is not set here, so
                // LoadAssetGroup can later park this group to wait on the other one.
                if (findInList!=null)
                {
                    return false;
                }
            }

            // Only a missing asset starts a load; an already loaded one is just recorded, so a
            // group whose entries are all loaded keeps HasDataToLoad false and completes at once
            // in LoadAssetGroup.
            if (AssetFactory.Instance.Contains(type,bundle, asset)==false)
            {
                HasDataToLoad = true;
                // CheckPlayerAssets, bound to this group, is passed as the element's finished
                // callback.
                AssetFactory.Instance.AddAssetsToLoad(CheckPlayerAssets, type, bundle, asset);
            }
            
            return true;
        }

        /// <summary>
        /// This will be called when your item finished loading.  
        /// </summary>
        /// <param name="assetElement"></param>
        private void CheckPlayerAssets(AssetElement assetElement)
        {
            AssetFactory assetFactory = AssetFactory.Instance;

            // Runs the custom step for the element's type, indexed by the enum value, for every
            // element that finishes, whether or not the group is complete; its bool result is
            // ignored.
            if (AssetFactory.CustomLoadAssetPackages[(int)assetElement.Type] != null)
            {
                AssetFactory.CustomLoadAssetPackages[(int)assetElement.Type](assetElement);
            }
            List<AssetFactory.AssetsGroupNeeded> pendingAssetsGroup = assetFactory.PendingAssetsGroups;
            AssetFactory.AssetsGroupNeeded inGrouop = pendingAssetsGroup.Find(delegate(AssetFactory.AssetsGroupNeeded assetIt)
                {
                    return assetIt == this;
                });

            // Returns at the first entry still missing, so the group completes only on the call
            // for its last outstanding element.
            foreach (BundleAndAsset needed in this.BundleAndAssetsNeeded)
            {
                if (assetFactory.Contains(needed.Type,needed.BundleName, needed.AssetName) == false)
                {
                    return;
                }
            }

            // Removed before the callback so the sweeps below cannot complete it a second time.
            pendingAssetsGroup.Remove(this);
            m_assetGroupFinishedLoadingEvent(Data);

            // Elements this group loaded can finish other groups: those sharing requests in
            // PendingAssetsGroups and those parked in PendingAssetsProcessingByOtherGroups.
            CheckPendingList(pendingAssetsGroup);
            CheckPendingList(assetFactory.PendingAssetsProcessingByOtherGroups);

        }

        private void CheckPendingList(List<AssetsGroupNeeded> neededList)
        {
            AssetFactory assetFactory = AssetFactory.Instance;
            List<AssetFactory.AssetsGroupNeeded> assetsToLoad = new List<AssetsGroupNeeded>();
            for (int assetIndex = 0; assetIndex < neededList.Count; assetIndex++)
            {
                AssetFactory.AssetsGroupNeeded assetGroup = neededList[assetIndex];

                bool doneLoading = true;
                string debugMessage = string.Empty;
                for (int assetGroupIndex = 0; assetGroupIndex < assetGroup.BundleAndAssetsNeeded.Count; assetGroupIndex++)
                {
                    AssetFactory.AssetsGroupNeeded.BundleAndAsset needed = assetGroup.BundleAndAssetsNeeded[assetGroupIndex];
                    if (assetFactory.Contains(needed.Type,needed.BundleName, needed.AssetName) == false)
                    {
                        doneLoading = false;
                        
                        debugMessage += needed.BundleName +"|"+ needed.AssetName + ", ";
                    }
                }

                // Completed groups are collected once each; the Contains check guards against the
                // same group appearing twice in the list.
                if (doneLoading == true)
                {
                    if (assetsToLoad.Contains(assetGroup))
                    {
                        continue;
                    }
                    assetsToLoad.Add(assetGroup);
                }
            }

            // Removal happens after the scan and before the callbacks, for the same reasons as in
            // CheckOtherAssetGroupIfOtherLoadersLoadedThis.
            foreach (AssetsGroupNeeded it in assetsToLoad)
            {
                neededList.Remove(it);
            }

            foreach (AssetsGroupNeeded it in assetsToLoad)
            {
                // The callback is invoked without a null check and then cleared, so a group must
                // have been given a callback through LoadAssetGroup before this sweep finds it
                // complete.
                it.m_assetGroupFinishedLoadingEvent(it.Data);
                it.m_assetGroupFinishedLoadingEvent = null;
            }
        }
        #endregion Private: Add Assets To Load
        #endregion Methods


    }
    #endregion Types


    public delegate bool CustomAssetConfirmCanBuildSelectedMethods(UnityEngine.Object selectedObj, List<UnityEngine.Object> selectedObjDeepAssets, out string messageWhyNoAvailable);
    public delegate bool CustomAssetPackageMethods(UnityEngine.Object objObject, List<UnityEngine.Object> includedObjects);
    /// <summary>
    /// Signature of the per-type step CheckPlayerAssets runs on each finished element.
    /// </summary>
    public delegate bool CustomLoadAssetPackageMethods(AssetElement loadedAssetElement);
    /// <summary>
    /// One custom load step per asset type, indexed by the enum's integer value; the array length
    /// is Total (4), with hats using SetHatShaders and the other three types having none.
    /// </summary>
    public static CustomLoadAssetPackageMethods[] CustomLoadAssetPackages = new CustomLoadAssetPackageMethods[(int)RegisteredAssetTypes.Total]{SetHatShaders,null,null,null};
    
    #region Member Variables

    /// <summary>
    /// Cached by Instance and set to null by RunClearResources when the factory destroys itself.
    /// </summary>
    private static AssetFactory m_instance;
    /// <summary>
    /// Static and built lazily by AssetDataBase, so it is not tied to one component and lasts until
    /// RunClearResources sets it to null.
    /// </summary>
    private static Dictionary<RegisteredAssetTypes, AssetBranch> m_assetDataBase;
    /// <summary>
    /// Set whenever a new load is queued, and cleared by Update once every branch reports all its
    /// elements loaded.
    /// </summary>
    private bool m_loading;
    /// <summary>
    /// Every object created through Instantiate, destroyed in order by RunClearResources.
    /// </summary>
    Queue<GameObject> m_instatiatedGos = new Queue<GameObject>();

    #endregion Member Variables
    #region Types
    /// <summary>
    /// Class that stores one type of asset
    /// </summary>
    public class AssetBranch
    {
        #region Member Variables

        private AssetFactory m_parentAssetFactory;
        private RegisteredAssetTypes m_type;
        /// <summary>
        /// Maps each bundle name to the elements requested from it; an element may be present but
        /// not yet finished.
        /// </summary>
        private Dictionary<string, List<AssetElement>> m_bundles;
        private bool stillUpdating = false;
        #endregion Member Variables

        #region Properties

        public bool AllElementsLoaded
        {
            get
            {
                // True only when every element in every bundle has finished loading; an empty
                // branch counts as loaded.
                foreach (List<AssetElement> bundle in Bundles.Values)
                {
                    for (int assetIndex = 0; assetIndex < bundle.Count; assetIndex++)
                    {
                        if (bundle[assetIndex].FinishedLoadingAsset == false)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        private bool StillUpdating
        {
            set
            {
                // Only written, recording whether the last Update found any unfinished element.
                if (this.stillUpdating != value)
                {
                    this.stillUpdating = value;
                }
            }
        }
        #endregion Properties

        #region Methods

        #region Ctor
        public AssetBranch(AssetFactory.RegisteredAssetTypes type, AssetFactory parent)
        {
            Type = type;
            this.ParentAssetFactory = parent;
            
        }
        #endregion Ctor

        #region Regular: Update
        /// <summary>
        /// Calls UpdateElement on each asset that hasn't loaded.
        /// </summary>
        public void Update()
        {
            // Each unfinished element is advanced once per call; finished ones are skipped.
            bool isAnyStillLoading = false;

            foreach (List<AssetElement> bundledList in this.Bundles.Values)
            {
                for (int assetIndex = 0; assetIndex < bundledList.Count; assetIndex++)
                {
                    if (bundledList[assetIndex].FinishedLoadingAsset == false)
                    {
                        isAnyStillLoading = true;
                        bundledList[assetIndex].UpdateElement();
                    }
                }
            }

            this.StillUpdating = isAnyStillLoading;
        }
        #endregion Regular: Update

        #region Regular: Add
        /// <summary>
        /// Adds an asset to the list.
        /// </summary>
        /// <param name="finishedEvent">Called when the asset finished loading.</param>
        /// <param name="assetBundleName">Name of the asset bundle.</param>
        /// <param name="asset">Name of the asset in the asset bundle to laod.</param>
        public void AddObjectRequest(AssetElement.AssetRequestFinishedDelegate finishedEvent, string assetBundleName, string asset)
        {
            // The list for a bundle is created on its first request.
            if (Bundles.ContainsKey(assetBundleName) == false)
            {
                Bundles.Add(assetBundleName, new List<AssetElement>());
            }

            // A new element is appended on each call, even if one with the same name is already in
            // the list.
            Bundles[assetBundleName].Add(new AssetElement(finishedEvent,asset,assetBundleName, this.Type));
        }
        #endregion R

        #region Regular: Get List
        /// <summary>
        /// Get a loaded asset from this asset branch. Returns null if not found or
        /// not finished loading.
        /// </summary>
        public AssetElement GetAsset(string assetBundleName, string asset)
        {
            // The lookup takes the first element with the given name; an element still loading
            // yields null, the same as a missing one.
            if (Bundles.ContainsKey(assetBundleName) == true)
            {
                AssetElement element = Bundles[assetBundleName].Find(delegate(AssetElement obj)
                    {
                        return (obj.Name == asset);
                    });
                if (element == null)
                {  
                    return null; 
                }
                else if (element.FinishedLoadingAsset == true)
                {
                    Diagnostics.Log(assetBundleName+ " ~ " + asset +" is done", this);
                    return element;
                }
            }

            return null;
        }
        #endregion Regular: Get List

        #region Query
        /// <summary>
        /// Query to see if an asset is already loaded.
        /// </summary>
        public bool Contains(string assetBundleName, string asset)
        {
            // Reports true only for a finished element, so a queued but unfinished request counts
            // as absent.
            if (Bundles.ContainsKey(assetBundleName) == true)
            {
                AssetElement element = Bundles[assetBundleName].Find(delegate(AssetElement obj)
                {
                    return (obj.Name == asset);
                });
                if (element == null)
                {
                    return false;
                }
                else
                {
                    return element.FinishedLoadingAsset;
                }
            }

            return false;
        }
        #endregion Query

        #endregion Methods

        #region Properties


        private AssetFactory ParentAssetFactory
        {
            get
            {
                return this.m_parentAssetFactory;
            }
            set
            {
                this.m_parentAssetFactory = value;
            }
        }

        private RegisteredAssetTypes Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        private Dictionary<string, List<AssetElement>> Bundles
        {
            get
            {
                // Created on first access so the branch never works with a null map.
                if (m_bundles == null)
                {
                    m_bundles = new Dictionary<string, List<AssetElement>>();
                }
                return m_bundles;
            }
        }

        #endregion Properties
    }

    public delegate void AssetGroupFinishedLoadingMethod(object returnedData);

    /// <summary>
    /// Values run from 0 to 3 and serve as array indices; Total (4) is the count, though
    /// AssetDataBase also builds a branch for it.
    /// </summary>
    public enum RegisteredAssetTypes
    {
        Hats=0,
        Trails,
        HamsterSkins,
        HamsterAnimation,

        Total
    }
    #endregion Types

    #region Methods
    #region Resource: Update

    #region Regular: Clear
    /// <summary>
     /// This destorys all resources in use and unloads asset bundles.
     /// This should be called when exiting out of the game to force a memory flush.
     /// </summary>
    public void ClearResources(bool destroy, MethodToCallAfterClearingResources finishedMethod)
     {
         // Disabling the component stops Unity from calling Update during the teardown; the
         // coroutine keeps running while the component is disabled.
         this.enabled = false;
         this.StartCoroutine("RunClearResources",new object[2]{destroy, finishedMethod});
     }
    private IEnumerator RunClearResources(params object[] args)
    {
        // Arguments arrive as the object array built in ClearResources: the destroy flag first,
        // then the completion callback.
        bool destroy = (bool)args[0];
        MethodToCallAfterClearingResources  finishedMethod = (args[1] as MethodToCallAfterClearingResources);

        // Destroys every object created through Instantiate, draining the queue.
        while (m_instatiatedGos.Count > 0)
        {
            GameObject go = m_instatiatedGos.Dequeue();
            DestroyImmediate(go);
            go = null;
        }

        // Dropping the table means the next access to AssetDataBase builds fresh, empty branches.
        if (m_assetDataBase != null)
        {
            m_assetDataBase.Clear();
            m_assetDataBase = null;
        }
        
        // The field is nulled after clearing, and PendingAssetsGroups recreates an empty list on
        // next use; PendingAssetsProcessingByOtherGroups is left as it is.
        PendingAssetsGroups.Clear(); 
        m_pendingAssetsGroups = null;
        AssetElement.ClearResources(destroy);

        // Waits until Unity has released assets that are no longer referenced.
        AsyncOperation asyncUnload = Resources.UnloadUnusedAssets();
        yield return asyncUnload;

        // The cached instance is nulled before destruction so that Instance searches for a new
        // factory afterwards.
        if (destroy == true)
        {
            GameObject go = this.gameObject;
            m_instance = null;
            Destroy(go);
        }
        
        // The callback runs last, after the unload has completed and any self-destruction has been
        // requested.
        if (finishedMethod != null)
        {
            finishedMethod();
        }   
    }
    public delegate void MethodToCallAfterClearingResources();
    
    #endregion
    #endregion

    #region Access Instance
    public static AssetFactory Instance
    {
        get
        {
            // Unity's overloaded bool conversion treats a destroyed component as missing, so a
            // destroyed instance triggers a new search.
            if (!m_instance)
			{
                // Finds an active AssetFactory in the scene; if none exists only a log is written
                // and null is returned.
                m_instance = FindObjectOfType(typeof(AssetFactory)) as AssetFactory;
                if (m_instance == null)
                {
                    Diagnostics.Log("You must create a AssetFactory object to utilize the AssetFactory functions!", m_instance);
                }
			}
            return m_instance;
        }
    }
    #endregion Access Instance

    #region Asset Group Loading

    #region Regular: Load Asset Group
    /// <summary>
    /// Begins loading a group of assets and calls the finished event when done.
    /// </summary>
    public void LoadAssetGroup(AssetsGroupNeeded neededAssets, AssetGroupFinishedLoadingMethod assetGroupFinishedLoadingMethod, object returnData)
    {
        // Instance-side entry point that forwards to the static group loader.
        AssetsGroupNeeded.LoadAssetGroup(neededAssets, assetGroupFinishedLoadingMethod, returnData);
    }
    #endregion Regular: Load Asset Group
    #endregion Asset Group Loading

    #region Instantiate Object
    
    #region Regular
    public GameObject Instantiate(RegisteredAssetTypes type, string nameOfAssetBundle, string asset)
    {
        // The asset must already be loaded, since GetAssetObject yields null for anything missing
        // or still loading.
        UnityEngine.Object go = Instance.GetAssetObject(type,nameOfAssetBundle, asset);
        GameObject obj = Instantiate(go) as GameObject;
        go = null; 
        go = new UnityEngine.Object();
        // Each clone is queued so that RunClearResources can destroy it.
        m_instatiatedGos.Enqueue(obj);
        return obj;
    }
    #endregion Regular

    #region Non-Instantiated
    private UnityEngine.Object GetAssetObject(AssetBundleTag information)
    {
        // Same lookup, keyed by the tag's type, bundle and asset name.
        return GetAssetObject(information.Type,information.BundleName, information.AssetName);
    }
    private UnityEngine.Object GetAssetObject(RegisteredAssetTypes type,string nameOfAssetBundle, string asset)
    {
        // GetAssets_Internal returns only finished elements.
        AssetElement element = GetAssets_Internal(type,nameOfAssetBundle, asset);
        if (element != null)
        {
            // Returns the asset held by the element's request.
            return element.GameObjectRequest.asset;
        }
        return null;
    }
    #endregion Non-Instantiated
    #endregion Instantiate Object

    #region Regular: Get Asset Element
    public AssetElement GetAssetElement(RegisteredAssetTypes type,string nameOfAssetBundle, string asset)
    {
        return GetAssets_Internal(type,nameOfAssetBundle, asset);
    }

    /// <summary>
    /// True only once the element has finished loading; a pending request reports false.
    /// </summary>
    public bool Contains(RegisteredAssetTypes type,string nameOfAssetBundle, string asset)
    {
        return Contains_Internal(type,nameOfAssetBundle, asset);
    }
    #endregion Regular: Get Asset Element

    #region Util: Get Object Name
    public static string GetObjectName(string itemName)
    {
        // Strips everything up to and including the last slash; with no slash LastIndexOf gives -1
        // and nothing is removed. Example: "hats/red/cap" gives "cap".
        int index = itemName.LastIndexOf('/');
        string prettyName = itemName.Remove(0, index + 1);
        return prettyName;
    }
    #endregion Util: Get Object Name
    #endregion Methods

    #region Properties
    public static string AssetbundlePath
    {
        // Recomputed on each read through FindAssetbundlePath.
        get { return FindAssetbundlePath; }
    }
    public static string AssetbundleMainPath
    {
        get { return "StreamingAssets"; }
    }
    public static string AssetbundleSourcePath
    {
        get { return "AssetBundleDefines"; }
    }
    public static string AssetExtension
    {
        get { return "unity3d"; }
    }
    #region Specific to assets classified in AssetFactory methods
    /// <summary>
    /// Custom load step for hats; accepts the loaded asset as it is.
    /// </summary>
    /// <param name="assetElement"></param>
    private static bool SetHatShaders(AssetElement assetElement)
    {
        return true;
    }
    
    /// <summary>
    /// Not all of these may be used, but should be safe
    /// </summary>
    private static Dictionary<RegisteredAssetTypes, AssetBranch> AssetDataBase
    {
        get
        {
            // Built on first use with one branch per enum value, which includes Total, giving five
            // branches, each with Instance as its parent.
            if (m_assetDataBase == null)
            {
                m_assetDataBase = new Dictionary<RegisteredAssetTypes, AssetBranch>();
                
                foreach (AssetFactory.RegisteredAssetTypes type in Enum.GetValues(typeof(AssetFactory.RegisteredAssetTypes)))
                {
                    m_assetDataBase[type] = new AssetBranch(type, Instance);
                }
            }
            return m_assetDataBase;
        }
    }
    #endregion

    #region Bundle Directory
    /// <summary>
    /// The path to find the asset bundles on the current platform.
    /// </summary>
    public static string FindAssetbundlePath
    {
        get
        {
            // In the editor, bundles are read from the StreamingAssets folder under the project's
            // data path.
            if (Application.isEditor)
            {
                return Application.dataPath + Path.DirectorySeparatorChar + AssetbundleMainPath;
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // On Android the data path is the APK file, and "!/assets" addresses the
                    // assets folder inside it.
                    return Application.dataPath + "!/assets";
                    
                }
                else
                {
                    // Other players use Unity's streaming assets path.
                    return Application.streamingAssetsPath;
                }
            }
        }
    }
    #endregion Bundle Directory
    public List<AssetsGroupNeeded> PendingAssetsGroups
    {
        get
        {
            // Created lazily, and recreated after RunClearResources nulls it.
            if (m_pendingAssetsGroups == null)
            {
                m_pendingAssetsGroups = new List<AssetsGroupNeeded>();
            }
            return m_pendingAssetsGroups;
        }
    }
    public List<AssetsGroupNeeded> PendingAssetsProcessingByOtherGroups
    {
        get
        {
            // Created lazily; LoadAssetGroup adds groups to it and the sweeps remove them once
            // they are complete.
            if (m_pendingAssetsProcessingByOtherGroups == null)
            {
                m_pendingAssetsProcessingByOtherGroups = new List<AssetsGroupNeeded>();
            }
            return m_pendingAssetsProcessingByOtherGroups;
        }
    }
    #endregion Properties

    #region Callbacks
	
    private void Awake()
    {
        Diagnostics.RegisterContextForLogging(this, UnityEngine.LogType.Warning);
    }
    private void Start()
    {
        // Only the component that Instance resolves to survives; any other factory removes itself
        // and its GameObject.
        if (this != Instance)
        {
            Diagnostics.LogWarning("Multipile Asset Factories in the scene, deleating this one.", this);
            GameObject go = this.gameObject;
            Destroy(this);
            Destroy(go);
            return;
        }
    }

    private List<AssetsGroupNeeded> m_pendingAssetsGroups;
    private List<AssetsGroupNeeded> m_pendingAssetsProcessingByOtherGroups;

    /// <summary>
    /// Just updates each asset depending on type.
    /// </summary>
    protected void Update()
    {
        // Branches are updated every frame except the one in which a pending load is first seen
        // complete; in that frame only m_loading is cleared.
        if (m_loading == true && BranchesDone == true)
        {
            m_loading = false;
        }
        else
        {
            UpdateBranches();
        }
    }
    private void UpdateBranches()
    {
        // Each branch advances its unfinished elements; finished elements are skipped inside
        // AssetBranch.Update.
        foreach (AssetBranch branch in AssetDataBase.Values) 
        {
            branch.Update();
        }
    }
    private bool BranchesDone
    {
        get
        {
            // True only when every branch, including empty ones, has all its elements loaded.
            foreach (AssetBranch it in AssetDataBase.Values)
            {
                if (it.AllElementsLoaded == false)
                {
                    return false;
                }
            }
            return true;
        }
    }
    #endregion Callbacks

    #region Non-Inner Methods

    #region Add Assets To Load 
    /// <summary>
    /// Adds an asset to the list to load.
    /// </summary>
    /// <param name="nameOfAssetBundle"></param>
    /// <param name="asset"></param>
    /// <returns>True if success</returns>
    private bool AddAssetsToLoad(AssetElement.AssetRequestFinishedDelegate finishedEvent,AssetFactory.RegisteredAssetTypes type,string nameOfAssetBundle, string asset)
    {
        return AddAssetsToLoad_Internal(finishedEvent, type, nameOfAssetBundle, asset);
    }
    private bool AddAssetsToLoad_Internal(AssetElement.AssetRequestFinishedDelegate finishedEvent, RegisteredAssetTypes type, string nameOfAssetBundle, string asset)
    {
        // Requests made on a component other than the cached instance are refused with an error.
        if (this != m_instance)
        {
            Diagnostics.LogError("Do not call this method without going throught the \"AssetFactory.Instance\" method.", this);
            return false;
        }
        if (nameOfAssetBundle == null ||
               nameOfAssetBundle == string.Empty ||
               nameOfAssetBundle == BundledObject.UninitializedName)
        {
            Diagnostics.Log("Invalid asset bundle name.", this);
            return false;
        }
        if (asset == null ||
            asset == string.Empty ||
            asset == BundledObject.UninitializedName)
        {
            Diagnostics.Log("Invalid asset name.", this);
            return false;
        }

        // The lazily built table has an entry for every enum value, so a valid type always passes.
        if (AssetDataBase.ContainsKey(type)==false)
        {
            return false;
        }


        if (AssetDataBase[type].Contains(nameOfAssetBundle, asset) == false)
        {
            // Setting m_loading lets Update notice when the branches next become fully loaded.
            m_loading = true;
            AssetDataBase[type].AddObjectRequest(finishedEvent, nameOfAssetBundle, asset);
        }
        else
        {
            // For an asset that is already loaded, the callback runs synchronously with the
            // existing element.
            if (finishedEvent != null)
            {
                UnityEngine.Debug.Log("FORCE Call");
                finishedEvent(GetAssetElement(type, nameOfAssetBundle, asset));
            }
        }

        return true;
    }
    #endregion Add Assets To Load
    #region Get Asset
    private AssetElement GetAssets_Internal(RegisteredAssetTypes type, string nameOfAssetBundle, string asset)
    {
        if (this != m_instance)
        {
            Diagnostics.LogError("Do not call this method without going throught the \"AssetFactory.Instance\" method.", this);
            return null;
        }

        if (AssetDataBase.ContainsKey(type) == false)
        {
            return null;
        }

        AssetBranch branch = AssetDataBase[type];
        // Contains is checked first so that only a finished element is fetched.
        if (branch != null && branch.Contains(nameOfAssetBundle,asset) == true)
        {
            AssetElement element = branch.GetAsset(nameOfAssetBundle,asset);
            return element;
        }
        return null;
    }
    private bool Contains_Internal(RegisteredAssetTypes type, string nameOfAssetBundle, string asset)
    {
        if (this != m_instance)
        {
            Diagnostics.LogError("Do not call this method without going throught the \"AssetFactory.Instance\" method.", this);
            return false;
        }

        if (AssetDataBase.ContainsKey(type) == false)
        {
            return false;
        }
        // Applies the same finished-only rule as AssetBranch.Contains.
        return AssetDataBase[type].Contains(nameOfAssetBundle, asset);
    }
    #endregion Get Asset
    #endregion Non-Inner Methods
}
