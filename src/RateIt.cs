using UnityEngine;

/// <summary>
/// Empty placeholder with Start and Update but no behaviour yet.
/// </summary>
public class RateIt : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
