// Stand-in for the App Spot ad component: an ad spot on an object that scripts enable and disable.
// No ad is fetched or shown.
using UnityEngine;

public class appSpot : MonoBehaviour { }
