/*
 * Wraps PlayerPrefs in static get and set helpers that return the given default for a missing key.
 * Each setter saves straight away, so a value written by a button persists without waiting for
 * quit. Awake records the scene's instance, and quitting saves once more.
 */
using UnityEngine;

namespace QualeNix
{
	public class EntryPage : MonoBehaviour {

		public static EntryPage instance;

		public EntryPage()
		{
		
		}

		void Awake()
		{
			instance = this;
		}

		public static int GetInt(string name, int defValue)
		{
			return PlayerPrefs.GetInt (name, defValue);
		}

		public static void SetInt(string name, int val)
		{
			PlayerPrefs.SetInt (name, val);
			// Saving on every set writes the store each time a setting changes.
			PlayerPrefs.Save ();
		}

		public static bool GetBool(string name, bool defValue)
		{
			return PlayerPrefs.GetBool (name, defValue);
		}

		public static void SetBool(string name, bool val)
		{
			PlayerPrefs.SetBool (name, val);
			PlayerPrefs.Save();
		}

		public static float GetFloat(string name, float defValue)
		{
			return PlayerPrefs.GetFloat (name, defValue);
		}

		public static void SetFloat(string name, float val)
		{
			PlayerPrefs.SetFloat (name, val); 
			PlayerPrefs.Save();
		}

		public static string GetString(string name, string defValue)
		{
			return PlayerPrefs.GetString (name, defValue);
		}

		public static void SetString(string name, string val)
		{
			PlayerPrefs.SetString (name, val); 
			PlayerPrefs.Save();
		}

		public void OnApplicationQuit()
		{
			PlayerPrefs.Save ();
		}
	}
}
