/*
 * Toggles one stored on/off setting, named by buttonName, and shows it with a check mark, which is
 * the first child. The value is read from EntryPage's bool store in Start and again on each tap,
 * then written back inverted. The objects named BUTTON_SOUND and BUTTON_MUSIC also write an int
 * flag under their own keys, and the music one tells the MusicController whether to stop. When
 * activateTextTool is set, a right-aligned label is queued in TextTool each frame, sized by how
 * far the button has shrunk from its Awake scale.
 */
using UnityEngine;

namespace QualeNix
{	
	public class ButtonCheckBox : MonoBehaviour {

		public string buttonName;
		Transform checkMark;
		bool isOn;
		public bool activateTextTool;
		bool buttonChecked = false;
		/// <summary>
		/// Reference scale from Awake, taken from child 1 when it exists, else from this transform.
		/// LateUpdate divides by its y.
		/// </summary>
		Vector3 initScaleSize;
		float scaleRatio;

		public ButtonCheckBox()
		{ 
		
		}

		void Awake()
		{
			// Uses the same choice of transform as LateUpdate, so the ratio compares like with
			// like.
			if (transform.childCount > 1)
				initScaleSize = transform.GetChild (1).lossyScale;
			else
				initScaleSize = transform.lossyScale;
		}

		void Start () 
		{
			checkMark = transform.GetChild (0);
			// A key that was never saved counts as on, so a fresh install shows the check mark.
			isOn = EntryPage.GetBool (buttonName, true);
			if (isOn == false) 
			{
				checkMark.gameObject.SetActive (false); 
				if (null != MusicController.instance && gameObject.name == "BUTTON_MUSIC")
					MusicController.instance.stopPrefabFromOptions = true;
				
			}
			else 
			{
				checkMark.gameObject.SetActive (true);
				if (null != MusicController.instance && gameObject.name == "BUTTON_MUSIC")
					MusicController.instance.stopPrefabFromOptions = false;
			}
		}

		public void ButtonAction(Vector3 touchPos) 
		{
			// Re-read the stored value on each tap instead of trusting isOn, so the toggle always
			// flips what is saved.
			isOn = EntryPage.GetBool (buttonName, true);

			// The int flags are written as the new state, the opposite of isOn. Any other object
			// name only flips the stored bool, and the check mark is not touched.
			if (gameObject.name == "BUTTON_SOUND") 
			{
				if (isOn == false) 
				{
					checkMark.gameObject.SetActive (true); 

					UnityEngine.PlayerPrefs.SetInt ("SoundsActive", 1);
				}
				else 
				{
					checkMark.gameObject.SetActive (false); 

					UnityEngine.PlayerPrefs.SetInt ("SoundsActive", 0);
				}
			}
			else
			if (gameObject.name == "BUTTON_MUSIC") 
			{
				if (isOn == false) 
				{
					checkMark.gameObject.SetActive (true); 

					UnityEngine.PlayerPrefs.SetInt ("MusicActive", 1);
					// Find returns only active objects, and null in a scene without the music.
					if (GameObject.Find ("Qualatra Music"))
						GameObject.Find ("Qualatra Music").GetComponent<MusicController> ().stopPrefabFromOptions = false;
				}
				else 
				{
					checkMark.gameObject.SetActive (false); 

					UnityEngine.PlayerPrefs.SetInt ("MusicActive", 0);
					if (GameObject.Find ("Qualatra Music"))
						GameObject.Find ("Qualatra Music").GetComponent<MusicController> ().stopPrefabFromOptions = true;
				}	
			}
			// The bool is written after the per-button branches, so those branches see the value
			// from before the tap.
			EntryPage.SetBool (buttonName, !isOn);
		}

		void Update()
		{
			if (buttonChecked == true)
			{
				buttonChecked = false;
			}
		}

		void LateUpdate()
		{
			if (activateTextTool == true && gameObject.activeSelf == true) 
			{
				// Example: initial y scale 2, current 1, gives a ratio of 0.5. With fontSize 40
				// the font is (int)(40 × 0.77 × 0.5) = 15. A ratio of 0.25 or less queues no
				// label.
				if (transform.childCount > 1)
					scaleRatio = transform.GetChild (1).lossyScale.y / initScaleSize.y;
				else
					scaleRatio = transform.lossyScale.y / initScaleSize.y;
				scaleRatio = Mathf.Clamp01 (scaleRatio);
				if (scaleRatio > 0.25f) 
				{
					if (false == TextTool.instance.enabled)
					{
						TextTool.instance.enabled = true;
						TextTool.instance.showTextInOptions = true;
					}
					// All five lists get one entry together, so a label's alignment, size, colour,
					// text and position share one index.
					TextTool.instance.alignments.Add (TextAnchor.MiddleRight);
					TextTool.instance.fontSizes.Add ((int)(TextTool.instance.fontSize * 0.77f * scaleRatio));
					TextTool.instance.colors.Add (TextTool.instance.color);
					TextTool.instance.labels.Add (buttonName+":");
					// The label sits left of the button by about one button width: 0.98 widths in
					// landscape and 1.05 in portrait.
					if(Screen.width > Screen.height)
						TextTool.instance.positions.Add (new Vector2 (transform.position.x - transform.lossyScale.x*0.98f, transform.position.y));
					else
						TextTool.instance.positions.Add (new Vector2 (transform.position.x - transform.lossyScale.x*1.05f, transform.position.y));
				}
			}
		}
	}
}
