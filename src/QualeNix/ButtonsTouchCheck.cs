using UnityEngine;
using System.Collections;

namespace QualeNix
{
	/// <summary>
	/// Hit-tests taps against the buttons in buttonsTransforms, which the page buttons repoint. A
	/// press sends ButtonActionStart at once, and a release sends ButtonAction 0.23 seconds later.
	/// A static instance, set in Awake, lets the button scripts and the static SetActiveButtons
	/// reach the page arrays. SetActiveButtons also lays out the entry page, showing Resume only
	/// once a level past the first is unlocked.
	/// </summary>
	public class ButtonsTouchCheck : MonoBehaviour {

		public static ButtonsTouchCheck instance;

		public Transform[] buttonsEntryPage;
		public Transform[] buttonsOptions;
		/// <summary>
		/// Holds the set currently hit-tested. It always refers to one of the page arrays, never a
		/// copy.
		/// </summary>
		public Transform[] buttonsTransforms;
		public Transform buttonResume;
		public Transform buttonOptions;
		public Transform positionButton2nd;
		public Transform positionButton3rd;
		Vector3 currTouchPos;

		public ButtonsTouchCheck()
		{ 
		
		}

		void Awake()
		{
			instance = this;
		}

		void Start () 
		{
			buttonsTransforms = buttonsEntryPage;
			SetActiveButtons (buttonsOptions, false);
			SetActiveButtons (buttonsEntryPage, true); 
		}

		static int lastUnlockedLevel;

		public static void SetActiveButtons(Transform[] list, bool active)
		{
			foreach (Transform button in list) 
			{
				button.gameObject.SetActive (active);

				// When Resume comes on, its visibility and slot depend on group 1's last unlocked
				// level. Above 1, Resume takes slot 2 and Options slot 3. Otherwise Resume is
				// hidden and Options moves up to slot 2.
				if (active == true && button == instance.buttonResume) 
				{
					lastUnlockedLevel = LevelManager.GetLastUnlockedLevelInGroup (1);
					if (lastUnlockedLevel > 1) 
					{
						instance.buttonResume.gameObject.SetActive (true);
						instance.buttonResume.transform.position = instance.positionButton2nd.position;
						instance.buttonOptions.transform.position = instance.positionButton3rd.position;
					} 
					else 
					{
						instance.buttonResume.gameObject.SetActive (false);
						instance.buttonOptions.transform.position = instance.positionButton2nd.position;
						instance.buttonResume.transform.position = instance.positionButton3rd.position;
					}
				}
			}
		}

		void Update()
		{
			bool charge = false;

			// Only the first touch is read, and touch takes precedence over the mouse. Moved or
			// stationary touches return without hit-testing.
			if (Input.touchCount > 0) 
			{
				if (Input.GetTouch (0).phase.Equals (TouchPhase.Ended)) 
				{	
					currTouchPos = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
				} 
				else if (Input.GetTouch (0).phase.Equals (TouchPhase.Began)) 
				{
					currTouchPos = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
					charge = true;
				} 
				else return;
			} 
			else if (Input.GetMouseButtonUp (0))
				currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			else if (Input.GetMouseButtonDown (0))
			{
				currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				charge = true;
			}
			else
				return;

			foreach (Transform button in buttonsTransforms) 
			{ 
				// Each button's rect is centred on its position and sized by its lossy scale, with
				// z ignored. Example: position (2,1) and scale (4,2) give x 0–4 and y 0–2, so a
				// tap at (3,1.5) hits.
				if (new Rect (button.position.x - button.lossyScale.x * 0.5f, button.position.y - button.lossyScale.y * 0.5f, button.lossyScale.x, button.lossyScale.y).Contains (new Vector3 (currTouchPos.x, currTouchPos.y, 0)))
				{
					if (false == charge) 
					{
						StartCoroutine (WaitMeAction(button.gameObject, "ButtonAction", currTouchPos, 0.23f));
					} 
					else 
						button.SendMessage ("ButtonActionStart", currTouchPos, SendMessageOptions.DontRequireReceiver);

					// Only the first hit button in array order gets the message.
					break;
				}
			}
		}

		IEnumerator WaitMeAction(GameObject go, string actionName, Vector3 touchPos, float waitSeconds)
		{
			yield return new WaitForSeconds (waitSeconds);
			go.SendMessage (actionName, touchPos, SendMessageOptions.DontRequireReceiver);
		}

	}
}
