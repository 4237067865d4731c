using System.Collections;
using UnityEngine;

namespace Qualatra
{
    public class AmbulanceLight : MonoBehaviour
    {
        public Light redLight;
        public Light blueLight;
        
        void Start()
        {
            // Double ensure lights are off when the game spawns them in.
            redLight.enabled = false;
            blueLight.enabled = false;
            
            // Start ambulance light toggling in a Unity Coroutine.
            StartCoroutine(ToggleLight(0.57f));
        }
        
        IEnumerator ToggleLight(float secondsToWait)
        {
            // Loop the light switching forever.
            while (true)
            {
                // Switch the lights.
                redLight.enabled = !redLight.enabled;
                // Blue is derived from red rather than toggled, so the two are always opposite
                // even though both start off.
                blueLight.enabled = !redLight.enabled;
    
                // Wait the interval specified.
                yield return new WaitForSeconds(secondsToWait);
    
                // Switch the lights back.
                blueLight.enabled = !blueLight.enabled;
                // Red follows blue here, keeping them opposite. With 0.57 second waits each light
                // is on for 0.57 seconds of every 1.14-second cycle.
                redLight.enabled = !blueLight.enabled;
    
                // Wait the interval specified.
                yield return new WaitForSeconds(secondsToWait);
            }
        }
    }
}
