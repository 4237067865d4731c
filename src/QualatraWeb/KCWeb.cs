using UnityEngine;
using System.Collections;

namespace QualatraWeb
{
	/// <summary>
	/// The web helper: one request at a time over WWW. status turns true when the request has ended;
	/// then error is null and textResult/bytesResult hold the answer, or error tells what failed.
	/// The first time limit is for the first answer, the second for the whole request.
	/// </summary>
	public class KCWeb : MonoBehaviour {

		private static KCWeb instance;

		public bool status;
		public string error;
		public string textResult;
		public byte[] bytesResult;

		public static KCWeb Instance {
			get {
				if (instance == null) {
					instance = new GameObject("KCWeb").AddComponent<KCWeb>();
				}
				return instance;
			}
		}

		public void retrieveText(string url, WWWForm form, float answerTimeout, float timeout) {
			retrieveText(url, form, true, answerTimeout, timeout);
		}

		// With post the form is sent, without it the address is fetched.
		public void retrieveText(string url, WWWForm form, bool post, float answerTimeout, float timeout) {
			retrieve(post ? new WWW(url, form) : new WWW(url), answerTimeout, timeout);
		}

		public void retrieveBinary(string url, WWWForm form, float answerTimeout, float timeout, bool post) {
			retrieve(post ? new WWW(url, form) : new WWW(url), answerTimeout, timeout);
		}

		private void retrieve(WWW www, float answerTimeout, float timeout) {
			status = false;
			error = null;
			textResult = null;
			bytesResult = null;
			StartCoroutine(wait(www, answerTimeout, timeout));
		}

		private IEnumerator wait(WWW www, float answerTimeout, float timeout) {
			float start = Time.realtimeSinceStartup;
			while (!www.isDone) {
				float waited = Time.realtimeSinceStartup - start;
				if (waited > timeout || (waited > answerTimeout && www.responseHeaders.Count == 0)) {
					www.Dispose();
					error = "timeout";
					status = true;
					yield break;
				}
				yield return null;
			}
			error = www.error;
			if (error == null) {
				textResult = www.text;
				bytesResult = www.bytes;
			}
			status = true;
		}

		public void destroyInstance() {
			if (instance == this) {
				instance = null;
			}
			Destroy(gameObject);
		}
	}
}
