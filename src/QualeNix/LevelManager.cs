/*
 * Drives the level-select screen and holds all saved progress. The static helpers read and write
 * PlayerPrefs keys built from a tag plus "_Group_N" and, for stars, "_Level_M"; every setter saves
 * at once. The single instance switches between a group view and a level view: Awake chooses by
 * the returned-from-game flag, and Group.WaitMe and EnableGroupShowing switch it later. In the
 * level view Update restyles each level button and hit-tests the playable ones, and a hit loads a
 * scene after 0.2 s. Update clears TextTool before LateUpdate queues page and level labels, so
 * labels are rebuilt every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace QualeNix
{
	public class LevelManager : MonoBehaviour
	{
		// = = = = = = = = = = = = = = = = = = = = = = = = =
		[System.NonSerialized]
		public Mode mode;
		public enum Mode
		{
			ShowGroups, 
			ShowLevels
		};
		// = = = = = = = = = = = = = = = = = = = = = = = = =
		public static LevelManager instance;
		public Material starMaterial;
		public Material starEmptyMaterial;
		public Material lockedLevelMaterial;
		public Material unlockedLevelMaterial;
		public Material lastUnlockedLevelMaterial;
		public static string RETURNED_FROM_GAME_TAG="LevelManager_ReturnedFromGame";
		public static string STARS_TAG="LevelManager_Stars";
		public static string LAST_UNLOCKED_LEVEL_TAG="LevelManager_LastUnlockedLevel";
		public static string CURRENT_GROUP_LEVEL_TAG="LevelManager_CurrentGroup";
		public static string CURRENT_LEVEL_TAG="LevelManager_CurrentLevel";
		
		public static bool IsReturnedFromGame()
		{
			return PlayerPrefs.GetBool(RETURNED_FROM_GAME_TAG, false);
		}
		
		public static void SetReturnedFromGame(bool val)
		{
			PlayerPrefs.SetBool(RETURNED_FROM_GAME_TAG, val);
			
			PlayerPrefs.Save();
		}
		
		//int
		public static int GetInt(string name, int defValue)
		{
			return PlayerPrefs.GetInt(name, defValue);
		}

		public static void SetInt(string name, int val)
		{
			PlayerPrefs.SetInt(name, val);

			PlayerPrefs.Save();
		}

		//bool
		public static bool GetBool(string name, bool defValue)
		{
			return PlayerPrefs.GetBool(name, defValue);
		}
		
		public static void SetBool(string name, bool val)
		{
			PlayerPrefs.SetBool(name, val);
			
			PlayerPrefs.Save();
		}

		//float
		public static float GetFloat(string name, float defValue)
		{
			return PlayerPrefs.GetFloat(name, defValue);
		}
		
		public static void SetFloat(string name, float val)
		{
			PlayerPrefs.SetFloat(name, val);
			
			PlayerPrefs.Save();
		}

		//string
		public static string GetString(string name, string defValue)
		{
			return PlayerPrefs.GetString(name, defValue);
		}
		
		public static void SetString(string name, string val)
		{
			PlayerPrefs.SetString(name, val);
			
			PlayerPrefs.Save();
		}
		
		public static int GetCurrentGroup()
		{
			return PlayerPrefs.GetInt(CURRENT_GROUP_LEVEL_TAG, 1);
		}
		
		public static void SetCurrentGroup(int groupNumber)
		{
			PlayerPrefs.SetInt(CURRENT_GROUP_LEVEL_TAG, groupNumber);	
			
			PlayerPrefs.Save();
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static int GetLastUnlockedLevelInGroup(int groupNumber)
		{
			// Defaults to 1, so a group with no saved progress has its first level playable.
			return PlayerPrefs.GetInt(LAST_UNLOCKED_LEVEL_TAG+"_Group_"+groupNumber.ToString(), 1);
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static int GetLevelsCountInGroup(int groupNumber)
		{
			// Defaults to 0, because a group's count exists only after its Group tile has run
			// Start.
			return PlayerPrefs.GetInt (Group.LEVELS_COUNT_TAG + "_Group_" + groupNumber.ToString (), 0);
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static int GetCurrentLevelInCurrentGroup()
		{
			return PlayerPrefs.GetInt(CURRENT_LEVEL_TAG, 1);
		}
		
		public static void UnlockGroup(int groupNumber)
		{
			PlayerPrefs.SetBool(Group.IS_UNLOCKED_TAG+"_Group_"+groupNumber.ToString(), true);	
			
			PlayerPrefs.Save();
		}
		
		public static void LockGroup(int groupNumber)
		{
			PlayerPrefs.SetBool(Group.IS_UNLOCKED_TAG+"_Group_"+groupNumber.ToString(), false);	
			
			PlayerPrefs.Save();
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static bool IsUnlockedGroup(int groupNumber)
		{
			return PlayerPrefs.GetBool(Group.IS_UNLOCKED_TAG+"_Group_"+groupNumber.ToString(), false);
		}

		// = = = = = = = = = = = = = = = = =

		public static void UnlockNextLevelInGroup(int groupNumber, int levelNumber)
		{
			PlayerPrefs.SetInt(LAST_UNLOCKED_LEVEL_TAG+"_Group_"+groupNumber.ToString(), levelNumber);
			
			PlayerPrefs.Save();
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static bool IsGroupCoomingSoon(int groupNumber)
		{
			// Defaults to true, so a group with no stored flag counts as coming soon.
			return PlayerPrefs.GetBool(Group.IS_COMING_SOON_TAG+"_Group_"+groupNumber.ToString(), true);
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static void SetStars(int groupNumber, int levelNumber, int starsCount)
		{
			// Keeps star counts within 0..3: 5 is saved as 3 and -1 as 0.
			starsCount = Mathf.Clamp (starsCount, 0, 3);
			PlayerPrefs.SetInt(STARS_TAG+"_Group_"+groupNumber.ToString()+"_Level_"+levelNumber.ToString(), starsCount);
			
			PlayerPrefs.Save();
		}
		
		// = = = = = = = = = = = = = = = = =
		
		public static int GetStars(int groupNumber, int levelNumber)
		{
			return PlayerPrefs.GetInt(STARS_TAG+"_Group_"+groupNumber.ToString()+"_Level_"+levelNumber.ToString(), 0);
		}
		
		public static string GetSeasonGroup(int groupNumber)
		{
			return PlayerPrefs.GetString(Group.SEASON_TAG+"_Group_"+groupNumber.ToString(), "SUMMER");
		}
		
		public static void SetSeasonGroup(int groupNumber, string seasonString)
		{
			PlayerPrefs.SetString(Group.SEASON_TAG+"_Group_"+groupNumber.ToString(), seasonString);
			
			PlayerPrefs.Save();
		}

		// = = = = = = = = = = = = = = = = =

		public static int GetGlobalLevelNumber(int groupNumber, int localLevelNumber)
		{
			// Adds the counts of all earlier groups to the local number: level 4 of group 3, with
			// groups 1 and 2 holding 23 and 20, gives 47.
			int globalNumber = localLevelNumber;

			for(int i=1; i<groupNumber; i++)
			{
				globalNumber += GetLevelsCountInGroup(i);
			}

			return globalNumber;
		}

		// = = = = = = = = = = = = = = = = =
		
		public static void SetCurrentLevelInCurrentGroup(int newLevelNumber)
		{
			PlayerPrefs.SetInt(CURRENT_LEVEL_TAG, newLevelNumber);
			
			PlayerPrefs.Save();
		}
		
		// = = = = = = = = = = = = = = = = = = = = = = 
		
		[System.NonSerialized]
		public int lastUnlockedLevel;
		/// <summary>
		/// All GroupPages are shown or hidden together, and their count is the page count of the
		/// group view.
		/// </summary>
		public List<GroupPage> groupPages;
		/// <summary>
		/// Each child is one level button whose own children are star renderers; the child count
		/// sets levelsPerPage.
		/// </summary>
		public GameObject levelPage;
		public float PAGE_FONT_SIZE = 0.57f;
		[System.NonSerialized]
		public int currentPage;
		[System.NonSerialized]
		public int countPages;
		[System.NonSerialized]
		public int levelsCount;
		[System.NonSerialized]
		public int levelsPerPage;
		public Transform pageNumberTransform;
		/// <summary>
		/// Supplies the rotation and scale restored on buttons that stop animating.
		/// </summary>
		public Transform initLevelTransform;
		public float LEVEL_NUMBER_FONT_SIZE = 0.57f;
		// = = = = = = = = = = = = = = = = =
		public string onlyLoadThisScene;
		public string loadLevelSceneName = string.Empty;
		
		/// <summary>
		/// When set, Awake wipes all saved progress before anything is read.
		/// </summary>
		public bool deleteAllPlayerPrefs = false;
		
		public bool showPageNr = false;
		public TextAnchor pageAnchor = TextAnchor.MiddleCenter;
		public Color pageColor = Color.white;
		public string pageString = "Stage";
		
		public float groupPagesSpeed = 5.7f;
		/// <summary>
		/// Remembers the group-view page while the level view is up, so going back restores it.
		/// </summary>
		private int groupCurrentPage=1;
		Vector3 currTouchPos;
	
		void Awake ()
		{
			instance = this;
			
			if(deleteAllPlayerPrefs)
			{
				PlayerPrefs.DeleteAll();
			}
			
			levelsPerPage = levelPage.transform.childCount;
			countPages = groupPages.Count;

			if(!IsReturnedFromGame())
			{
				currentPage = 1;
				EnableGroupShowing(true);
			}
			else
			{
				Group.currentGroupNumber = GetCurrentGroup();
				levelsCount = GetLevelsCountInGroup(Group.currentGroupNumber);
				// Returns to the page holding the last played level: level 13 at 12 per page gives
				// page 2.
				currentPage = Mathf.CeilToInt((float)GetCurrentLevelInCurrentGroup()/levelsPerPage);
				countPages = Mathf.CeilToInt((float)levelsCount/levelsPerPage);

				EnableGroupShowing(false);

				lastUnlockedLevel = GetLastUnlockedLevelInGroup(Group.currentGroupNumber);
			}
		}

		public void EnableGroupShowing(bool showGroups)
		{
			// The level page and the group pages are always set to opposite states.
			levelPage.SetActive(!showGroups);
			
			if(!showGroups)
			{
				mode = Mode.ShowLevels;
			}
			else if(showGroups)
			{
				// Entering the group view restores its own page count and the page that Update
				// last recorded.
				countPages = groupPages.Count;
				currentPage = groupCurrentPage;
				mode = Mode.ShowGroups;
			}
			
			foreach(GroupPage gp in groupPages)
			{
				gp.gameObject.SetActive(showGroups);
			}
		}
		/// <summary>
		/// Called once per playable button per frame. Only a press (touch Began or mouse down)
		/// counts, and the hit box is the button's world-space footprint.
		/// </summary>
		void UpdateTouch(Transform t, int levelNumber)
		{
			// Check for touches on mobile device
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase.Equals(TouchPhase.Began))
				{
					currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
				}
				else
				{
					return;
				}
			}
			// Check for clicks on PC
			else if(Input.GetMouseButtonDown(0))
			{
				currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
			else
			{
				return;
			}
			
			Rect boxRect = new Rect();
			
			boxRect.x = t.position.x-t.lossyScale.x*0.5f;
			boxRect.y = t.position.y-t.lossyScale.y*0.5f;
			boxRect.width = t.lossyScale.x;
			boxRect.height = t.lossyScale.y;	
			
			if(boxRect.Contains(new Vector3(currTouchPos.x, currTouchPos.y, 0)))
			{		
				// Stores the level before loading, so WaitMe reads it back and Awake can reopen
				// its page on return.
				PlayerPrefs.SetInt(CURRENT_LEVEL_TAG, levelNumber);
				
				PlayerPrefs.Save();
				
				transform.SendMessage(
					"ButtonActionStart", 
					string.Empty, 
					SendMessageOptions.DontRequireReceiver);
				
				StartCoroutine(WaitMe(levelNumber, 0.2f));
			}
		}
		
		/// <summary>
		/// After the delay, works out how many levels come before the current group and picks the
		/// scene to load.
		/// </summary>
		System.Collections.IEnumerator WaitMe(int levelNumber, float waitingSeconds)
		{
			yield return new WaitForSeconds (waitingSeconds);	
			
			int currentGroup = GetCurrentGroup();
			
			int sumAllLevelsBeforActualGroup = 0;
			int sumAllLevelsToActualGroup = 0;
			
			// On the last pass the running sum is copied before the current group is added,
			// leaving the levels of groups 1..current-1: group 2 after a 23-level group 1 gives
			// 23.
			for(int i=1; i<=currentGroup; i++)
			{
				if(i == currentGroup)
				{
					sumAllLevelsBeforActualGroup = sumAllLevelsToActualGroup;
				}
				
				sumAllLevelsToActualGroup += GetLevelsCountInGroup(i);
			}
			
			if(onlyLoadThisScene != string.Empty)
			{
				// The very first level loads the scene named by the text before the first
				// underscore plus "_InApp_HowToPlay", so "Puzzle_Main" becomes
				// "Puzzle_InApp_HowToPlay".
				if(currentGroup == 1 && levelNumber == 1)
				{
					int underscoreIndex = onlyLoadThisScene.IndexOf("_");
					string sceneSubString = onlyLoadThisScene.Substring(0, underscoreIndex);

					Application.LoadLevelAsync(sceneSubString + "_InApp_HowToPlay");
				}
				else
				{
					Application.LoadLevelAsync(onlyLoadThisScene);
				}
			}
			else
			{
				// With no fixed scene, the scene is picked by name: the global level number as a
				// string.
				Application.LoadLevelAsync(string.Empty+(PlayerPrefs.GetInt(CURRENT_LEVEL_TAG)+sumAllLevelsBeforActualGroup));
			}
		}

		void Update ()
		{
			// Cleared here so LateUpdate's labels are the only ones queued this frame.
			TextTool.Clear();

			if(mode == Mode.ShowGroups)
			{
				// Keeps the group page in sync so EnableGroupShowing(true) can return to it.
				groupCurrentPage = currentPage;
			}

			if(mode != Mode.ShowLevels)
			{
				return;
			}
			for(int i=0; i<levelPage.transform.childCount; i++)
			{
				Transform t = levelPage.transform.GetChild(i);
				
				// Maps a slot on a page to a level: slot 0 on page 2 at 12 per page is level 13.
				int levelNumber = i+1+(currentPage-1)*levelsPerPage;
				
				// Clamp...
				if(levelNumber > levelsCount)
				{
					// Slots past the group's last level are hidden, along with their stars.
					t.GetComponent<Renderer>().enabled = false;
					
					for(int iChild=0; iChild<t.childCount; iChild++)
					{
						t.GetChild(iChild).GetComponent<Renderer>().enabled = false;
					}
					
					continue;
				}
				// ... Clamp

				t.GetComponent<Renderer>().enabled = true;

				// Uses the same key shape SetStars writes, with the group held in
				// Group.currentGroupNumber.
				int stars = PlayerPrefs.GetInt(
					STARS_TAG+"_Group_"+Group.currentGroupNumber.ToString()+"_Level_"+levelNumber.ToString(),
					0);
				
				for(int iChild=0; iChild<t.childCount; iChild++)
				{
					// Stars show only on levels before the last unlocked one. The first 'stars'
					// children get the full material, so 2 stars over 3 children gives full, full,
					// empty.
					if(levelNumber >= lastUnlockedLevel)
					{
						t.GetChild(iChild).GetComponent<Renderer>().enabled = false;
						continue;
					}
					else
					{
						t.GetChild(iChild).GetComponent<Renderer>().enabled = true;
					}

					if(iChild < stars)
					{
						t.GetChild(iChild).GetComponent<Renderer>().sharedMaterial = starMaterial;
					}
					else
					{
						t.GetChild(iChild).GetComponent<Renderer>().sharedMaterial = starEmptyMaterial;
					}
				}

				// The last unlocked level animates and is playable. Later levels are locked and
				// never hit-tested, and earlier ones are playable with the plain unlocked look.
				if(levelNumber == lastUnlockedLevel)
				{
					t.GetComponent<Animation>().Play();
					t.GetComponent<Renderer>().sharedMaterial = lastUnlockedLevelMaterial;
					
					UpdateTouch(t, levelNumber);
				}
				else if(levelNumber > lastUnlockedLevel)
				{
					t.GetComponent<Animation>().Stop();
					// Resets the pose the animation may have left.
					t.rotation = initLevelTransform.rotation;
					t.localScale = initLevelTransform.localScale;
					
					t.GetComponent<Renderer>().sharedMaterial = lockedLevelMaterial;
				}
				else if(levelNumber < lastUnlockedLevel)
				{
					t.GetComponent<Animation>().Stop();
					t.rotation = initLevelTransform.rotation;
					t.localScale = initLevelTransform.localScale;
					
					t.GetComponent<Renderer>().sharedMaterial = unlockedLevelMaterial;
				
					UpdateTouch(t, levelNumber);
				}
			}
		}

		void LateUpdate()
		{
			if(null != pageNumberTransform)
			{
				if(showPageNr)
				{
					// TextTool's five lists are parallel: each label adds exactly one entry to
					// each list, in the same order.
					TextTool.instance.alignments.Add(pageAnchor);
					// Font sizes scale TextTool's base size and are truncated to int.
					TextTool.instance.fontSizes.Add((int)(TextTool.instance.fontSize*PAGE_FONT_SIZE));
					TextTool.instance.colors.Add(pageColor);
					
					TextTool.instance.labels.Add(pageString+" "+currentPage.ToString());
					TextTool.instance.positions.Add(
						new Vector2(pageNumberTransform.position.x, pageNumberTransform.position.y));
				}
			}

			if(mode != Mode.ShowLevels)
			{
				return;
			}

			for(int i=0; i<levelPage.transform.childCount; i++)
			{
				// Hidden slots sit at the end of the page because level numbers rise with i, so
				// the first hidden slot ends the loop.
				if(!levelPage.transform.GetChild(i).GetComponent<Renderer>().enabled)
				{
					break;
				}
				
				int levelNumber = i+1+(currentPage-1)*levelsPerPage;
				
				// Locked levels get no number label; every later slot is locked too, so the method
				// returns here.
				if(levelNumber > lastUnlockedLevel)
				{
					return;
				}

				TextTool.instance.alignments.Add(TextAnchor.MiddleCenter);
				TextTool.instance.fontSizes.Add((int)(TextTool.instance.fontSize*LEVEL_NUMBER_FONT_SIZE));
				TextTool.instance.colors.Add(Color.white);
				
				TextTool.instance.labels.Add(levelNumber.ToString());
				TextTool.instance.positions.Add(
					new Vector2(levelPage.transform.GetChild(i).position.x, levelPage.transform.GetChild(i).position.y));
			}
		}

		public void OnApplicationQuit()
		{
			PlayerPrefs.Save();
		}
	}
}
