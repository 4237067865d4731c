using UnityEngine;
using System;

// An option button of the make-over: a collider seen by the 2D camera, drawn by the tk2d sprite on
// its first child. A tap (press and release on it) runs the calls set for the step and option that
// the menu is on, as an inspector would set them. A type 3 button runs them when a hold starts
// (MenuManager sends MaintainClick on each held frame) and its release calls when the hold ends.
// A saved look comes back as LoadProperty(step, option): the calls set for that step and option
// run again in their restoring form.
public class GUIButtons : MonoBehaviour
{
	// A call's step or option that matches any.
	public const int Any = -2;

	public enum Action
	{
		NextStep, PreviousStep, ShowSubOptions, HighlightSubOption, EnablePickles, ActivatePaintMode,
		GetParfum, Blow, ActivateMic, DeactivateMic, TakePhoto, Share, ApplyBackgrounds, LoadPrincessStats,
		// The calls that make up the look, the renderers last.
		GetColor, GetColorIndex, SetColor, SetTexture, SetTextures,
		SetRender, SetRenderColor, SetRenderColors, SetRenderTexture
	}

	// One call with its arguments; number is the slot ID, colour index, perfume, background or
	// save slot, and flag is EnablePickles' argument.
	[Serializable]
	public class Call
	{
		public int step = Any;
		public int option = Any;
		public Action action;
		public bool onRelease;
		public Renderer render;
		public Texture2D texture;
		public Texture2D normal;
		public Texture2D[] textures;
		public Color color;
		public Color color2;
		public int number;
		public bool flag;
	}

	// 1 a button, 2 a button on the scrolling strip, 3 a button held down.
	public int buttonType = 1;
	public int ButtonID;
	public MenuManager menu;
	public Call[] calls;
	bool pressed;
	bool held;
	bool maintained;

	public int GetButtonType ()
	{
		return buttonType;
	}

	void Update ()
	{
		if (buttonType == 3) {
			return;
		}
		if (Input.GetMouseButtonDown (0)) {
			pressed = UnderPointer ();
		} else if (Input.GetMouseButtonUp (0) && pressed) {
			pressed = false;
			if (UnderPointer ()) {
				RunCalls (false);
			}
		}
	}

	void LateUpdate ()
	{
		if (held && !maintained) {
			held = false;
			RunCalls (true);
		}
		maintained = false;
	}

	public void MaintainClick ()
	{
		maintained = true;
		if (!held) {
			held = true;
			RunCalls (false);
		}
	}

	bool UnderPointer ()
	{
		Camera cam = (FindObjectOfType (typeof(tk2dCamera)) as tk2dCamera).GetComponent<Camera> ();
		RaycastHit hit;
		return Physics.Raycast (cam.ScreenPointToRay (Input.mousePosition), out hit) && hit.collider.gameObject == gameObject;
	}

	static bool Matches (int wanted, int actual)
	{
		return wanted == Any || wanted == actual;
	}

	void RunCalls (bool release)
	{
		int step = menu.stepNumber, option = menu.optionNumber;
		foreach (Call c in calls) {
			if (c.onRelease == release && Matches (c.step, step) && Matches (c.option, option)) {
				Tap (c, step, option);
			}
		}
	}

	void Tap (Call c, int step, int option)
	{
		switch (c.action) {
		case Action.NextStep: menu.NextStep (); return;
		case Action.PreviousStep: menu.PreviousStep (); return;
		case Action.ShowSubOptions:
			menu.StartCoroutine (menu.ShowSubOptions (ButtonID));
			menu.HighLightOption (ButtonID, false);
			return;
		case Action.HighlightSubOption: menu.HighlightSubOption (ButtonID); return;
		case Action.EnablePickles: menu.EnablePickles (c.flag); return;
		case Action.ActivatePaintMode:
			if (c.texture != null) {
				menu.ActivatePaintMode (c.texture);
			} else {
				menu.ActivatePaintMode ();
			}
			return;
		case Action.GetColor: menu.GetColor (c.color); break;
		case Action.GetColorIndex: menu.GetColor (c.color, c.number); break;
		case Action.SetColor: menu.SetColor (c.color, step, option); break;
		case Action.SetTexture: menu.SetTexture (c.texture); break;
		case Action.SetTextures: menu.SetTexture (c.textures); break;
		case Action.SetRender: menu.SetRender (c.render, c.number, ButtonID); break;
		case Action.SetRenderColor: menu.SetRender (c.render, c.number, ButtonID, c.color); break;
		case Action.SetRenderColors: menu.SetRender (c.render, c.number, ButtonID, c.color, c.color2); break;
		case Action.SetRenderTexture: menu.SetRender (c.render, c.texture, c.normal, c.number, ButtonID); break;
		case Action.GetParfum: menu.GetParfum (c.number); return;
		case Action.Blow: menu.Blow (); return;
		case Action.ActivateMic: menu.ActivateMic (); return;
		case Action.DeactivateMic: menu.DeactivateMic (); return;
		case Action.TakePhoto: menu.TakePhoto (); return;
		case Action.Share: menu.Share (); return;
		case Action.ApplyBackgrounds: menu.ApplyBackgrounds (c.number); return;
		case Action.LoadPrincessStats: menu.LoadPrincessStats (c.number); return;
		}
		Remember (c, step, option);
	}

	// What a call put on is part of the look that the photo saves; a remove button (no renderer of
	// its own) puts nothing on.
	void Remember (Call c, int step, int option)
	{
		bool renders = c.action >= Action.SetRender;
		if (!renders || c.render != null) {
			(FindObjectOfType (typeof(PrincessManager)) as PrincessManager).Choose (step, option, ButtonID, renders ? c.render : null);
		}
	}

	// The restoring form: the overloads that take the step and option, with no reaction.
	void LoadProperty (Vector2 stepAndOption)
	{
		int step = (int)stepAndOption.x, option = (int)stepAndOption.y;
		foreach (Call c in calls) {
			if (c.onRelease || !Matches (c.step, step) || !Matches (c.option, option)) {
				continue;
			}
			switch (c.action) {
			case Action.GetColor:
			case Action.SetColor: menu.SetColor (c.color, step, option); break;
			case Action.GetColorIndex: menu.GetColor (c.color, c.number); break;
			// Its cases are the steps of SetTexture(Texture2D).
			case Action.SetTexture: menu.SetTexture (c.texture, step); break;
			case Action.SetTextures: menu.SetTexture (c.textures); break;
			case Action.SetRender: menu.SetRender (c.render, c.number, ButtonID, step, option); break;
			case Action.SetRenderColor: menu.SetRender (c.render, c.number, ButtonID, c.color, step, option); break;
			case Action.SetRenderColors: menu.SetRender (c.render, c.number, ButtonID, c.color, c.color2); break;
			case Action.SetRenderTexture: menu.SetRender (c.render, c.texture, c.normal, c.number, ButtonID, step, option); break;
			default: continue;
			}
			Remember (c, step, option);
		}
	}
}
