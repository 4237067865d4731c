/*
 * Shows and hides an optional splash effect object through public start and stop calls, hiding it
 * when the component starts.
 */
using UnityEngine;

namespace Qualatra
{
    public class SummerSplashBaby : MonoBehaviour
    {
        public GameObject splashEffect;

        void Start()
        {
            EventAnimationStop();
        }


        public void EventAnimationStart()
        {
            // With no effect assigned, both calls return without doing anything instead of
            // throwing.
            if (null == splashEffect)
            {
                return;
            }
            splashEffect.SetActive(true);

        }

        public void EventAnimationStop()
        {
            if (null == splashEffect)
            {
                return;
            }
            splashEffect.SetActive(false);
        }
    }
}
