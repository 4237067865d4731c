/*
 * Shows and hides the snowBall object on request. Both calls do nothing unless isEnabled is set
 * and snowBall is assigned.
 */
using UnityEngine;

namespace Qualatra
{
    public class SnowBall : MonoBehaviour
    {
        public bool isEnabled;
        public GameObject snowBall;

        public void SnowBallStart()
        {
            if(null != snowBall && isEnabled)
            {
                snowBall.SetActive(true);
            }
        }

        public void SnowBallStop()
        {
            if(null != snowBall && isEnabled)
            {
                snowBall.SetActive(false);
            }
        }
    }
}
