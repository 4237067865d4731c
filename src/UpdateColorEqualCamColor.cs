/*
 * Every frame while enabled, a coroutine copies the main camera's background colour onto this
 * object's Image and Text, skipping whichever component is absent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UpdateColorEqualCamColor : MonobehaviourHelper {

	private Image image;
	private Text text;
	private Camera cam;

	void Start () {

		cam = Camera.main;
		image = GetComponent<Image>();
		text = GetComponent<Text>();

	}

	void OnEnable()
	{
		StartCoroutine(CoUpdate());
	}

	void OnDisable()
	{
		StopAllCoroutines();	
	}

	IEnumerator CoUpdate()
	{
		while(true)
		{
			ChangeColor();
			yield return 0;
		}
	}


	void ChangeColor()
	{
		if(image != null)
			image.color = cam.backgroundColor;

		if(text != null)
			text.color = cam.backgroundColor;
		
	}
}
