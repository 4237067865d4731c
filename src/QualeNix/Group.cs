/*
 * Implements a tappable group tile on the group-selection screen. Start decides whether the group
 * is unlocked, stores its level count, coming-soon flag and season under keys ending in "_Group_N"
 * for LevelManager's static helpers, and shows a lock or completion marker. Each frame UpdateTouch
 * hit-tests the pointer against the tile. Once the parent GroupPage has stopped sliding, a hit
 * starts WaitMe, which after 0.2 s puts LevelManager.instance into its level view for this group.
 */
using UnityEngine;

namespace QualeNix
{

	public class Group : MonoBehaviour
	{
		/// <summary>
		/// Holds the group picked most recently, and stays -1 until a tap reaches WaitMe.
		/// LevelManager reads it to build star keys.
		/// </summary>
		public static int currentGroupNumber = -1;
		public string seasonString = "SUMMER";
		// = = = = = = = = = = = = = = = = = = = = = = 
		public static string LEVELS_COUNT_TAG = "LevelsCount";
		public static string IS_UNLOCKED_TAG = "IsUnlocked";
		public static string SEASON_TAG = "SeasonName";
		public static string IS_COMING_SOON_TAG = "IsComingSoon";
		public int groupNumber = 1;
		public bool isUnlocked = false;
		public int levelsCount = 23;
		public bool isComingSoon = false;
		// = = = = = = = = = = = = = = = = = = = = = =
		Transform childLock;
		Transform childOK;
		// = = = = = = = = = = = = = = = = =
		Vector3 currTouchPos;

		void Start()
		{
			// The tile needs at least two children: index 0 is the lock marker and index 1 the
			// completion marker.
			childLock = transform.GetChild(0);
			childOK = transform.GetChild(1);

			childOK.gameObject.SetActive(false);

			// Group 1 is unlocked whatever storage says. IsUnlockedGroup defaults to false, so
			// other groups stay locked until UnlockGroup writes their key.
			if(groupNumber > 1)
			{
				isUnlocked = LevelManager.IsUnlockedGroup(groupNumber);
			}
			else
			{
				isUnlocked = true;
			}

			// Written on every Start, so GetLevelsCountInGroup only sees counts for groups whose
			// tiles have started; any other group reads as 0.
			PlayerPrefs.SetInt(
				LEVELS_COUNT_TAG+"_Group_"+groupNumber.ToString(), 
				levelsCount);

			PlayerPrefs.SetBool(
				IS_COMING_SOON_TAG+"_Group_"+groupNumber.ToString(), 
				isComingSoon);

			LevelManager.SetSeasonGroup(groupNumber, seasonString);

			// = = = = = = = = = = = = = = = = =
			UpdateUnlockRenderer ();
		}
		
		// = = = = = = = = = = = = = = = = =

		private void UpdateUnlockRenderer()
		{
			if(null == childLock)
			{
				return;
			}

			if(isUnlocked && childLock.gameObject.activeSelf)
			{
				childLock.gameObject.SetActive(false);
				
				// The OK marker appears once the last unlocked level has passed the group's end,
				// e.g. 23 levels with last unlocked 24.
				if(null != childOK && levelsCount  < LevelManager.GetLastUnlockedLevelInGroup(groupNumber))
				{
					childOK.gameObject.SetActive(true);
				}
			}
			else if(!isUnlocked || isComingSoon)
			{
				if(!childLock.gameObject.activeSelf)
				{
					childLock.gameObject.SetActive(true);
				}
			}
		}

		// = = = = = = = = = = = = = = = = =

		private void UpdateTouch()
		{
			if(!isUnlocked)
			{
				return;
			}

			if(isComingSoon)
			{
				return;
			}
			bool actionStart = false;
			// Check for touches on mobile device
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase== TouchPhase.Ended)
				{
					currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
				}
				else if(Input.GetTouch(0).phase== TouchPhase.Began)
				{
					currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
					actionStart = true;
				}
				else
				{
					return;
				}
			}
			// Check for clicks on PC
			else if(Input.GetMouseButtonUp(0))
			{
				currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
			else if(Input.GetMouseButtonDown(0))
			{
				currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				actionStart = true;
			}
			else
			{
				return;
			}
			
			Rect boxRect = new Rect();
			
			// Builds a world-space box centred on the tile with lossyScale as its size; only x and
			// y are tested.
			boxRect.x = transform.position.x-transform.lossyScale.x*0.5f;
			boxRect.y = transform.position.y-transform.lossyScale.y*0.5f;
			boxRect.width = transform.lossyScale.x;
			boxRect.height = transform.lossyScale.y;	
			
			if(boxRect.Contains(new Vector3(currTouchPos.x, currTouchPos.y, 0)))
			{
				GroupPage gp = transform.parent.GetComponent<GroupPage>();

				if(null == gp)
				{
					return;
				}

				// Taps are ignored while the page is still more than 0.1 units from its target.
				if(Vector3.Distance(gp.transform.position, gp.targetPos) > 0.1f)
				{
					return;
				}

				if(actionStart)
				{
					transform.SendMessage(
						"ButtonActionStart", 
						currTouchPos, 
						SendMessageOptions.DontRequireReceiver);
				}
				StartCoroutine(WaitMe(0.2f));
			}
		}
		
		System.Collections.IEnumerator WaitMe(float waitingSeconds)
		{
			yield return new WaitForSeconds (waitingSeconds);	
			LevelManager.instance.levelsCount = levelsCount;
			LevelManager.instance.currentPage = 1;
			// Page count is rounded up: 23 levels at 12 per page give 2 pages.
			LevelManager.instance.countPages = (int)Mathf.Ceil ((float)levelsCount/LevelManager.instance.levelsPerPage);
			LevelManager.instance.EnableGroupShowing (false);
			LevelManager.instance.lastUnlockedLevel = LevelManager.GetLastUnlockedLevelInGroup (groupNumber);

			currentGroupNumber = groupNumber;
			// Stored so LevelManager.GetCurrentGroup finds this group after the player returns
			// from a level scene.
			PlayerPrefs.SetInt(LevelManager.CURRENT_GROUP_LEVEL_TAG, groupNumber);			
		}
		
		void Update()
		{
			UpdateTouch ();
		}

		public void OnApplicationQuit()
		{
			PlayerPrefs.Save();
		}
	}
}
