/*
 * Each frame, keeps the attached AudioSource enabled while the "SoundsActive" preference is 1 (the
 * default when unset) and disabled otherwise, so a change to the preference takes effect on the
 * next frame.
 */
using UnityEngine;

namespace Qualatra
{
    [RequireComponent(typeof(AudioSource))]
	public class ActivateMusic : MonoBehaviour
	{
        void Update()
        {
            if (PlayerPrefs.GetInt("SoundsActive", 1) == 1)
            {
                if (!GetComponent<AudioSource>().enabled)
                {
                    GetComponent<AudioSource>().enabled = true;
                }
            }
            else if(GetComponent<AudioSource>().enabled)
            {
                GetComponent<AudioSource>().enabled = false;
            }
        }
    }
}
