using UnityEngine;

/// <summary>
/// On "Loading Indicator": the device's busy spinner runs while this is enabled.
/// </summary>
public class loadingActivityIndicator : MonoBehaviour {

	void OnEnable() {
		Handheld.StartActivityIndicator();
	}

	void OnDisable() {
		Handheld.StopActivityIndicator();
	}
}
