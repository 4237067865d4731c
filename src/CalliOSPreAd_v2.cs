using UnityEngine; 


/// <summary>
/// Holds the pre-ad request addresses, app identity fields and display settings; this class has no
/// methods, so every value here is only stored.
/// </summary>
public class CalliOSPreAd_v2 : MonoBehaviour {
	
	string myCheckUrl = "http://§§§.iphone.adserver.example/games/ad/pread/check.pl";
	string myPreADUrl = "http://§§§.iphone.adserver.example/games/ad/pread/pread_unity.pl";
	string myRedirectURL = "http://§§§.iphone.adserver.example/games/ad/pread/redirect.pl";
	public string URLpage = "http://www.shop.example";
	private string myProdName; 
	private string myAppNativeInfos; 
	private string prePostAd = "pread";
	//loading image here
	public GameObject GlobalVariables;
	private Texture2D preAdImage; 
	
	public Texture2D loadingImage;
	
	//exit button and close image
	public Texture exitButton;
	private string postQuery;
	private string myPictureName;
	/// <summary>
	/// Scale factor for the ad image, starting at 1 so the image is unscaled until changed.
	/// </summary>
	private float myProportion = 1f;
	
	//get application info parameters from app (necessary for iOS)
	public string myAppName;
	public string myAppVersion;
	string requestedAdType;
	
	public string myBundleIdentifierIphone;
	public string myBundleVersion;
	public int myBundleVersionCode;
	
	//Variables for UnityRemote
	float calculatePosition;
	float rotAngle;
	
	//Variables to save time
	float savedTime = 0;
	public int nextLevel = 0;
	
	//Form variable 
	WWWForm form;
	
	//Optimizer
	public bool useOptimizer = true;
	public bool premiumApp;
	
	//Permission to stop showing the pread
	private bool StopShowingPread = false;
	/// <summary>
	/// Both flags start false, so the pre-ad is neither blocked nor marked as already shown.
	/// </summary>
	private bool preadAlreadyShown = false;
	
	private int waitFrames = 0;
	
	[Space(20)]
	public bool testWithWindowsEditor = false;
	public bool printDebug = false;
}
