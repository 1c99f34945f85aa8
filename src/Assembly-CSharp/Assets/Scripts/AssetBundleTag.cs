using System;

[Serializable]
public class AssetBundleTag
{
	public AssetFactory.RegisteredAssetTypes Type = AssetFactory.RegisteredAssetTypes.Total;
	
	public string BundleName = string.Empty;

	public string AssetName = string.Empty;

	public AssetBundleTag (AssetFactory.RegisteredAssetTypes type, string bundleName, string assetName)
	{
		Type = type;
		BundleName = bundleName;
		AssetName = assetName;
	}

	public override bool Equals (System.Object obj)
	{
		// If parameter is null return false.
		if (obj == null) 
		{
			return false;
		}

		// If parameter cannot be cast to AssetBundleTag return false.
		AssetBundleTag bundleTag = obj as AssetBundleTag;
		// Cast to object so the null test is a reference check, not a call to the overloaded ==
		// operator.
		if ((object)bundleTag == null) 
		{
			return false;
		}
		
		// Return true if the fields match:
		return (Type == bundleTag.Type) && (BundleName == bundleTag.BundleName) && (AssetName == bundleTag.AssetName);
	}
	
	/// <summary>
	/// Hashes the same three fields Equals compares, so equal tags give equal hashes.
	/// </summary>
	public override int GetHashCode ()
	{
		// Unchecked lets the multiply-and-add wrap on overflow instead of throwing in a checked
		// build.
		unchecked
		{
			int hash = 17;
			hash = hash * 31 + Type.GetHashCode ();
			hash = hash * 31 + (BundleName != null ? BundleName.GetHashCode () : 0);
			hash = hash * 31 + (AssetName != null ? AssetName.GetHashCode () : 0);
			return hash;
		}
	}
	
	public static bool operator == (AssetBundleTag a, AssetBundleTag b)
	{
		// If both are null, or both are same instance, return true.
		if (System.Object.ReferenceEquals(a, b)) 
		{
			return true;
		}
		
		// If one is null, but not both, return false.
		if (((object)a == null) || ((object)b == null)) 
		{
			return false;
		}
		
		// Return true if the fields match:
		return (a.Type == b.Type) && (a.BundleName == b.BundleName) && (a.AssetName == b.AssetName);
	}
	
	
	public static bool operator != (AssetBundleTag a, AssetBundleTag b)
	{
		return !(a == b);
	}
}
