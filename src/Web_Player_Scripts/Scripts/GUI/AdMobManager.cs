/*
 * Keeps a single persistent banner-ad manager that survives scene loads and drives an Android Java
 * banner object. Start checks whether RemoveAds was purchased, then StartToInitialize notes which
 * banner IDs are set. On an Android device it chooses the phone or tablet ID by screen width and
 * builds the Java controller in Initialize. Every public show, hide, refresh and position call
 * first checks m_shouldShowAds and m_isInitialized, and all but HideBannerAd also check
 * reachability, so none acts before initialization. Pausing cancels the refresh timer; resuming or
 * regaining focus retries initialization and refreshes the ad.
 */
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public enum Position
	{
		TOP_LEFT,
		TOP_CENTER,
		TOP_RIGHT,
		CENTERED,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT
	}

	/// <summary>
	/// Cleared in Start when RemoveAds is purchased and again by RemoveAllAds; while false,
	/// initialization and all ad calls return early.
	/// </summary>
	private bool m_shouldShowAds = true;

	private static AdMobManager mInstance = null;

	private bool isUsingInterstitialIOS;

	private bool isUsingBannerIOS;

	private bool isUsingBanneriPadIOS;

	private bool isUsingBannerAndoid;

	private bool isUsingBannerAndroidTablet;

	[SerializeField]
	private string iPhoneBannerAdmobID;

	[SerializeField]
	private string iPadBannerAdmobID;

	[SerializeField]
	private string iOSinterstitialAdmobID;

	[SerializeField]
	private string androidBannerAdMobID;

	[SerializeField]
	private string androidBannerTabletAdMobID;

	[SerializeField]
	private AdMobManager.Position position;

	[SerializeField]
	private string[] iosTestDeviceIDs;

	[SerializeField]
	private string[] androidTestDeviceIDs;

	[SerializeField]
	private bool isTestingAds;

	/// <summary>
	/// Set once Initialize passes its checks, so later StartToInitialize calls return early;
	/// RemoveAllAds clears it.
	/// </summary>
	private bool m_isInitialized;

	private AndroidJavaObject adBannerViewController;

	private int HeightPixels;

	private int WidthPixels;

	/// <summary>
	/// True when the screen is wider than 5 inches; selects the tablet banner ID and the
	/// SetAsTablet call.
	/// </summary>
	private bool isTablet;

	public static AdMobManager Instance
	{
		get
		{
			return AdMobManager.mInstance;
		}
	}

	public void Awake()
	{
		// In the editor no instance registers, so Instance stays null there and callers guarding
		// on it skip ad calls.
		if (AdMobManager.mInstance == null)
		{
			if (!Application.isEditor)
			{
				AdMobManager.mInstance = this;
				UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			}
		}
		else
		{
			// An instance arriving while one is registered destroys itself, leaving the persistent
			// one.
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void OnDestroy()
	{
		if (Application.isEditor)
		{
			return;
		}
	}

	public void Start()
	{
		// StatManager must already exist when this Start runs.
		this.m_shouldShowAds = !StatManager.GetInstance().IsItemPurchased("RemoveAds");
		this.StartToInitialize();
	}

	public void StartToInitialize()
	{
		Debug.Log("Trying to initialize admob");
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || this.m_isInitialized)
		{
			Debug.Log("Cannot Initialize AdMob, no internet connection, or ads already purchased, or already initialized");
			return;
		}
		if (this.androidBannerAdMobID != null)
		{
			this.isUsingBannerAndoid = true;
		}
		if (this.androidBannerTabletAdMobID != null)
		{
			this.isUsingBannerAndroidTablet = true;
		}
		// This only logs; initialization continues and test ads are still requested.
		if (this.androidTestDeviceIDs.Length == 0 && this.isTestingAds)
		{
			Debug.Log("You must include your test device IDs if you want to use test ads");
		}
		if (Application.isEditor)
		{
			return;
		}
		// On iPhone the method returns before anything is initialized, so the ad calls there do
		// nothing.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		// Width in inches; for example, 1536 pixels at 264 dpi is about 5.8, over the 5-inch
		// cutoff, so the tablet ID is used.
		float widthInches = Screen.width / Screen.dpi;
		if (widthInches > 5f)
		{
			this.isTablet = true;
			this.Initialize(this.androidBannerTabletAdMobID, null, this.position, this.isTestingAds);
		}
		else
		{
			this.Initialize(this.androidBannerAdMobID, null, this.position, this.isTestingAds);
		}
	}

	public void OnApplicationPause(bool pause)
	{
		if (Application.isEditor)
		{
			return;
		}
		if (pause)
		{
			// On pause only the refresh timer of the Java controller is cancelled; the banner
			// itself stays.
			if (this.isUsingBannerAndoid && this.adBannerViewController != null)
			{
				this.adBannerViewController.Call("CancelRefreshTimer", new object[0]);
			}
		}
		else
		{
			// Resuming retries initialization, for example when the network was unreachable at
			// Start.
			if (!this.m_isInitialized)
			{
				this.StartToInitialize();
			}
			if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
			{
				return;
			}
			if (this.adBannerViewController != null)
			{
				this.adBannerViewController.Call("RefreshAd", new object[0]);
			}
		}
	}

	/// <summary>
	/// Fills HeightPixels and WidthPixels from the Android display metrics; each Java wrapper is
	/// disposed by its using block.
	/// </summary>
	private void GetDisplayMetricsAndroid()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (new AndroidJavaClass("android.util.DisplayMetrics"))
			{
				using (AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics", new object[0]))
				{
					using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						using (AndroidJavaObject windowManager = activity.Call<AndroidJavaObject>("getWindowManager", new object[0]))
						{
							using (AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay", new object[0]))
							{
								display.Call("getMetrics", new object[]
								{
									metrics
								});
								this.HeightPixels = metrics.Get<int>("heightPixels");
								this.WidthPixels = metrics.Get<int>("widthPixels");
							}
						}
					}
				}
			}
		}
	}

	private void Initialize(string admobID, string admobIntID, AdMobManager.Position position, bool isTesting)
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || this.m_isInitialized)
		{
			return;
		}
		// The flag is set before the Java object is created, so any re-entry returns at the guard
		// above.
		this.m_isInitialized = true;
		this.adBannerViewController = new AndroidJavaObject("com.braveria.admobplugin.AdBannerViewController", new object[0]);
		if (this.isTablet && this.isUsingBannerAndoid)
		{
			this.adBannerViewController.Call("SetAsTablet", new object[0]);
		}
		if (this.isTestingAds && this.androidTestDeviceIDs.Length > 0)
		{
			for (int i = 0; i < this.androidTestDeviceIDs.Length; i++)
			{
				this.adBannerViewController.Call("AddTestDevice", new object[]
				{
					this.androidTestDeviceIDs[i]
				});
			}
		}
		if (this.isUsingBannerAndoid)
		{
			// The position is passed as its int value, 0 for TOP_LEFT through 6 for BOTTOM_RIGHT.
			this.adBannerViewController.Call("InitializeAdMobForAndroid", new object[]
			{
				admobID,
				(int)position,
				isTesting
			});
			this.adBannerViewController.Call("RefreshAd", new object[0]);
		}
	}

	public void SetBannerPosition(AdMobManager.Position position)
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
		{
			return;
		}
		this.adBannerViewController.Call("SetBannerPosition", new object[]
		{
			position
		});
	}

	public void RefreshBannerAd()
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
		{
			return;
		}
		this.adBannerViewController.Call("RefreshAd", new object[0]);
	}

	public void HideBannerAd()
	{
		if (!this.m_shouldShowAds || !this.m_isInitialized)
		{
			return;
		}
		this.adBannerViewController.Call("HideAd", new object[0]);
	}

	public void ShowBannerAd()
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
		{
			return;
		}
		this.adBannerViewController.Call("ShowAd", new object[0]);
	}

	public void RefreshInterstitialAd()
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
		{
			return;
		}
		Debug.Log("Interstitial Ads for Android not supported");
	}

	public void PreLoadInterstitialAd(bool showInstant)
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
		{
			return;
		}
		Debug.Log("Interstitial Ads for Android not supported");
	}

	public void ShowInterstitialAd()
	{
		if (!this.m_shouldShowAds || Application.internetReachability == NetworkReachability.NotReachable || !this.m_isInitialized)
		{
			return;
		}
		Debug.Log("Interstitial Ads for Android not supported");
	}

	/// <summary>
	/// Afterwards Instance is null and m_isInitialized is false, and later StartToInitialize calls
	/// return because m_shouldShowAds is false.
	/// </summary>
	public void RemoveAllAds()
	{
		if (!this.m_isInitialized)
		{
			return;
		}
		this.m_shouldShowAds = false;
		this.HideBannerAd();
		Debug.Log("Removing ads not yet supported");
		AdMobManager.mInstance = null;
		this.m_isInitialized = false;
	}

	/// <summary>
	/// Clears only the static reference; the object itself stays alive.
	/// </summary>
	public void DestroyInstance()
	{
		AdMobManager.mInstance = null;
	}

	/// <summary>
	/// Regaining focus retries initialization, which returns early if already done or if ads are
	/// off.
	/// </summary>
	private void OnApplicationFocus(bool val)
	{
		if (val)
		{
			this.StartToInitialize();
		}
	}
}
