/*
 * Shows a Google Mobile Ads banner on Android and iOS and, through OnGUI, draws a half-transparent
 * background texture behind it. Awake settles the ad unit id. createBanner, ShowAd or RefreshAd
 * then build the BannerView, size it from the screen diagonal and load it. The ad event handlers
 * and the public calls share the adOK and error flags, which OnGUI reads to decide whether to draw
 * and CheckAd reports as a string.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class QualatraAdxAdapter : MonoBehaviour 
{
	[Space(20)]
	public string adxPublisherId;
	public string adxPublisherIdIOS;

    /// <summary>
    /// Set by createBanner even on platforms where no BannerView is built; a failed load clears it
    /// so the next ShowAd or RefreshAd builds a fresh banner.
    /// </summary>
    private bool _bannerCreated = false;

	public bool testAdx = false;

	private BannerView bannerView;
	
	private bool error = false;
	private bool adOK = false;

	public Texture2D background;

	[Space(20)]
	[SerializeField]
	public AdPosition placement = AdPosition.Bottom;

    private AdSize bannerFormat = AdSize.Banner;
		
    [Space(20)]
    public bool printDebug = true;

	void Awake()
	{
		if (adxPublisherId == string.Empty)
        {
			Debug.LogWarning("NO PUBLISHER ID FOR ADX BANNER FOUND!!!! - Setting id to standard id.");
			adxPublisherId = "YOUR_ANDROID_AD_UNIT_ID";
		}
		if (adxPublisherIdIOS == string.Empty)
        {
			Debug.LogWarning("NO PUBLISHER ID FOR ADX BANNER FOUND!!!! - Setting id to standard id.");
			adxPublisherIdIOS = "YOUR_IOS_AD_UNIT_ID";
		}

		//iOS Build
		if (Application.platform==RuntimePlatform.IPhonePlayer)
        {
            // The test check below runs after this, so with testAdx set the test id wins on both
            // platforms.
            adxPublisherId = adxPublisherIdIOS;
		}

		//Test AD
		if (testAdx) adxPublisherId = "YOUR_TEST_AD_UNIT_ID";
	}
	
	private float GetScreenSize()
	{
		float dpi = Screen.dpi;
		// Screen.dpi is 0 when unknown; 96 is used instead so the division stays finite.
		if (dpi == 0f)
		{
			dpi = 96f;
		}	
		// This is the diagonal in inches: 1080 x 1920 at 480 dpi gives about 2203 / 480 = 4.59,
		// under 6, so IsTablet returns false.
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi;
	}

	private bool IsTablet()
	{
		if(GetScreenSize() >= 6)
		{
			return true;
		}
		
		return false;
	}
	
	private void createBannerIntern()
    {
		// The chosen bannerFormat is also what OnGUI sizes the background strip from.
		if(IsTablet())
		{
            bannerFormat = AdSize.Leaderboard;
        }
		else
        {
            bannerFormat = AdSize.Banner;
        }

		// Handlers are attached before LoadAd, so the result of this first request reaches
		// HandleAdLoaded or HandleAdFailedToLoad.
		bannerView = new BannerView(adxPublisherId,  bannerFormat, placement);

        if (printDebug) Debug.Log("Adx banner: Banner definition - "+bannerFormat.Width + " - "+placement);

		//Add AD events
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;

		// Load a banner ad.
		bannerView.LoadAd(createAdRequest());

        if (printDebug) Debug.LogWarning("Adx android/ios banner: Banner Created");
	}

	private AdRequest createAdRequest()
    {
		if(testAdx)
		{
			return new AdRequest.Builder()
			.AddExtra("color_bg", "FF0000")
			.Build();
		}else
		{
			return new AdRequest.Builder().Build();
		}
	}

	#region Ad callback event handlers

	public void HandleAdLoaded(object sender, System.EventArgs args)
	{
		if (printDebug) Debug.Log("Adx banner: HandleAdLoaded event received.");

		adOK = true;
		error = false;
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		if (printDebug) Debug.Log("Adx banner: HandleAdFailedToLoad " + args.Message);

        error = true;
        adOK = false;

        // With the view destroyed and _bannerCreated cleared, a later ShowAd or RefreshAd goes
        // through createBanner and builds a new BannerView.
        bannerView.Destroy();
		
		_bannerCreated = false;
	}

	public void HandleAdOpened(object sender, System.EventArgs args)
	{
		if (printDebug) Debug.Log("Adx banner: HandleAdOpened event received");

		adOK = true;
		error = false;
	}

	void HandleAdClosing(object sender, System.EventArgs args)
	{
		if (printDebug) Debug.Log("Adx banner: HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, System.EventArgs args)
	{
		if (printDebug) Debug.Log("Adx banner: HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, System.EventArgs args)
	{
		if (printDebug) Debug.Log("Adx banner: HandleAdLeftApplication event received");
	}

    #endregion
	
	private void OnGUI()
	{
		// adOK is also set by ShowAd and RefreshAd before their load finishes, so the strip can
		// appear before the ad does.
		if(adOK)
		{
			//Korrigierungsfaktor
			float hFactor = (float)Screen.height/(float)bannerFormat.Height;
			float wFactor = (float)Screen.width/(float)bannerFormat.Width;
			// In landscape the banner sides are swapped against the screen, so the scale matches
			// portrait: 1920 x 1080 with a 320 x 50 banner gives min(1080/320, 1920/50) = 3.375,
			// as 1080 x 1920 does.
			if(Screen.height < Screen.width)
			{
				hFactor = (float)Screen.height/(float)bannerFormat.Width;
				wFactor = (float)Screen.width/(float)bannerFormat.Height;
			}
			// The smaller factor sets the strip height: at 3.375 a 50-pixel banner becomes a
			// 168.75-pixel strip across the full width.
			float dfactor = wFactor;
			if(hFactor < wFactor) dfactor = hFactor;
			
			// A very low depth draws this in front of other OnGUI output.
			GUI.depth = -99999999;
			
			GUI.color = new Color(1f, 1f, 1f, 0.5f);
			
			if(placement == AdPosition.Bottom)
			{
				GUI.DrawTexture(new Rect(0, Screen.height-bannerFormat.Height*dfactor, Screen.width, bannerFormat.Height*dfactor), background);
			}else
			{
				GUI.DrawTexture(new Rect(0, 0, Screen.width, bannerFormat.Height*dfactor), background);
			}
		}
	}
	
	// Public Methods
	public void createBanner()
	{
        // The platform checks in RemoveAd, ShowAd and RefreshAd keep calls away from the
        // BannerView that is never built elsewhere.
        _bannerCreated = true;

        if (printDebug) Debug.Log("Adx android/ios banner: create date - " + bannerFormat + " - " + placement);

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            createBannerIntern();
        }
	}

	public void RemoveAd()
	{
		error = false;
		
        if (printDebug) Debug.Log("Adx android/ios banner: removing ad ");

        if(_bannerCreated)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		    {
			    bannerView.Hide();
            }
        }
        if (printDebug) Debug.Log("Adx android/ios banner: removing ad ");
        adOK = false;
	}

    public void ShowAd()
    {
        error = false;

        // If a banner exists, a new request is loaded and the view is shown again. Otherwise one
        // is built, and adOK waits for HandleAdLoaded.
        if(_bannerCreated && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
        {
			adOK = true;

            // Load a banner ad.
            bannerView.LoadAd(createAdRequest());

			bannerView.Show();
        }else
        {
			adOK = false;

			createBanner();
		}
	}

	public void RefreshAd()
	{
		error = false;
		// Same steps as ShowAd.
		if(_bannerCreated && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
        {
			adOK = true;
			
            // Load a banner ad.
            bannerView.LoadAd(createAdRequest());

            bannerView.Show();
        }else
		{
			adOK = false;
			
			createBanner();
		}
	}
	
    public string CheckAd()
	{
		if(error)
		{		
			return "error";
		}
		if(adOK)
		{
			return "adOK";
		}else
		{
			return "adNotOK";
		}
	}
}
