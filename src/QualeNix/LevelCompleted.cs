/*
 * Runs a level-end screen from static results (success, stars, score) that are set before the
 * screen appears. Init, called from Start, enables any ad-spot objects it finds and reads group
 * and level progress from LevelManager. It then applies the win or fail visuals, trims
 * AudioController's clip list and writes logs and PlayerPrefs progress. Last it shows the stars
 * and the new-record badge. Update counts the displayed score up from 0 and LateUpdate adds four
 * score labels to TextTool's lists, after Update has called TextTool.Clear in the same frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace QualeNix
{
	public class LevelCompleted : MonoBehaviour
	{
		public static LevelCompleted instance;
		public static GameObject eventListener;
		public static string loadLevelCallbackName = "LoadLevelEvent";
		public static bool needToCheckNewRecord = true;
		public static bool success = true;
		public static float secondsCountPoints = 3.0f;
		public static bool hasNewRecord = false;
		public static int stars = 0;
		public static int score = 0;
		public static Texture2D backgroundTexture;
		public Texture2D winTexture;
		public Texture2D failedTexture;
		public Texture2D failedCharacterTexture;

		public GameObject star_1;
		public GameObject star_2;
		public GameObject star_3;
		public GameObject newRecord;
		public GameObject nextButton;
		public GameObject menuButton;
		public GameObject restartButton;

		public Transform scoreText;
		public Transform scoreTextShadow;
		public Transform scoreTitle;
		public Transform scoreTitleShadow;
		public Renderer backgroundRenderer;
		public Renderer topCharacterRenderer;
		public bool useLevelManager = true;
		public static bool lastLevelReached = false;

		public Camera cam;
		public GameObject LogGameObject;
		
		/// <summary>
		/// These defaults apply only when useLevelManager is false.
		/// </summary>
		private int currentGroup = 1;
		private int lastUnlocked = 1;
		private int levelsCount = 5;
		private int currentLevel = 1;

		private Vector3 v3;
		private Rect rect;
		private int scoreUpdate = 0;
		private float startTimeCount = 0.0f;

		void Awake ()
		{
			if (instance != null) {
				Destroy(gameObject);
				return;
			}
			instance = this;
		}
		
		void Start ()
		{
			Init ();
		}
		
		public void SetFailed ()
		{
			// Zeroing the results makes the record check and the star display below show nothing
			// on a failed level.
			stars = 0;
			hasNewRecord = false;
			score = 0;
			scoreUpdate = 0;
			
			// Hiding scoreText also makes LateUpdate skip all score labels.
			scoreText.gameObject.SetActive(false);
			scoreText.gameObject.SetActive(false);
			
			if (topCharacterRenderer != null) {
				topCharacterRenderer.material.SetTexture("_MainTex", failedCharacterTexture);
			}
			
			backgroundTexture = failedTexture;
			
			// Removes every clip with an empty key and keeps keyed ones such as "Game Over".
			// Matches are gathered first because removing from a List while a foreach walks it
			// throws.
			List<AudioController.AudioSetting> removeList = new List<AudioController.AudioSetting>();
			foreach (AudioController.AudioSetting audioSetting in AudioController.instance.audioController) {
				if (audioSetting.key.Equals(string.Empty)) {
					removeList.Add(audioSetting);
				}
			}
			
			foreach (AudioController.AudioSetting audioSetting in removeList) {
				AudioController.instance.audioController.Remove(audioSetting);
			}
			
			removeList.Clear();
		}

		public void Init ()
		{
			// GameObject.Find returns only active objects; for each ad spot found, its appSpot
			// component is enabled.
			if (GameObject.Find("App Spot Android")) {
				GameObject.Find("App Spot Android").SetActive(true);
				GameObject.Find("App Spot Android").GetComponent<appSpot>().enabled = true;
			}
			if (GameObject.Find("App Spot IOS Free")) {
				GameObject.Find("App Spot IOS Free").SetActive(true);
				GameObject.Find("App Spot IOS Free").GetComponent<appSpot>().enabled = true;
			}
			if (GameObject.Find("App Spot IOS Premium")) {
				GameObject.Find("App Spot IOS Premium").SetActive(true);
				GameObject.Find("App Spot IOS Premium").GetComponent<appSpot>().enabled = true;
			}
			if (GameObject.Find("App Spot IOS Windows")) {
				GameObject.Find("App Spot IOS Windows").SetActive(true);
				GameObject.Find("App Spot IOS Windows").GetComponent<appSpot>().enabled = true;
			}

			// A negative score is raised to 0 before it is compared or animated.
			score = Mathf.Clamp(score, 0, int.MaxValue);
			
			if (useLevelManager) {
				currentGroup = LevelManager.GetCurrentGroup ();
				lastUnlocked = LevelManager.GetLastUnlockedLevelInGroup (currentGroup);
				levelsCount = LevelManager.GetLevelsCountInGroup (currentGroup);
				currentLevel = LevelManager.GetCurrentLevelInCurrentGroup ();
			}
			
			if (!success) {
				SetFailed ();

				if (null != QualatraLevelLogs.instance) {
					QualatraLevelLogs.instance.makeLog(currentLevel, currentGroup);
				}

				// LastLevelPlayed is set to 5 on failure here; CheckAndUnlockNextLevelInGroup
				// writes 0, 1 or 99 on a win.
				PlayerPrefs.SetInt("LastLevelPlayed", 5);
			} else {
				backgroundTexture = winTexture;
				
				// Requires a "Game Over" entry in the list; winning removes it.
				AudioController.instance.audioController.RemoveAt (AudioController.instance.GetIndexByKey ("Game Over"));
				
				// The log prefab is created only when no log instance exists, and the instance is
				// checked again afterwards so the log is written if the new object registered
				// itself.
				if (null == QualatraLevelLogs.instance && LogGameObject) {
					Instantiate(LogGameObject);
				}
				if (null != QualatraLevelLogs.instance) {
					QualatraLevelLogs.instance.makeLog(currentLevel, currentGroup);
				}
				
				if (useLevelManager) {
					CheckAndUnlockNextLevelInGroup ();
				}
			}
			
			// Records are kept per group and level, for example "LevelCompleted-new-record-2-3".
			// The test is strictly greater, so an equal score, or the 0 score of a failed level,
			// is never a record.
			if (needToCheckNewRecord) {
				int oldScore = PlayerPrefs.GetInt ("LevelCompleted-new-record-" + currentGroup + "-" + currentLevel, 0);
				hasNewRecord = false;
				if (score > oldScore) {
					hasNewRecord = true;
					PlayerPrefs.SetInt ("LevelCompleted-new-record-" + currentGroup + "-" + currentLevel, score);
				}
			}

			// Each star shows once stars reaches its number: stars = 2 shows stars 1 and 2 and
			// hides star 3.
			if (stars >= 1) {
				star_1.SetActive (true);
			} else {
				star_1.SetActive (false);
			}
			if (stars >= 2) {
				star_2.SetActive (true);
			} else {
				star_2.SetActive (false);
			}
			if (stars >= 3) {
				star_3.SetActive (true);
			} else {
				star_3.SetActive (false);
			}
			if (hasNewRecord) {
				newRecord.SetActive (true);
			} else {
				newRecord.SetActive (false);
			}
			
			// backgroundTexture is static, so this applies whichever of the win or fail textures
			// was chosen above.
			if (null != backgroundTexture) {
				backgroundRenderer.material.SetTexture ("_MainTex", backgroundTexture);
			}
			
			scoreUpdate = 0;
			
			// Restarts the count-up animation that Update drives.
			startTimeCount = Time.time;
		}

		void Update ()
		{
			TextTool.Clear ();
			
			// Count points
			float t = (Time.time - startTimeCount) / secondsCountPoints;

			// With score 500 and secondsCountPoints 3, after 1.5 s t = 0.5 and the display shows
			// 250. Past 3 s, t exceeds 1 and the next check caps the value at score.
			scoreUpdate = (int)(t * score);
			
			if (scoreUpdate > score) {
				scoreUpdate = score;
			}
		}

		void CheckAndUnlockNextLevelInGroup ()
		{
			// Advances only from the newest unlocked, non-final level. With 5 levels, level 3 and
			// lastUnlocked 3, it unlocks and selects level 4. On the group's last level the next
			// group is opened instead. Replaying an older level only selects the following one.
			if (currentLevel < levelsCount && lastUnlocked == currentLevel) {
				// Set new last unlocked
				LevelManager.UnlockNextLevelInGroup (currentGroup, currentLevel + 1);
				// Set current level
				LevelManager.SetCurrentLevelInCurrentGroup (currentLevel + 1);
				
				PlayerPrefs.SetInt("LastLevelPlayed", 0);
			} else if (currentLevel == levelsCount) {

				// Unlock next group and select it
				LevelManager.UnlockNextLevelInGroup (currentGroup, currentLevel + 1);

				// If the next group is marked coming soon, nothing is selected; lastLevelReached
				// is set and LastLevelPlayed becomes 99.
				if (!LevelManager.IsGroupCoomingSoon(currentGroup+1)) {
					if (!LevelManager.IsUnlockedGroup(currentGroup + 1)) {
						LevelManager.UnlockGroup (currentGroup + 1);
						LevelManager.UnlockNextLevelInGroup (currentGroup + 1, 1);
					}
					
					LevelManager.SetCurrentGroup (currentGroup + 1);
					LevelManager.SetCurrentLevelInCurrentGroup (1);					

					PlayerPrefs.SetInt("LastLevelPlayed", 1);
				} else {
					lastLevelReached = true;
					PlayerPrefs.SetInt("LastLevelPlayed", 99);
				}
			} else {
				// Set current level
				LevelManager.SetCurrentLevelInCurrentGroup (currentLevel + 1);
				
				PlayerPrefs.SetInt("LastLevelPlayed", 0);
			}
			
			// Stars are saved only on a win with the level manager enabled.
			setScoredStarsNumbers (currentGroup, currentLevel, stars);
		}

		/// <summary>
		/// Writes the stars only when they beat the stored count, so a replay never lowers a
		/// level's best.
		/// </summary>
		private void setScoredStarsNumbers (int groupNumber, int levelNumber, int starsNumber)
		{
			int oldStarsNumber = LevelManager.GetStars (groupNumber, levelNumber);
			if (oldStarsNumber < starsNumber) {
				LevelManager.SetStars (groupNumber, levelNumber, starsNumber);
			}
		}
		
		void LateUpdate ()
		{
			// A failed level hides scoreText, so no score labels are queued.
			if (!scoreText.gameObject.activeSelf) {
				return;
			}
			// Each label adds one entry to each of the five parallel lists in the same order, so
			// index i describes one label. The black shadow copy goes first and the white copy
			// after it, at 55% of the base font size.
			TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
			TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.55f));
			TextTool.instance.colors.Add (Color.black);
			TextTool.instance.labels.Add ("Score:");
			TextTool.instance.positions.Add (new Vector2 (scoreTitleShadow.transform.position.x, scoreTitleShadow.transform.position.y));
			
			TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
			TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.55f));
			TextTool.instance.colors.Add (Color.white);
			TextTool.instance.labels.Add ("Score:");
			TextTool.instance.positions.Add (new Vector2 (scoreTitle.transform.position.x, scoreTitle.transform.position.y));
			
			TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
			TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.55f));
			TextTool.instance.colors.Add (Color.black);
			TextTool.instance.labels.Add (scoreUpdate.ToString ());
			TextTool.instance.positions.Add (new Vector2 (scoreTextShadow.transform.position.x, scoreTextShadow.transform.position.y));

			TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
			TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.55f));
			TextTool.instance.colors.Add (Color.white);
			TextTool.instance.labels.Add (scoreUpdate.ToString ());
			TextTool.instance.positions.Add (new Vector2 (scoreText.transform.position.x, scoreText.transform.position.y));
		}
	}
}
