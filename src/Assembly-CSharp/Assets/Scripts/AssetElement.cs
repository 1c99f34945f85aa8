using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

[Serializable]
public class AssetElement
{
	public delegate void AssetRequestFinishedDelegate (AssetElement finishedAssetElement);
	private AssetRequestFinishedDelegate m_finishedEvent = null;
	
	/// <summary>
	/// Name of the asset/directory in the asset bundle
	/// </summary>
	private string m_name = "Un-Named";
	public string Name  
	{ 
		get { return m_name; } 
		protected set { m_name = value; }
	}
	
	/// <summary>
	/// Name of the directory assetbundle file is in
	/// </summary>
	private string m_bundleName = "Invalid Bundle";
	public string BundleName 
	{
		get { return m_bundleName; } 
		protected set { m_bundleName = value; }
	}
	
	/// <summary>
	/// Asset's type
	/// </summary>
	private AssetFactory.RegisteredAssetTypes m_type;
	public AssetFactory.RegisteredAssetTypes Type 
	{ 
		get { return m_type; }
		protected set { m_type = value; }
	}
	
	public AssetElement (AssetRequestFinishedDelegate finishedEvent, string name, string bundleName, AssetFactory.RegisteredAssetTypes type)
	{
		m_finishedEvent = finishedEvent;
		Name = name;
		BundleName = bundleName;
		Type = type;
	}
	
	/// <summary>
	/// Returns a string that represents the current asset.
	/// </summary>
	/// <returns>
	/// A string that represents the current asset.
	/// </returns>
	public override string ToString ()
	{
		return string.Format ("[AssetElement: Name={0}, BundleName={1}, Type={2}, GameObjectRequest={3}, FinishedLoadingAsset={4}, StartedLoadingWWW={5}]", Name, BundleName, Type, GameObjectRequest, FinishedLoadingAsset, StartedLoadingWWW);
	}

	/// <summary>
	/// The request from the current assetbundle that can be polled to see if it is done.  It is grabbed via name.
	/// </summary>
	private AssetBundleRequest m_gameObjectRequest = null;
	public AssetBundleRequest GameObjectRequest 
	{
		get 
		{
			if (!StartedLoad && m_gameObjectRequest == null && CurrentWWW != null && CurrentWWW.isDone && CurrentWWW.assetBundle != null) 
			{
				StartedLoad = true;
				try 
				{
					m_gameObjectRequest = CurrentWWW.assetBundle.LoadAsync (Name, typeof(GameObject));
				} 
				catch (System.Exception ex) 
				{
					Debug.LogException (ex);
				}
			}
			return m_gameObjectRequest; 
		}
	}
	
	protected bool StartedLoad { get; set; }
	
	private bool m_finishedLoadingAsset = false;
	public bool FinishedLoadingAsset 
	{ 
		get { return m_finishedLoadingAsset; } 
		private set { m_finishedLoadingAsset = value; } 
	}
	
	/// <summary>
	/// We need to poll the Assetbundle request loader to see if we are done loading and if so fire finishedEvent with requested assets.
	/// </summary>
	public void UpdateElement ()
	{
		if (FinishedLoadingAsset) return;
		
		if (CurrentWWW == null || !CurrentWWW.isDone) return;
		if (GameObjectRequest == null || !GameObjectRequest.isDone) return;
		
		FinishedLoadingAsset = true;
		
		if (m_finishedEvent != null)
		{
			UnityEngine.Object asset = GameObjectRequest.asset;
			ReferncesToAllObjectsLoaded.Enqueue (asset);
			if (asset != null)
			{
				m_finishedEvent (this);
				m_finishedEvent = null;
			}
			else
			{
				Debug.LogError ("Could not load asset " + BundleName + "~" + Name);
			}
		}
		else
		{
			Debug.LogWarning ("No finished event");
		}
	}
	
	private static Queue<UnityEngine.Object> m_referncesToAllObjectsLoaded = null;
	protected static Queue<UnityEngine.Object> ReferncesToAllObjectsLoaded 
	{	
		get 
		{
			if (m_referncesToAllObjectsLoaded == null)
			{
				m_referncesToAllObjectsLoaded = new Queue<UnityEngine.Object> ();
			}
			return m_referncesToAllObjectsLoaded;
		}
	}
	
	public static void ClearResources (bool destroy)
	{
		if (m_referncesToAllObjectsLoaded != null)
		{
			while(m_referncesToAllObjectsLoaded.Count > 0)
			{
				UnityEngine.Object referencedObject = m_referncesToAllObjectsLoaded.Dequeue ();
				UnityEngine.Object.DestroyImmediate (referencedObject, true);
				referencedObject = new UnityEngine.Object ();
				referencedObject = null;
			}
		}
		
		m_referncesToAllObjectsLoaded = null;
		
		if (m_wwws != null)
		{
			foreach (WWW wwwObj in m_wwws.Values)
			{
				try
				{
					wwwObj.assetBundle.Unload (false);
				}
				catch (System.Exception ex)
				{
					Debug.LogException (ex);
				}
				
				wwwObj.Dispose ();
			}
			
			m_wwws.Clear ();
		}
		
		if (destroy)
		{
			m_wwws = null;
		}
	}
	
	/// <summary>
	/// If we've already started loading we don't want to ask for it again so this is set.
	/// </summary>
	private bool m_startedLoad = false;
	/// <summary>
	/// If we've already started loading we don't want to ask for it again so this is set.
	/// </summary>
	public bool StartedLoadingWWW 
	{
		get { return m_startedLoad; }
		set { m_startedLoad = value; }
	}
	
	private static Dictionary<string, WWW> m_wwws = null;
	protected static Dictionary<string, WWW> Wwws 
	{
		get 
		{
			if (m_wwws == null)
			{
				m_wwws = new Dictionary<string, WWW> ();
			}
			return m_wwws;
		}
	}
	
	protected WWW CurrentWWW
	{ 
		get 
		{ 
			if (!Wwws.ContainsKey (BundleName) && !StartedLoadingWWW)
			{
				string typeDir = Path.Combine (AssetFactory.AssetbundlePath, Type.ToString ());
				string bundleDir = Path.Combine (typeDir, BundleName);
				string url = Path.Combine (bundleDir, BundleName + "." + AssetFactory.AssetExtension);
				
				FinishedLoadingAsset = false;
				StartedLoadingWWW = true;
				
				string prefix = "file://";
				if (Application.platform == RuntimePlatform.Android)
				{
					prefix = "jar:" + prefix;
				}
				Wwws.Add (BundleName, new WWW (prefix + url));
			}
			
			return Wwws [BundleName];
		}
	}
}
