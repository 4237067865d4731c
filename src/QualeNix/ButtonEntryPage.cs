/*
 * Turns a tap or click inside this object's world-space bounds into navigation. Update converts
 * the pointer to world coordinates and tests it against a rectangle centred on the transform and
 * sized by its lossy scale. On a hit, WaitMe waits briefly and then either activates matching
 * scene objects or loads sceneName. The static instance refers to whichever copy ran Awake last.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace QualeNix
{
	public class ButtonEntryPage : MonoBehaviour
	{
		// Scene that has to been loaded
		public string sceneName = "TapBox_InApp_Entry_Page";
		// Prefab, that is find in the scene to activate
		public string activatePrefabInScene = "ENTRY_PAGE";
		
		public bool forceLoadScene = false;	
		public static ButtonEntryPage instance;
		
		Vector3 currTouchPos;
		
		void Awake ()
		{
			instance = this;
		}
		
		// Update is called once per frame
		void Update () {
			// Only a press sets this, but a release inside the bounds also records its position
			// and starts WaitMe.
			bool shouldStart = false;
				if (Input.touchCount > 0) {
					if (Input.GetTouch(0).phase.Equals(TouchPhase.Ended)) {
						currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
					}
					else if (Input.GetTouch(0).phase.Equals(TouchPhase.Began)) {
						currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
						shouldStart = true;
					}
					else return;
				}
				else if (Input.GetMouseButtonUp (0)) {
					currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				}
				else if (Input.GetMouseButtonDown (0)) {
					currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					shouldStart = true;
				} 
				else 
					return;
			// Example: position (2,1) and lossyScale (4,2) give a rectangle spanning x 0 to 4 and
			// y 0 to 2, so a pointer at (3,0.5) hits.
			if(new Rect(transform.position.x-transform.lossyScale.x*0.5f,transform.position.y-transform.lossyScale.y*0.5f,transform.lossyScale.x,transform.lossyScale.y).Contains(new Vector3(currTouchPos.x,currTouchPos.y,0))){	
				if (shouldStart){
					transform.SendMessage("ButtonActionStart", currTouchPos, SendMessageOptions.DontRequireReceiver);	
				}
				StartCoroutine(WaitMe(0.2f));	
			}
		}
		
		IEnumerator WaitMe (float waitingSeconds) {
			yield return new WaitForSeconds (waitingSeconds);
			if(forceLoadScene){
				SceneManager.LoadScene(sceneName);
				yield return null;
			}
			
			// FindObjectsOfTypeAll also returns inactive objects, so disabled variants are found
			// too; with "ENTRY_PAGE", an object named "ENTRY_PAGE_PORTRAIT" matches.
			Object[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
			bool found = false;
			foreach( GameObject go in allObjects )
		    {
				if(activatePrefabInScene+"_LANDSCAPE" == go.name || activatePrefabInScene+"_PORTRAIT" == go.name || activatePrefabInScene+"_TOOL" == go.name){	
					go.SetActive (true);
					found = true;
				}
		    }  
			// Any match enables group showing and hides this button's parent; no match falls back
			// to loading sceneName.
			if(found){
				LevelManager.instance.EnableGroupShowing(true);
				gameObject.transform.parent.gameObject.SetActive (false);
			}
			else{
				SceneManager.LoadScene(sceneName);
			}
		}
	}
}
