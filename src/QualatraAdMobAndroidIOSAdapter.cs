/*
 * Shows one AdMob banner on Android and iOS and reports its state as a string. Start picks the ad
 * unit id once: each empty id field gets a default, then the build id read from the
 * GlobalVariables object, or running on iPhone, can replace adMobPublisherId. createBanner, ShowAd
 * and RefreshAd build and load the BannerView on first use, later calls only show it, and RemoveAd
 * hides it. SDK callbacks and these calls set the error and adOK flags that CheckAd turns into a
 * status string.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class QualatraAdMobAndroidIOSAdapter : MonoBehaviour {

	[Space(20)]
  public string adMobPublisherId;
  public string adMobPublisherIdAmazon;
  public string adMobPublisherIdSamsung;
  public string adMobPublisherIdIOS;
  
  
  /// <summary>
  /// Set as soon as creation is requested, even where no view gets built; only a failed load clears
  /// it again.
  /// </summary>
  private bool _bannerCreated = false;
  public bool testAdMob = false;
  
  
  private BannerView bannerView;

  /// <summary>
  /// error outranks adOK in CheckAd, so a failed load reports "error" until ShowAd, RefreshAd or
  /// RemoveAd clears it.
  /// </summary>
  private bool error = false;
  private bool adOK = false;

  [SerializeField]
  [Space(20)]
  public AdPosition placement = AdPosition.Bottom;
  private AdSize bannerFormat = AdSize.SmartBanner; 
  
    
  
  [Space(20)]
  public bool printDebug = true;
  
  private void Start() {
  
  	
  	
  	  	if(adMobPublisherId == string.Empty) {
  			Debug.LogWarning("NO PUBLISHER ID FOR ADMOB BANNER ANDROID FOUND!!!! - Setting id to standard id.");
  			adMobPublisherId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
  		}
  		
  		
  		if(adMobPublisherIdAmazon == string.Empty) {
  			Debug.LogWarning("NO PUBLISHER ID FOR ADMOB BANNER AMAZON ANDROID FOUND!!!! - Setting id to standard id.");
  			adMobPublisherIdAmazon = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
  		}
  		
  		
  		if(adMobPublisherIdSamsung == string.Empty) {
  			Debug.LogWarning("NO PUBLISHER ID FOR ADMOB BANNER SAMSUNG ANDROID FOUND!!!! - Setting id to standard id.");
  			adMobPublisherIdSamsung = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
  		}
  		
  		
  		if(adMobPublisherIdIOS == string.Empty) {
  			Debug.LogWarning("NO PUBLISHER ID FOR ADMOB BANNER IOS FOUND!!!! - Setting id to standard id.");
  			adMobPublisherIdIOS = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
  		}
  		
  		
  		// These checks run in order, so later ones win: a build id containing both texts ends with
  		// adMobPublisherIdSamsung, and on iPhone the iOS id replaces either. The named GameObject
  		// must exist and carry GlobalVariables, or the lookup throws.
  		if(adMobPublisherIdAmazon != string.Empty && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id.Contains("amazon")) {
  			adMobPublisherId = adMobPublisherIdAmazon;
  		}
  		
  		
  		
  		
  		if(adMobPublisherIdSamsung != string.Empty && GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id.Contains("samsung")) {
  			adMobPublisherId = adMobPublisherIdSamsung;
  		}
  		
  		
  		
  		if(Application.platform == RuntimePlatform.IPhonePlayer) {
  			adMobPublisherId = adMobPublisherIdIOS;
  		} 
  	
  }
  	
  	
  	
  	// Create banner
  	private void createBannerIntern() {
  		
			// The banner view uses whatever id adMobPublisherId holds now, so Start's choice
			// applies only to banners created after it has run.
			if(Application.platform == RuntimePlatform.IPhonePlayer && (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)) {
				bannerView = new BannerView(adMobPublisherId, AdSize.SmartBanner, placement);
			}
			else {
	  			bannerView = new BannerView(adMobPublisherId, AdSize.SmartBanner, placement);
			}
			
			
	  		// Register for ad events.
	          bannerView.AdLoaded += HandleAdLoaded;
	          bannerView.AdFailedToLoad += HandleAdFailedToLoad;
	          bannerView.AdOpened += HandleAdOpened;
	          bannerView.AdClosing += HandleAdClosing;
	          bannerView.AdClosed += HandleAdClosed;
	          bannerView.AdLeftApplication += HandleAdLeftApplication;
	  
	  		
	  		// Load a banner ad.
	          bannerView.LoadAd(createAdRequest());
	          
	          if(printDebug)
	    			Debug.LogWarning("Admob android/ios banner: Banner Created");
  		 
  	}
  
  
  
  
  
  // Returns an ad request with custom ad targeting.
  private AdRequest createAdRequest() {
  	// With testAdMob the request carries test devices and fixed targeting values; otherwise it is
  	// an empty request.
  	if(testAdMob) {
			return new AdRequest.Builder()
				.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
				.AddKeyword("game")
				.SetGender(Gender.Male)
				.SetBirthday(new DateTime(1985, 1, 1))
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg", "9B30FF")
				.Build();
		}
		else {
			return new AdRequest.Builder()
					.Build();
		}
  }
  
  
  
    public void HandleAdLoaded(object sender, EventArgs args) {
    	if(printDebug)
    		Debug.Log("Admob android/ios banner: HandleAdLoaded event received.");
    		
        adOK = true;
        error = false;
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
    	if(printDebug)
    		Debug.Log("Admob android/ios banner: HandleAdFailedToLoad: ");
    		
    	// Destroying the view and clearing _bannerCreated makes the next ShowAd or RefreshAd build
    	// and load a new view instead of reusing this one.
    	error = true;
    		
    	bannerView.Destroy();
    		
    	_bannerCreated = false;
    }

    public void HandleAdOpened(object sender, EventArgs args) {
    	if(printDebug)
    		Debug.Log("Admob android/ios banner: HandleAdOpened event received");
    		
    	adOK = true;
        error = false;
    }

    void HandleAdClosing(object sender, EventArgs args) {
    	if(printDebug)
    		Debug.Log("Admob android/ios banner: HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args) {
    	if(printDebug)
    		Debug.Log("Admob android/ios banner: HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args) {
    	if(printDebug)
    		Debug.Log("Admob android/ios banner: HandleAdLeftApplication event received");
    }
    
    
    
    // Create Ad Banner
    public void createBanner() {
  		
  	// Set before the platform check, so in the editor the flag is true while bannerView stays
  	// null; every use of bannerView repeats the platform check.
  	_bannerCreated = true;
  		
  		if(printDebug)
    		Debug.Log("Admob android/ios banner: create date - " + bannerFormat + " - " + placement);
  		
  		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
  			createBannerIntern();
  		}
  	}
  	
  	
  	// Remove Ad Banner
  	public void RemoveAd() {
  		
  		error = false;
  	
  		if(_bannerCreated) {
				if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
  				// Only hides the view; it stays loaded so ShowAd can show it again without a new
  				// request.
  				bannerView.Hide();
  			}
  			
  		}
  		adOK = false;
  	}
  	
  	
  	// Show Banner Ad
  	public void ShowAd() {
  		error = false;
  	
  		// Showing an existing view sets adOK at once; when a view has to be created, adOK stays
  		// false until HandleAdLoaded or HandleAdOpened sets it.
  		if(_bannerCreated && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
  			adOK = true;
  			bannerView.Show();
  		}
  		else {
  			adOK = false;
  			createBanner();
  		}
  	}
  	
  	
  	/// <summary>
  	/// Behaves exactly like ShowAd: an existing view is shown again, with no new ad request.
  	/// </summary>
  	public void RefreshAd() {
  		error = false;
  	
  		if(_bannerCreated && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
  			adOK = true;
  			bannerView.Show();
  		}
  		else {
  			adOK = false;
  			createBanner();
  		}
  	}
  	
  	
  	
  	
  	
  	
  	/// <summary>
  	/// For example, after a failed load error is true and this returns "error"; after ShowAd on a
  	/// created banner it returns "adOK"; after RemoveAd it returns "adNotOK".
  	/// </summary>
  	public string CheckAd() {
  		if(error) {
  			return "error";
  		}
  		
  		
  		if(adOK) {
  			return "adOK";
  		}
  		
  		return "adNotOK";
  	}
}
