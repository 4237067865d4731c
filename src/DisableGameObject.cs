/*
 * Deactivates the GameObject carrying this component whenever DisableThis is called.
 */
using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
	public void DisableThis()
	{
		this.gameObject.SetActive (false);
	}
}
