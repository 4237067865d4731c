/*
 * Acts as the previous or next page arrow shared by the group and level views, steering
 * LevelManager.instance.currentPage. On the first page the previous arrow, and on the last page
 * the next arrow, hides its child graphic and ignores input. A press inside the box only sends
 * ButtonActionStart, and the page changes on release. In the group view every GroupPage target
 * also shifts by one page width, and GroupPage slides there.
 */
using UnityEngine;

namespace QualeNix
{
	public class PrevNextButton : MonoBehaviour
	{
		public bool isNext = false;

		Vector3 currTouchPos;

		// Update is called once per frame
		void Update ()
		{
			if(!isNext && LevelManager.instance.currentPage == 1)
			{
				transform.GetChild(0).gameObject.SetActive(false);
				return;
			}

			if(isNext && LevelManager.instance.currentPage == LevelManager.instance.countPages)
			{
				transform.GetChild(0).gameObject.SetActive(false);
				return;
			}

			transform.GetChild(0).gameObject.SetActive(true);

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
			
			// The hit box is the arrow's world-space footprint, centred on its position.
			boxRect.x = transform.position.x-transform.lossyScale.x*0.5f;
			boxRect.y = transform.position.y-transform.lossyScale.y*0.5f;
			boxRect.width = transform.lossyScale.x;
			boxRect.height = transform.lossyScale.y;
			
			if(boxRect.Contains(new Vector3(currTouchPos.x, currTouchPos.y, 0)))
			{
				if(actionStart)
				{
					transform.SendMessage(
						"ButtonActionStart", 
						currTouchPos, 
						SendMessageOptions.DontRequireReceiver);

					// Returning here leaves the page change to the matching release.
					return;
				}

				if(isNext)
				{
					LevelManager.instance.currentPage++;

					if(LevelManager.instance.mode == LevelManager.Mode.ShowGroups)
					{
						foreach(GroupPage gp in LevelManager.instance.groupPages)
						{
							// Next moves every page left by its own width, bringing the following
							// page into view.
							gp.targetPos.x -= gp.transform.lossyScale.x;
						}
					}
				}
				else
				{
					LevelManager.instance.currentPage--;

					if(LevelManager.instance.mode == LevelManager.Mode.ShowGroups)
					{
						foreach(GroupPage gp in LevelManager.instance.groupPages)
						{
							gp.targetPos.x += gp.transform.lossyScale.x;
						}
					}
				}
			}
		}
	}
}
