/*
 * Shows a full-screen ad image on Android when this scene starts, then either loads scene
 * nextLevel or quits the app. Awake picks "pread" or "postad" mode depending on whether the
 * persistent global object already exists, and builds a query string from the native plugin and
 * the app settings. Start adds the advertising ID, the limit-tracking flag and the orientation,
 * stores the query on the global object and starts GetAndroidPreAd. That coroutine posts the
 * query, then downloads or reuses a cached jpg in the "prepostad" directory, or falls back to a
 * random cached one. OnGUI draws that image with close and click zones, and draws a rotating
 * loading image until then. The exit paths end in myloadLevel for "pread" or QuitWait for
 * "postad", and the shared WWWForm is filled in GetAndroidPreAd and reused by getRedirect.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using QualatraWeb;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text.RegularExpressions;


public class CallJavaBridge : MonoBehaviour
{
	
	#region Variables	
	
	/// <summary>
	/// Native functions from the "javabridge" library; Awake reads their results as ANSI C strings
	/// with Marshal.PtrToStringAnsi and copies them into the query.
	/// </summary>
	[DllImport ("javabridge")]
	static extern System.IntPtr getOwnApps();
	[DllImport("javabridge")]
	static extern System.IntPtr getUserParams();
	
	private string myProdName;

 	/// <summary>
 	/// "§§§" is replaced in Awake by the cleaned app name, but only in myPreADUrl and
 	/// myRedirectURL, so the post URLs are copied over these two first when the mode is "postad".
 	/// </summary>
 	private string myPreADUrl="http://§§§.android.ads.example/android/ad/pread/pread.pl";

 	private string myRedirectURL="http://§§§.android.ads.example/android/ad/pread/redirect.pl";

 	private string myPostADUrl="http://§§§.android.ads.example/android/ad/postad/postad.pl";
	
 	private string myPostRedirectURL="http://§§§.android.ads.example/android/ad/pread/redirect.pl";

	/// <summary>
	/// Either "pread" or "postad"; it selects the endpoints and whether leaving the ad loads
	/// nextLevel or quits.
	/// </summary>
	private string prePostAd;
	
	private string myPictureName;	
	
	/// <summary>
	/// The smaller of the screen/image height and width ratios, used to scale buttons and the
	/// spinner; e.g. a 1920x1080 screen and an 800x480 image give min(2.25, 2.4) = 2.25.
	/// </summary>
	private float myProportion=1.0f;
	
	public GameObject GlobalVariables;

		private Texture2D preAdImage;
		public Texture2D loadingImage;
		public Texture exitButton;
		
	public string URLpage="http://www.shop.example";
	private string myQuery=string.Empty;
	
	public string myAppName;
	public string myAppVersion;
	
	private string requestedAdType;
	
	public bool useOptimizer=true;
	
	public string myBundleIdentifierAndroid;
	public string myBundleVersion;
	public int myBundleVersionCode;
	/// <summary>
	/// Set only when a cached image is shown as a fallback; getRedirect sends it and picks
	/// different request arguments when it is empty.
	/// </summary>
	private string redirect_cache_id=string.Empty;
	private float calculatePosition;
	private float rotAngle;
	private float savedTime;

		
	public int nextLevel;
	
	/// <summary>
	/// Created in Awake, filled once in GetAndroidPreAd and extended again by getRedirect.
	/// </summary>
	private WWWForm form;
	
	public bool premiumApp = false;
	public bool familyApp = false;
	
	/// <summary>
	/// Latches in QuitWait so Application.Quit is scheduled only once.
	/// </summary>
	private bool dieApp=false;
	
	/// <summary>
	/// While false, the ad is drawn only on landscape screens; once myloadLevel sets it, OnGUI uses
	/// the second layout with fixed image offsets.
	/// </summary>
	private bool StopShowingPread=false;
	
	/// <summary>
	/// Once the ad has appeared it stays, without repeating the frame-rate check.
	/// </summary>
	private bool preadAlreadyShown=false;
	
	/// <summary>
	/// Counts OnGUI calls while an image exists; the ad appears after more than 10 of them, once
	/// smoothDeltaTime is under 0.1 s.
	/// </summary>
	private int waitFrames=0;
		
	#endregion	
	
	#region IEnumerator

	void Awake ()
	{	
		
		// The component runs only on Android players and in the Windows and macOS editors.
		if (Application.platform!=RuntimePlatform.Android && Application.platform!=RuntimePlatform.WindowsEditor && Application.platform!=RuntimePlatform.OSXEditor) {
			enabled = false;
			return;
		}
		// FindObjectsOfType counts this instance too, so any second copy destroys its whole
		// GameObject.
		if ( FindObjectsOfType( GetType() ).Length > 1 ) {
			Destroy( gameObject );
			return;
		}

		if(!useOptimizer){
			if(GameObject.Find("Optimize Screen Resolution")){
				GameObject.Find("Optimize Screen Resolution").SetActive(false);
			}
			
			if(GameObject.Find("Background Screen Optimizer")){
				GameObject.Find("Background Screen Optimizer").SetActive(false);
			}

		}
		
		form = new WWWForm();
		
		if (myBundleIdentifierAndroid==string.Empty){
			Debug.LogWarning("NO myBundleIdentifierAndroid in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
			
			if(myBundleIdentifierAndroid==string.Empty){
				
				myBundleIdentifierAndroid="com.elbera.preadplugintest";
			}
		}
		
		
		if (myAppVersion==string.Empty){
			Debug.LogWarning("NO myAppVersion in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
			myAppVersion="1.0";
		}
		
		if (myBundleVersion==string.Empty){
			Debug.LogWarning("NO myBundleVersion in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
			
			if(myBundleVersion==string.Empty){
				myBundleVersion="1.0"; 
			}
			
		}
		
		if (myBundleVersionCode==0){
			Debug.LogWarning("NO myBundleVersionCode in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
			
			if(myBundleVersionCode==0){
				myBundleVersionCode=0; 
			}
			
		}	
		
		
		
		
		if (myAppName==string.Empty){
			Debug.LogWarning("NO myAppName in CallJavaBridge.cs FOUND!!!! - Setting id to standard id.");
			
			if(myAppName==string.Empty){
				myAppName="Test";
			}
			
		}
		
		
		// The global object survives scene loads through DontDestroyOnLoad, so it is missing only
		// on the first Awake in the process ("pread"); any later Awake finds it and runs "postad".
		GameObject globalObject = GameObject.Find("_KC Global Variable - do not destroy");
		
		if (globalObject==null) {
			globalObject = (GameObject)Instantiate(GlobalVariables);
			globalObject.name="_KC Global Variable - do not destroy"; 	
			DontDestroyOnLoad(globalObject);
			prePostAd="pread";
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread="pread";
		}else{
			prePostAd="postad";
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread="postad";
		}


		if(prePostAd=="postad"){
			myPreADUrl=myPostADUrl;
			myRedirectURL=myPostRedirectURL; 
		}
		
		if(premiumApp){
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp=true;
		}

		// E.g. "My App 2!" becomes "my app 2!", then "myapp2", which is put into the host name.
		myAppName=myAppName.ToLower();
		myAppName=Regex.Replace(myAppName, "[^a-z0-9]+", string.Empty);
		
		myPreADUrl=myPreADUrl.Replace("§§§", myAppName);
		myRedirectURL=myRedirectURL.Replace("§§§", myAppName);		
		
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_name=myAppName;
		
		// Start later asks the same Java class for getAdId and getAdLimitTracking.
		AndroidJavaClass jc = new AndroidJavaClass ("com.elbera.marketing.GooglePlayServices");
		jc.CallStatic("run");
		
		System.IntPtr ownApps = getOwnApps ();
		string ownAppsText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi (ownApps);
		
		System.IntPtr userParams = getUserParams ();
		string userParamsText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi (userParams);

		// The leading "&" appends the user params as further fields; if the native string is
		// empty, the trailing "&" gives an empty segment that GetAndroidPreAd skips.
		userParamsText = "&"+userParamsText;
		
		
		// app_ver carries the bundle identifier, not a version string.
		myQuery="own_apps="+ownAppsText+"&app_ver="+myBundleIdentifierAndroid+"&app_name="+myAppName+userParamsText;
		
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_build_id=myBundleIdentifierAndroid;
		
		// Stays disabled until myloadLevel enables it again.
		if(GameObject.Find("Loading Indicator")){
			GameObject.Find("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled=false;
		}

	}
	
	void Start(){
		
		// A square screen counts as portrait ("p").
		if (Screen.width > Screen.height){
			requestedAdType = "l";
		} else {
			requestedAdType = "p";
		}
		
			AndroidJavaClass jc = new AndroidJavaClass ("com.elbera.marketing.GooglePlayServices");
			string advertisingID = jc.CallStatic<string> ("getAdId");
			bool isLimitAdTrackingEnabled = jc.CallStatic<bool> ("getAdLimitTracking");

			if(isLimitAdTrackingEnabled){
				
				myQuery="gps_adlt=true&"+myQuery;
				
			}else{
				
				myQuery="gps_adlt=false&"+myQuery;
				
			}
			
			// Prepending leaves the order gps_adid, gps_adlt, own_apps, ..., then the About text
			// and r_adtype at the end.
			myQuery="gps_adid="+advertisingID+"&"+myQuery;
			
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_google_ad_id=advertisingID;
			
			GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_google_ad_limit=isLimitAdTrackingEnabled;
		
		
		if(GameObject.Find("About")){
			myQuery=myQuery+"&"+GameObject.Find("About").GetComponent<About>().alltogether;
		}
		
		myQuery=myQuery+"&r_adtype="+requestedAdType;
		
		// GetAndroidPreAd reads the query back from the global object, not from myQuery.
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query=myQuery;
		
		PlayerPrefs.SetInt("HomeButtonPressedInGame",0);
		
		StartCoroutine(GetAndroidPreAd());

	}

	IEnumerator GetAndroidPreAd(){
		
		string postQuery=GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;

		// Premium and family apps skip all network work and leave at once.
		if(premiumApp || familyApp){
	
			if(prePostAd=="postad"){
				StartCoroutine(QuitWait());
			}else{
				myloadLevel();
			}

		}else{

		// Splits on '&' and then on '='; e.g. "gps_adlt=true" becomes field gps_adlt with value
		// "true". Each non-empty segment needs an '=' for parameterSplit[1], and text after a
		// second '=' is dropped.
		string[] postArray=postQuery.Split(("&")[0]);
		foreach(string parameter in postArray){
			
			
			string[] parameterSplit=parameter.Split(("=")[0]);
			
			if(parameterSplit[0]!=string.Empty){
				form.AddField(parameterSplit[0], parameterSplit[1]);
			}
		}
		form.AddField("pl", "y");			

		
		if(premiumApp==false && familyApp==false){
		
			QualatraWeb.KCWeb myWeb=KCWeb.Instance;	
			myWeb.retrieveText(myPreADUrl, form,true,2.0f,3.0f);
			
			// Polls once per frame until KCWeb sets status; an error of null then means success.
			while ( !myWeb.status )
			{
				yield return null;
			}
			
			if(myWeb.error==null){
					// A reply without "http:/" adds no image, so the checks below leave the ad at
					// once.
					if(myWeb.textResult.Contains("http:/")){
						
						// The filename is the last URL segment; e.g. ".../com.a.b_landscape.jpg"
						// gives "com.a.b_landscape.jpg".
						string tempUrl=myWeb.textResult.Replace("\n",string.Empty);
						
					    string filename=null;
						if (tempUrl.Contains("http:/"))
						// nur der filename des urls rausholen
						{
						    int index1 = tempUrl.LastIndexOf('/');
						      if (index1 != -1)
						      {
						        filename = System.IO.Path.GetFileName(tempUrl.Substring(index1 + 1));    
						      }
						}					
						
						
					string myDir=KCSave.createdirectories("prepostad");
					
				    string myPath = System.IO.Path.Combine(myDir, filename);
					
				    // Downloads only when the file is not cached yet; otherwise the cached copy is
				    // read in the else branch below.
				    if (!System.IO.File.Exists(myPath) || filename==null){
						
						QualatraWeb.KCWeb myWebSecond=KCWeb.Instance;
						myWebSecond.retrieveBinary(tempUrl,form,2.0f,7.0f,true);
						while ( !myWebSecond.status ){
							yield return null;
						}
				
						
				if (myWebSecond.error == null)
				{		

						// Writes to disk only when the combined path resolves to a file directly
						// inside myDir; the image is still shown either way.
						if (IsDirectChildOf(myDir, myPath)){
		    	    	System.IO.FileStream fs = System.IO.File.OpenWrite(myPath);    
		    	        fs.Write(myWebSecond.bytesResult, 0, myWebSecond.bytesResult.Length);
		    	        fs.Close();
						}
						
					    // LoadImage replaces the 4x4 size and format with those of the decoded
					    // jpg.
					    preAdImage = new Texture2D(4, 4,TextureFormat.DXT1, false);
					    preAdImage.LoadImage(myWebSecond.bytesResult);			
					
					// The name without ".jpg" becomes the query string of the click request in
					// getRedirect.
					myPictureName=filename.Replace(".jpg",string.Empty);
				
				}else{

					
					
							// Download failed: pick a random cached jpg whose name contains
							// "com.". The loop stops at 1001 names, within the 1003 slots, and
							// Random.Range(0,cpt) returns an index from 0 to cpt-1.
							string [] filenames= new string[1003];
					
				        System.IO.FileInfo[] myFiles = new System.IO.DirectoryInfo(myDir).GetFiles();
									
								int cpt=0;
								
				        foreach (System.IO.FileInfo file in myFiles){
							
							if (file.Name.Contains("com.") && file.Name.Contains(".jpg")){
								
								filenames[cpt]=file.Name;
								
								cpt=cpt+1;
								
								if(cpt>1000){break;}
							}
						}
					
					if(cpt>0){
						
						myPictureName=filenames[(UnityEngine.Random.Range(0,cpt))];
						
					    System.IO.FileStream fs = System.IO.File.OpenRead(myDir+"/"+myPictureName);
					    byte[] readedFile = new byte[fs.Length];
					    fs.Read(readedFile, 0, (int)fs.Length);
					    fs.Close();
					    
					    preAdImage = new Texture2D(4, 4,TextureFormat.DXT1, false);
						preAdImage.LoadImage(readedFile);			
						myPictureName=myPictureName.Replace(".jpg",string.Empty);	
						
						redirect_cache_id=myPictureName;					
						
					}else{
						
						redirect_cache_id = string.Empty;
						preAdImage=null;
						myPictureName=null;
					}
					
				 }
				
				    myWebSecond.destroyInstance();

				}else{
					
		    	    System.IO.FileStream fs = System.IO.File.OpenRead(myPath);    
		    	    byte[] readedFile = new byte[fs.Length];
		    	    fs.Read(readedFile, 0, (int)fs.Length);
		    	    fs.Close();
		    	    
		    	    preAdImage = new Texture2D(4, 4,TextureFormat.DXT1, false);
					preAdImage.LoadImage(readedFile);			
					
					myPictureName=filename.Replace(".jpg",string.Empty);
					

				}
					
					
				}
			
			// Only in "pread" mode is the optimizer told to load nextLevel here, whether or not an
			// image was found.
			if(useOptimizer && prePostAd=="pread"){
				GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().LoadLevel(nextLevel);
			}
			
			// With no image, the app leaves at once; otherwise OnGUI shows the ad and waits for a
			// tap.
			if(preAdImage==null){
				if(prePostAd=="postad"){
				StartCoroutine(QuitWait());
				}else{
				myloadLevel();
				}
			}
			
		}else{
			
			// The first request failed: choose a cached image matching the orientation, with
			// "_landscape" in the name for "l" and without it for "p".
			string myPath=KCSave.createdirectories("prepostad");
			System.IO.FileInfo[] myFiles = new System.IO.DirectoryInfo(myPath).GetFiles();
			int cpt=0;

				string [] filenames= new string[1003];
				
		        foreach (System.IO.FileInfo file in myFiles){
					
					if (file.Name.Contains("com.") && file.Name.Contains(".jpg")){
						

						if( (requestedAdType == "l" && file.Name.Contains("_landscape")) ||
						    (requestedAdType == "p" && !file.Name.Contains("_landscape")) ){	
						
						
							filenames[cpt]=file.Name;

							cpt=cpt+1;

							if(cpt>1000){break;}
						}
					}
				}
			
			if(cpt>0){
				
				myPictureName=filenames[(UnityEngine.Random.Range(0,cpt))];
				
			    System.IO.FileStream fs = System.IO.File.OpenRead(myPath+"/"+myPictureName);
			    byte[] readedFile = new byte[fs.Length];
			    fs.Read(readedFile, 0, (int)fs.Length);
			    fs.Close();
			    
			    preAdImage = new Texture2D(4, 4,TextureFormat.DXT1, false);
				preAdImage.LoadImage(readedFile);			
				myPictureName=myPictureName.Replace(".jpg",string.Empty);	
				
				redirect_cache_id=myPictureName;					
				
			}else{
				
				preAdImage=null;
				myPictureName=null;
				
				redirect_cache_id = string.Empty;
				
				if(prePostAd=="postad"){
				StartCoroutine(QuitWait());
				}else{
				myloadLevel();
				}
			}

		}
			
			// Reached after both the success and the failure branch.
			myWeb.destroyInstance();
		
		}else if(prePostAd=="postad"){
			StartCoroutine(QuitWait());
		}else{
			myloadLevel();
		}
		
		}
		
		
	}
	
	#endregion
	
	#region Methods
	
	/// <summary>
	/// E.g. dir "/c/prepostad/" is trimmed to "/c/prepostad"; "/c/prepostad/a.jpg" has that parent
	/// and passes, "/c/a.jpg" does not. The comparison is ordinal and case-sensitive.
	/// </summary>
	private static bool IsDirectChildOf(string dir, string path){
		string fullDir = System.IO.Path.GetFullPath(dir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
		string parent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
		return string.Equals(fullDir, parent, StringComparison.Ordinal);
	}
	
	private void OnGUI(){
		
		GUI.depth = 0;
		
		if (preAdImage!=null){
			waitFrames=waitFrames+1;
		}
		
		
		// An image alone is not enough: the frame rate must also have settled, unless the ad is
		// already showing.
		if(preAdImage!=null && ( (Time.smoothDeltaTime<0.1f && waitFrames>10) || preadAlreadyShown==true) ){
			preadAlreadyShown=true;
			// Zeroing savedTime makes the spinner step at once when it is shown again.
			savedTime=0;
			if(StopShowingPread==false){
				if (Screen.width > Screen.height){
					
					
						float newProportionHigh = (float)Screen.height/(float)preAdImage.height;
						float newProportionWidth = (float)Screen.width/(float)preAdImage.width;
					
						if(newProportionHigh<newProportionWidth){
							myProportion = newProportionHigh;
						}else{
							myProportion = newProportionWidth;
						}
				
				
			    // ScaleToFit letterboxes the image, while the buttons below span the whole screen.
			    GUI.DrawTexture(new Rect(0,0, Screen.width,Screen.height), preAdImage,ScaleMode.ScaleToFit,false);
				
			    GUI.color = new Color(1, 1, 1, 1f); //alpha
				if(GUI.Button(new Rect(Screen.width-21*myProportion, 1*myProportion, 20*myProportion, 20*myProportion),exitButton,GUIStyle.none)) {
					
						if(prePostAd=="postad"){
							StartCoroutine(QuitWait());
						}else{
							myloadLevel();
						}
				}
				
				
				// Alpha 0 makes the text buttons invisible but still clickable; the upper half
				// opens the redirect and the lower half leaves.
				GUI.color = new Color(1, 1, 1, 0); //alpha
				if(GUI.Button(new Rect(0,25*myProportion, Screen.width,Screen.height/2-25*myProportion), "1 Button") ) {
						StartCoroutine(getRedirect(myRedirectURL,myPictureName));
				
				}
				
				if(GUI.Button(new Rect(0,Screen.height/2, Screen.width,Screen.height/2), "2 Button") ) {
						if(prePostAd=="postad"){
							StartCoroutine(QuitWait());
						}else{
							myloadLevel();
						}
				}
				
			} else {
				
				GUI.DrawTexture(new Rect(0,0, Screen.width,Screen.height), preAdImage,ScaleMode.ScaleToFit,false);
				
	
				float newProportionHigh = (float)Screen.height/(float)preAdImage.height;
				float newProportionWidth = (float)Screen.width/(float)preAdImage.width;
			
				if(newProportionHigh<newProportionWidth){
					myProportion = newProportionHigh;
				}else{
					myProportion = newProportionWidth;
				}
				
				// The top edge of the fitted image; e.g. screen height 1920, image height 1280,
				// proportion 1.5 gives 960 - 640*1.5 = 0. preAdImage.height/2 is integer division.
				calculatePosition = Screen.height/2-(preAdImage.height/2*myProportion);	
				
		    	GUI.color = new Color(1, 1, 1, 1f); //alpha
				
				if(GUI.Button(new Rect(Screen.width-21*myProportion, 1*myProportion, 20*myProportion, 20*myProportion),exitButton,GUIStyle.none)) {
					
						if(prePostAd=="postad"){
							StartCoroutine(QuitWait());
						}else{
							myloadLevel();
						}
				}
				
				GUI.color = new Color(1, 1, 1, 0); //alpha
				
				// A larger invisible exit area over the visible 20x20 exit button.
				if(GUI.Button(new Rect(Screen.width-31*myProportion, 1*myProportion, 30*myProportion, 30*myProportion),"HHHHHHHHHALO")) {
					
						if(prePostAd=="postad"){
							StartCoroutine(QuitWait());
						}else{
							myloadLevel();
						}
					
				}
				
				GUI.color = new Color(1, 1, 1, 0); //alpha
				
				// The click zone runs from the top to 415 image pixels below the image's top edge;
				// the area below it leaves.
				if(GUI.Button(new Rect(0, 0, Screen.width, calculatePosition+(375+40)*myProportion), "1 Button") ) {
						StartCoroutine(getRedirect(myRedirectURL,myPictureName));
				}

				if(GUI.Button(new Rect(0, calculatePosition+(375+40+1)*myProportion, Screen.width, Screen.height), "2 Button") ) {
							if(prePostAd=="postad"){
								StartCoroutine(QuitWait());
							}else{
								myloadLevel();
							}
				}
			} 
			}
				// The spinner is not drawn while the ad is up.
				return;
		}

		// The loading spinner, in a block of its own, since its locals share the ad's names.
		{
			float newProportionHigh = (float)Screen.height/(float)loadingImage.height;
			float newProportionWidth = (float)Screen.width/(float)loadingImage.width;
		
			if(newProportionHigh<newProportionWidth){
				myProportion = newProportionHigh;
			}else{
				myProportion = newProportionWidth;
			}
		
			Matrix4x4 backupMatrix = GUI.matrix;
		
			// Steps 30 degrees every 0.1 s of real time, so a full turn takes 12 steps, and wraps
			// to 0 at 360.
			if(savedTime<Time.realtimeSinceStartup){
				
				rotAngle=rotAngle+30;
				
				if(rotAngle>=360){
					rotAngle=0;
				}
				
				savedTime=Time.realtimeSinceStartup+0.1f;
			}
			
			Vector2 center = new Vector2(Screen.width/2,Screen.height/2);
			GUIUtility.RotateAroundPivot(rotAngle, center);
			
				// Centered, at one fifth of the fitted size.
				GUI.DrawTexture(new Rect((float)Screen.width/2-(float)loadingImage.width/2*myProportion/5,
				                         (float)Screen.height/2-(float)loadingImage.height/2*myProportion/5,
				                         loadingImage.width*myProportion/5,
				                         loadingImage.height*myProportion/5), loadingImage);
				
			// Restores the matrix so later GUI drawing is not rotated.
			GUI.matrix = backupMatrix;
		}
		
	}

	IEnumerator getRedirect(string url, string query){
		
		// Both orientations map to one ad id; e.g. "com.a.b_landscape" becomes "com.a.b".
		query=query.Replace("_landscape",string.Empty);
		
		url=url+"?"+query;
		
		QualatraWeb.KCWeb myWeb=KCWeb.Instance;
		
		// The shared form already holds the query fields and a "pl" field from GetAndroidPreAd, so
		// this adds a second one.
		form.AddField("pl", "y");
		
		WWWForm myForm =form;
		
		myForm.AddField("redirect_cache_id", redirect_cache_id);
		
		if(redirect_cache_id == string.Empty)
		{

			myWeb.retrieveText(url,myForm,3.0f,7.0f);
		
		}else{
			
			myWeb.retrieveText(url,myForm,8.0f,10.0f);
			
		}
		
		while ( !myWeb.status )
		{
			yield return null;
			
			
		}
		
		if(myWeb.error==null){
			
			// The reply is opened as a URL, with "/?" collapsed to "?"; on error nothing opens,
			// but the app still leaves below.
			Application.OpenURL(myWeb.textResult.Replace("/?","?"));
			
		}
		
		
		myWeb.destroyInstance();
		
		if(prePostAd=="postad"){
			StartCoroutine(QuitWait());
		}else{
			myloadLevel();
		}
		
	}

	
	private void Update(){

		
		// In Unity the Android back key arrives as Escape.
		if(Input.GetKeyUp(KeyCode.Escape)){
			
			if(prePostAd=="postad"){
				StartCoroutine(QuitWait());
			}else{
				myloadLevel();
			}
			
		}

	}
	
	void OnApplicationPause(bool isPaused){
		
		// After a resume, exits load nextLevel instead of quitting.
		if(!isPaused){
			prePostAd="pread";
		}
		
	}
	
	IEnumerator QuitWait(){
		
		if(dieApp==false){
			
			dieApp=true;
			
			// Waits one frame before quitting; dieApp is never reset, so later calls do nothing.
			int i=0;
			while ( i < 1 ){
				yield return null;
				i=i+1;
			}
			
			Application.Quit();
			
		}
		
	}

	void OnApplicationQuit(){
		
	}
	
	private void myloadLevel(){
		
		if(GameObject.Find("Loading Indicator")){
			GameObject.Find("Loading Indicator").GetComponent<loadingActivityIndicator>().enabled=true;
		}

		if(useOptimizer){
			
			if(GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow){
				
				// Switches OnGUI to the fixed-offset layout.
				StopShowingPread=true;
				
			}
			
			GameObject.Find("Optimize Screen Resolution").GetComponent<OptimizeScreen>().LoadLevelAndOptimize(nextLevel);
		}else {
			if(GameObject.Find("_KC Global Variable - do not destroy")){
				GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().optimizeAppSlow=false;
			}
			
			// The several exit paths may call this more than once; this check keeps a second load
			// from starting while one is running.
			if (! Application.isLoadingLevel) {
				Application.LoadLevelAsync(nextLevel);
			}
		}

	}

	
	#endregion
}
