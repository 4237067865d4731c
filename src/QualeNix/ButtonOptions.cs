using UnityEngine;

namespace QualeNix
{	
	/// <summary>
	/// Switches the menu from the entry page buttons to the options buttons on tap. It points
	/// ButtonsTouchCheck's hit-test array at the options set and toggles which set is visible.
	/// </summary>
	public class ButtonOptions : MonoBehaviour {

		public bool activateTextTool;

		public ButtonOptions()
		{ 
		
		}

		public void ButtonAction(Vector3 touchPos) 
		{
			ButtonsTouchCheck.instance.buttonsTransforms = ButtonsTouchCheck.instance.buttonsOptions;
			ButtonsTouchCheck.SetActiveButtons (ButtonsTouchCheck.instance.buttonsEntryPage, false);
			ButtonsTouchCheck.SetActiveButtons (ButtonsTouchCheck.instance.buttonsOptions, true);
		}

		void LateUpdate()
		{
			// While active, this queues a centred "Options" label at the button each frame,
			// enabling TextTool the first time. The five appends stay together so their entries
			// line up by index.
			if (activateTextTool == true && gameObject.activeSelf == true) 
			{	
				if (false == TextTool.instance.enabled)
				{
					TextTool.instance.enabled = true;
					TextTool.instance.showTextInOptions = true;
				}
				TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
				TextTool.instance.fontSizes.Add (TextTool.instance.fontSize);
				TextTool.instance.colors.Add (TextTool.instance.color);
				TextTool.instance.labels.Add ("Options");
				TextTool.instance.positions.Add (new Vector2 (transform.position.x, transform.position.y));
			}
		}
	}
}
