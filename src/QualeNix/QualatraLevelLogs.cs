/*
 * Sends level progress to a remote endpoint. One persistent instance survives scene loads. makeLog
 * starts a coroutine that runs only when the network is reachable; it builds a form holding the
 * level, the group and every key-value pair of a query string, then posts it. A global-variables
 * object found by name can replace the default app name and query.
 */
using System;
using UnityEngine;
using System.Collections;

namespace QualeNix
{
	public class QualatraLevelLogs : MonoBehaviour {
		
		public static QualatraLevelLogs instance;
		public GameObject GlobalVariables;
		
		void Awake(){
			// A second copy destroys itself and keeps the first as instance; the return stops it
			// from overwriting the reference.
			if(instance){
				Destroy(gameObject);
				return;
			}
			instance = this;
		}
		// Use this for initialization
		void Start () {
			GameObject.DontDestroyOnLoad(gameObject);
		}
		
		public void makeLog (int currentLevel, int currentGroup) {
			StartCoroutine(log(currentLevel,currentGroup));	
		}
		
		IEnumerator log (int myLevel, int myGroup) {
			if(Application.internetReachability != NetworkReachability.NotReachable){
				WWWForm form = new WWWForm();
				string global_app_query = "own_apps=com.example.Guns|com.example.OrbWarsStarBattle&app_ver=com.example.test&r_adtype=l&app_name=test&app_id=com.example.test&app_la=de&app_code=1&user_id=test&udid=test&vers_incr=89015.2&vers_rel=4.0.4&vers_sdk=15&build_board=unknown&build_brand=htc_europe&build_dev=endeavoru&build_display=IMM76D&build_fingerprint=htc_europe%2Fendeavoru%2Fendeavoru%3A4.0.4%2FIMM76D%2F89015.2%3Auser%2Frelease-keys&build_host=ABM041&build_id=IMM76D&build_model=HTC+One+X&build_product=endeavoru&build_tags=release-keys&build_time=1344347715000&build_type=user&build_user=unknown&disp_ver=2&dev_width=720&dev_height=1280&dev_density=2.0";
				string global_app_name = "qualatragameessentials";
				if(GameObject.Find("_KC Global Variable - do not destroy")){
					GameObject myVar = GameObject.Find("_KC Global Variable - do not destroy");
					// The override applies only when the Types lookup for GlobalVariables returns
					// a type.
					Type myType = Types.GetType("GlobalVariables", GetType().Assembly.GetName().Name);
					if (myType != null){
						GlobalVariables myScript = (GlobalVariables) myVar.GetComponent(typeof(GlobalVariables));
						global_app_name = myScript.global_app_name;
						global_app_query = myScript.global_app_query;
					}
				}
				// The app name becomes the subdomain of the post URL.
				string myURL = "http://" + global_app_name + ".android.adserver.example/android/ad/pread/a.pl";

				form.AddField("a", myLevel);
				form.AddField("g", myGroup);

				// Splitting "app_la=de" yields a field app_la with value de; a piece with an empty
				// key, such as the one after a trailing "&", is skipped.
				string[] postArray = global_app_query.Split ("&"[0]);
				foreach(string parameter in postArray)
				{
				    string[] parameterSplit = parameter.Split ("="[0]);
				    if (parameterSplit[0] != string.Empty){
				        form.AddField (parameterSplit[0],parameterSplit[1]);
				    }
				}
				WWW w = new WWW(myURL, form);
				// Yielding the WWW suspends the coroutine until the request finishes, after which
				// it is disposed.
				yield return w;
				w.Dispose();
			}
		}
	}
}
