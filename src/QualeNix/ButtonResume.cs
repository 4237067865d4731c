/*
 * Loads a game scene on tap. It loads either the fixed scene in onlyLoadThisScene or, when that is
 * empty, a scene named by the current global level number from LevelManager. When activateTextTool
 * is set, it also queues a centred label in TextTool scaled by the button's size relative to its
 * Awake scale.
 */
using UnityEngine;

namespace QualeNix
{	
	public class ButtonResume : MonoBehaviour {

		public string onlyLoadThisScene = "TapBox_InApp_Game";
		public string buttonLabel = "Resume";
		public bool activateTextTool;
		Vector3 initScaleSize;
		float scaleRatio;
		int globalLevelNumber;

		public ButtonResume()
		{
		
		}

		void Awake()
		{
			initScaleSize = transform.lossyScale; 	
		}

		public void ButtonAction(Vector3 touchPos) 
		{
			// A non-empty name takes priority and skips the level lookup altogether. Clear the
			// field to resume at the saved level.
			if (onlyLoadThisScene != string.Empty)
			{
                Application.LoadLevelAsync(onlyLoadThisScene);
				return;
			}

            globalLevelNumber = LevelManager.GetGlobalLevelNumber(LevelManager.GetCurrentGroup(), LevelManager.GetCurrentLevelInCurrentGroup());
            // The scene name is the bare number, for example level 7 loads the scene "7".
            Application.LoadLevelAsync(string.Empty + globalLevelNumber);
		}

		void LateUpdate()
		{
			if (activateTextTool == true && gameObject.activeSelf == true) 
			{
				// This ratio is not clamped, so a button grown past its start size enlarges the
				// font. At 0.5 or below no label is queued, and a ratio of 0.8 gives a font of
				// fontSize × 0.8.
				scaleRatio = transform.lossyScale.y / initScaleSize.y;
				if (scaleRatio > 0.5f) 
				{
					if (false == TextTool.instance.enabled)
					{
						TextTool.instance.enabled = true;
						TextTool.instance.showTextInOptions = true;
					}
					TextTool.instance.alignments.Add (TextAnchor.MiddleCenter);
					TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * scaleRatio));
					TextTool.instance.colors.Add (TextTool.instance.color);
					TextTool.instance.labels.Add (buttonLabel);
					TextTool.instance.positions.Add (new Vector2 (transform.position.x, transform.position.y));
				}
			}
		}
	}
}
