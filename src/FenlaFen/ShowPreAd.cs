/*
 * Shows a full-screen image before the game and covers it with invisible buttons. Each OnGUI pass
 * picks the landscape or portrait layout by comparing screen width to height. The upper area opens
 * a store link. The rest either loads level nextLevel, or, when the PlayerPrefs key "FromEnrty"
 * holds 1, sets it to 99 and quits through QuitWait.
 */
using UnityEngine;
using System.Collections;
namespace FenlaFen{
public class ShowPreAd : MonoBehaviour {



	
	public bool printDebug = false;

	
	public Texture2D preAdImagePortrait;
	public Texture2D preAdImageLandscape;

	public int nextLevel = 1;
	private float calculatePosition;

	public bool landscape = false;
	private float myProportion;
	private Rect rectIcon;
	private float rectIconSize;
	private float rectIconX;
	private float rectIconY;
	public GUIStyle myGuiStyle = null;
	private float myProportionheight;
	private float myProportionwidth;
	private bool dieApp;

	
	// Use this for initialization
	void Start () {
		dieApp=false;
		PlayerPrefs.SetInt("HomeButtonPressedInGame",0);
	}
	
	void OnGUI(){


		
		
		GUI.depth = 0;
		if (Screen.width>Screen.height) {
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),preAdImageLandscape,ScaleMode.StretchToFill);		

			
			
			// Alpha zero hides the buttons drawn next while they still take clicks, so only the
			// image is seen.
			GUI.color = new Color(1f,1f,1f,0f);
			
			
			if (GUI.Button(new Rect(0,0,Screen.width,Screen.height/2), "1 Button")){
				if(printDebug){
					//debug
					Debug.Log("Go to Store");
				}
				Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.talking.a3headeddragon");
			}

			
			if (GUI.Button(new Rect(0,Screen.height/2,Screen.width,Screen.height/2), "1 Button")){
				
				if(printDebug){
					//debug
					Debug.Log("Load Entry Page");
				}
				if(PlayerPrefs.GetInt("FromEnrty")==1){
					PlayerPrefs.SetInt("FromEnrty",99);
					StartCoroutine(QuitWait());
				}else{
					//spiel abspielen
					Application.LoadLevelAsync(nextLevel);
				}
  
			}
		} else {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),preAdImagePortrait,ScaleMode.ScaleToFit);		



			
			// ScaleToFit scales by the smaller of these two ratios. For example, an 800x1280 image
			// on a 1080x1920 screen gives 1.5 and 1.35, so 1.35 is used.
			float calculateProportionheight=(float)(Screen.height)/(float)(preAdImagePortrait.height);
			float calculateProportionwidth=(float)(Screen.width)/(float)(preAdImagePortrait.width);
			
			
			if (calculateProportionheight<calculateProportionwidth) {
				myProportion=calculateProportionheight;
			} else {
				myProportion=calculateProportionwidth;
			}

			// This is the top edge of the fitted image. With the numbers above, it is 960 -
			// 640*1.35 = 96. The half height uses integer division.
			calculatePosition=(Screen.height/2)-((preAdImagePortrait.height/2)*myProportion);
			
			GUI.color = new Color(1f,1f,1f,0f);
			
			
			// The button reaches from the screen top to 415 image pixels below the image's top
			// edge, scaled to screen units.
			if (GUI.Button(new Rect(0,0,Screen.width,calculatePosition+(415*myProportion)), "1 Button")){
				if(printDebug){
					//debug
					Debug.Log("Go to Store");
				}
				Application.OpenURL ("market://search?q=Qualatra");
			}

			
			if (GUI.Button(new Rect(0,0,Screen.width,Screen.height), "2 Button")){
				
				if(printDebug){
					//debug
					Debug.Log("Load Entry Page");
				}
				int fromEntryValue=PlayerPrefs.GetInt("FromEnrty");
				if(fromEntryValue==1){
					PlayerPrefs.SetInt("FromEnrty",99);
					StartCoroutine(QuitWait());
				}else{
					//spiel abspielen
					Application.LoadLevelAsync(nextLevel);
				}
				
			}
		}
		
		
	}
	
	IEnumerator QuitWait() {
		if(printDebug){
			//debug
			Debug.Log("IEnumerator QuitWait()");
		}
		// dieApp lets only the first call go on. The loop waits one frame before quitting.
		if (!dieApp) {
			dieApp = true;
			for (int j=0;j<1;j++){
				yield return null;
			}
			Application.Quit();
		}
		
	}
	void OnApplicationQuit(){
		if(printDebug){

			//debug
			Debug.Log("void OnApplicationQuit()");
		}
		// Quitting by any route leaves the flag at 99, the same value the button path writes.
		PlayerPrefs.SetInt("FromEnrty",99);

	}
}
}
