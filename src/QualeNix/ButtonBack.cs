/*
 * Returns the menu from the options page to the entry page 0.37 seconds after a tap. It does this
 * by pointing ButtonsTouchCheck's hit-test array back at the entry page buttons and swapping which
 * set is visible.
 */
using UnityEngine;
using System.Collections;

namespace QualeNix
{
	public class ButtonBack : MonoBehaviour {

		public ButtonBack()
		{ 
		
		}

		public void ButtonAction(Vector3 touchPos)
		{
			// ButtonsTouchCheck already waits 0.23 s before sending ButtonAction, so the page
			// switches about 0.6 s after release.
			StartCoroutine(WaitMe(0.37f));
		}

		IEnumerator WaitMe(float sec)
		{
			yield return new WaitForSeconds (sec);
			DoAction ();
		}

		void DoAction()
		{
			ButtonsTouchCheck.instance.buttonsTransforms = ButtonsTouchCheck.instance.buttonsEntryPage;
			ButtonsTouchCheck.SetActiveButtons (ButtonsTouchCheck.instance.buttonsEntryPage, true);
			ButtonsTouchCheck.SetActiveButtons (ButtonsTouchCheck.instance.buttonsOptions, false);
		}

	}
}
