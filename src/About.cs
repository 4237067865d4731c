/*
 * Builds one query-style string in Awake from the version fields and stores it in alltogether.
 * Each version goes under its own short key, the keys are joined with ampersands, and every string
 * version first passes through clean.
 */
using UnityEngine;

public class About : MonoBehaviour {

	public string alltogether;

    public float verQualatra = 47f;
	
    public string verAdmobAndroidIOS = "6.5 and 6.12.2 - GoogleAD v2.2.1";
    public string verAdcolony = "2014/09/19";
    public string verYume = "10.0.5.9";
    public string verUnityAdsApplifier = "1.0.4";

    public string verQualatraVideoAd = "1.2.1";
	
    public string verWindowsAds = "2014.12.06";
	
    public string verGooglePlayServices = "6587000";

	[Space(20)]
	[Multiline]
	public string fillAllCodes = string.Empty;

	void Awake()
	{
		// verQualatra is a float, so 47f prints as "47", with no separators to strip.
		alltogether = "vakc="+verQualatra;
		alltogether += "&vaam="+clean(verAdmobAndroidIOS);
		alltogether += "&vaac="+clean(verAdcolony);
		alltogether += "&vaym="+clean(verYume);
		alltogether += "&vaap="+clean(verUnityAdsApplifier);
		alltogether += "&vakcva="+clean(verQualatraVideoAd);
		alltogether += "&vawa="+clean(verWindowsAds);
		alltogether += "&vagps="+clean(verGooglePlayServices);
	}

	/// <summary>
	/// Strips dots, slashes, hyphens, spaces and underscores and keeps every other character, so
	/// "2014/09/19" becomes "20140919" and "1.0.4" becomes "104".
	/// </summary>
	private string clean(string value)
	{
		value = value.Replace(".", string.Empty);
		value = value.Replace("/", string.Empty);
		value = value.Replace("-", string.Empty);
		value = value.Replace(" ", string.Empty);
		value = value.Replace("_", string.Empty);
		return value;
	}
}
