/*
 * Runs once when the component wakes, on Windows Phone, Windows Store or editor platforms only,
 * and sets this ad component up. It keeps a single instance and uses a persistent global object to
 * tell the first load ("pread") from later loads ("postad"). It fills in default identifiers,
 * strips unwanted characters from the names and puts the app name into the ad URLs. It builds a
 * query string from app and device data and copies key values into the global object's
 * GlobalVariables component.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;


public class PostPreAdWindowsPhone : MonoBehaviour {
	
	private string myProdName;
	private string prePostAd;
	private string myPictureName;
	
	public GameObject GlobalVariables;
	private Texture2D preAdImage;
	public Texture2D loadingImage; 
	public Texture exitButton;
	
	/// <summary>
	/// The "§§§" placeholder in these URLs is replaced in Awake with the cleaned, lower-case app
	/// name.
	/// </summary>
	private string myPreADUrl = "http://§§§.wp.miviren.example/games/wp/ad/pread/pread.pl";
	private string myRedirectURL = "http://§§§.wp.miviren.example/games/wp/ad/pread/redirect.pl"; 
	
	private string myPostADUrl = "http://§§§.wp.miviren.example/games/wp/ad/postad/postad.pl";
	private string myPostRedirectURL = "http://§§§.wp.miviren.example/games/wp/ad/pread/redirect.pl";
	
	private float myProportion = 1f;
		
	public string myAppName;
	
	public string myAppVersion; 
	private string requestedAdType;
	
	public string myBundleIdentifier;
	public string myBundleVersion;
	public int myBundleVersionCode;
	
	public string URLpage = "http://www.elbera.example";
	
	private float calculatePosition;
	
	private string myQuery = string.Empty;
	
	private float rotAngle;
	private float savedTime;
	
	public int nextLevel;
	
	public bool useOptimizer = true;
	private WWWForm form;
	
	
	public bool premiumApp;
	private bool dieApp;
	
	private bool StopShowingPread;
	private bool preadAlreadyShown;
	
	private int waitFrames;


	[MultilineAttribute] public string manifestLanguagesPhone = string.Empty;
	[MultilineAttribute] public string manifestLanguagesStore = string.Empty;
	[MultilineAttribute] public string manifestLanguagesNames = string.Empty;
	[SpaceAttribute(20)] public bool ManifestRecordSetting;




	void Awake () {
		
		// On any other runtime platform, disabling the component means Unity never calls its Start
		// or Update methods.
		if (  Application.platform != RuntimePlatform.WP8Player
		    && Application.platform != RuntimePlatform.WSAPlayerARM
		    && Application.platform != RuntimePlatform.WSAPlayerX64
		    && Application.platform != RuntimePlatform.WSAPlayerX86
		    && Application.platform != RuntimePlatform.WindowsEditor
		    && Application.platform != RuntimePlatform.OSXEditor) {
		    enabled = false; 
		    return; 
		}
		
		// Counts the active instances of this exact type, including this one.
		UnityEngine.Object[] objs = FindObjectsOfType(GetType());
		// When a second copy exists, this object is queued for destruction and the rest of Awake
		// is skipped.
		if (objs.Length >= 2)  {
			
			Destroy(gameObject);
			return;
		}

		form = new WWWForm();
		// GameObject.Find only returns active objects, so each lookup is repeated inside its null
		// check before the object is deactivated.
		if(!useOptimizer){
			if(GameObject.Find("Optimize Screen Resolution")){    
				GameObject.Find("Optimize Screen Resolution").SetActive(false);  
			}
			if(GameObject.Find("Background Screen Optimizer")){    
				GameObject.Find("Background Screen Optimizer").SetActive(false);  
			}   
		}

		// Only an exactly empty string triggers a default here.
		if(myBundleIdentifier == string.Empty){myBundleIdentifier = "com.elbera.preadplugintest";	Debug.LogWarning("NO myBundleIdentifier in PostPreAdWindowsPhone.cs FOUND!!!! - Setting id to standard id.");}
		if(myAppVersion == string.Empty){myAppVersion = "1.0"; Debug.LogWarning("NO myAppVersion in PostPreAdWindowsPhone.cs FOUND!!!! - Setting id to standard id.");}
		if(myBundleVersion == string.Empty){myBundleVersion = "1.0"; Debug.LogWarning("NO myBundleVersion in PostPreAdWindowsPhone.cs FOUND!!!! - Setting id to standard id.");}
		if(myBundleVersionCode == 0){myBundleVersionCode = 0; Debug.LogWarning("NO myBundleVersionCode in PostPreAdWindowsPhone.cs FOUND!!!! - Setting id to standard id.");}
		
		if(myAppName == string.Empty){myAppName = "Test"; Debug.LogWarning("NO myAppName in PostPreAdWindowsPhone.cs FOUND!!!! - Setting id to standard id.");}
		
		// The global object is marked DontDestroyOnLoad, so it survives scene loads. The first
		// Awake in a session creates it and picks "pread", and every later Awake finds it and
		// picks "postad".
		GameObject Global = GameObject.Find("_KC Global Variable - do not destroy");
			if(!Global){
				Global = Instantiate(this.GlobalVariables) as GameObject;
				Global.name = "_KC Global Variable - do not destroy";
				DontDestroyOnLoad(Global);
				prePostAd = "pread";
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread = "pread";
			}else{
				prePostAd = "postad";
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread = "postad";
			}
			// The postad URLs are swapped in before the placeholder replacement below, so both
			// sets get the app name.
			if(prePostAd == "postad"){
				myPreADUrl = myPostADUrl;	
				myRedirectURL = myPostRedirectURL;	
			}
		
		// Premiumapp - keine Anzeige
		if(premiumApp){
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp = true;
		}
		
		// Lower-casing first keeps capital letters, which the regex would otherwise strip. For
		// example, "My Game 2!" becomes "my game 2!" and then "mygame2".
		myAppName = myAppName.ToLower();
		myAppName = Regex.Replace(myAppName, "[^a-z0-9]+", string.Empty);  // entfernt allen text vor, hinter und innerhalb des Namens und nur Kleinbuchstaben sind hier erlaubt. Selbst Grossbuchstaben machen schon probleme
		
		myPreADUrl = myPreADUrl.Replace("§§§", myAppName);  
		myRedirectURL = myRedirectURL.Replace("§§§", myAppName);  
		
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name = myAppName;
		// Keeps only letters, digits and dots, so "com.my-app_1" becomes "com.myapp1".
		myBundleIdentifier = Regex.Replace(myBundleIdentifier, "[^a-zA-Z0-9\\.]+", string.Empty);  // entfernt allen text vor, hinter und innerhalb der ID.
		
		// Device strings are filtered the same way so they can be placed in the query without
		// spaces or separators such as '&'.
		string deviceName =  			Regex.Replace(SystemInfo.deviceName, "[^a-zA-Z0-9\\.]+", string.Empty);  // entfernt allen text vor, hinter und innerhalb der ID.
		string deviceModel = 			Regex.Replace(SystemInfo.deviceModel, "[^a-zA-Z0-9\\.]+", string.Empty);  // entfernt allen text vor, hinter und innerhalb der ID.
		string deviceType = 			Regex.Replace(SystemInfo.deviceType.ToString(), "[^a-zA-Z0-9\\.]+", string.Empty);  // entfernt allen text vor, hinter und innerhalb der ID.
		string deviceOperatingSystem = 	Regex.Replace(SystemInfo.operatingSystem, "[^a-zA-Z0-9\\.]+", string.Empty);  // entfernt allen text vor, hinter und innerhalb der ID.
		
		// deviceName is sent both in the fingerprint and as build_brand. deviceUniqueIdentifier is
		// appended without filtering.
		string addFingerPrint = "&build_fingerprint=device:"+deviceName+".model:"+deviceModel+".type:"+deviceType+"&build_model="+deviceModel+"&build_brand="+deviceName+"&app_code="+myBundleVersionCode+"&user_id="+SystemInfo.deviceUniqueIdentifier+"&sysos="+deviceOperatingSystem;
		// The parameters are joined with '&' and no leading '?'. Values are not URL-encoded, and
		// the language is the SystemLanguage enum name, such as "English".
		myQuery = "own_apps="+myBundleIdentifier+"&app_ver="+myAppVersion+"&app_name="+myAppName+"&app_id="+myBundleIdentifier+"&app_la="+Application.systemLanguage+addFingerPrint;
        
		// The global object now holds the filtered identifier, not the raw Inspector value.
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id = myBundleIdentifier;
		
		// Only the loadingActivityIndicator component is disabled; the "Loading Indicator" object
		// itself stays active.
		if(GameObject.Find("Loading Indicator")){
			GameObject.Find("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled = false;
		}      
	
	}
}
