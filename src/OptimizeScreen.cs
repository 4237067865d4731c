using UnityEngine;

/// <summary>
/// On "Optimize Screen Resolution": loads the next scene in the background while the pre-ad shows,
/// and lets it in when the ad is done. The host draws nothing, so there is no resolution to adjust.
/// </summary>
public class OptimizeScreen : MonoBehaviour {

	private AsyncOperation loading;

	public void LoadLevel(int level) {
		if (loading == null) {
			loading = Application.LoadLevelAsync(level);
			if (loading != null) {
				loading.allowSceneActivation = false;
			}
		}
	}

	public void LoadLevelAndOptimize(int level) {
		LoadLevel(level);
		if (loading != null) {
			loading.allowSceneActivation = true;
		}
	}
}
