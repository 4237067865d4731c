using UnityEngine;

/// <summary>
/// The app's global values, on the object "_KC Global Variable - do not destroy" that the pre-ad
/// scripts create once and keep across scene loads.
/// </summary>
public class GlobalVariables : MonoBehaviour {

	public string global_postpread;
	public bool premiumApp;
	public string global_app_name;
	public string global_app_build_id;
	public string global_google_ad_id;
	public bool global_google_ad_limit;
	public string global_app_query;
	public bool optimizeAppSlow;
}
