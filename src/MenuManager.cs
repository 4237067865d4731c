/*
 * Runs a step-by-step character makeover scene in which stepNumber and optionNumber decide which
 * buttons show, which shaders the character uses and what touch or mouse input does each frame.
 * NextStep and PreviousStep move the step, slide the sub-option menu up and reach StepChanges,
 * either directly or through the ad callback, which lays out the main buttons for the new step.
 * ShowSubOptions fills the menu from the subOptionsNumber table. Its buttons call the SetColor,
 * SetTexture and SetRender overloads, which recolour materials or swap the one visible renderer
 * kept per slot in lastRender. Face painting stamps textures into the 512x512 burnedZone mask
 * through raycasts into the face's UVs. CharacterReactions plays a random animation with a sound,
 * gated by the isSpeaking flag that SpeakDelay clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MenuManager : MonoBehaviour
{
	/// <summary>
	/// Current step; StepChanges handles -1 to 10, Update reacts to input only in steps 0, 2 and 4,
	/// and step 9 links the talk animation to the mic.
	/// </summary>
	public int stepNumber;
	/// <summary>
	/// Main option whose sub-options are open; -1 means none. ShowSubOptions and
	/// ActivatePaintMode() set it, and NextStep and PreviousStep reset it.
	/// </summary>
	public int optionNumber = -1;
	/// <summary>
	/// Stamp added into burnedZone while option 2 of step 0 is painting.
	/// </summary>
	public Texture2D brush;
	/// <summary>
	/// Stamp whose non-transparent pixels reset burnedZone to black while option 3 of step 0 is
	/// painting.
	/// </summary>
	public Texture2D remove;
	/// <summary>
	/// mask and actualFace are bound to the makeup shader whenever ReplaceShader installs it;
	/// SetTexture(Texture2D[]) replaces actualFace.
	/// </summary>
	public Texture2D mask;
	public Texture2D actualFace;
	/// <summary>
	/// The first two shaders are used when SystemInfo.graphicsShaderLevel is above 20, the Low
	/// variants otherwise.
	/// </summary>
	public Shader maskShader;
	public Shader makeUpShader;
	public Shader maskShaderLow;
	public Shader makeUpShaderLow;
	public Shader skinShaderLow;
	public AudioClip photoShotClip;
	public Transform SubOptionsMenu;
	/// <summary>
	/// Needs at least five entries: Start records the first five positions, and StepChanges and
	/// HighLightOption index them as 0 to 4.
	/// </summary>
	public GameObject[] mainOptions;
	/// <summary>
	/// Twelve entries are used: ShowSubOptions and HighlightSubOption loop over indices 0 to 11.
	/// </summary>
	public GameObject[] subOptions;
	/// <summary>
	/// Objects made active again after a screenshot is saved or a share completes or is cancelled.
	/// </summary>
	public GameObject[] screenshotDissapearObjects;
	public GameObject backOption;
	public GameObject nextOption;
	public GameObject photoImage;
	public ReflectionProbe probe;
	public ParticleSystem bubbleParticle;
	public ParticleSystem showerParticle;
	public ParticleSystem puffParticle;
	/// <summary>
	/// GetParfum picks one of these by index to become actualParfum.
	/// </summary>
	public ParticleSystem[] perfumeParticles;
	public Renderer character;
	public Material hairMaterial;
	public Material eyeMaterial;
	public Animation anim;
	/// <summary>
	/// Indexed by reaction number (0 to 25) in CharacterReactions and at 26 in Puff, so it needs at
	/// least 27 clips.
	/// </summary>
	public AudioClip[] animSounds;
	public GameObject bubbleStuff;
	private GameObject[] tickCols;
	/// <summary>
	/// Start, NextStep and PreviousStep assign pickles to lastPickles as a reference, so both names
	/// share one array.
	/// </summary>
	private GameObject[] pickles;
	private GameObject[] lastPickles;
	/// <summary>
	/// World units the sub-option menu moves per frame while sliding.
	/// </summary>
	public float rollVelocity = 5.0f;
	/// <summary>
	/// Slide counter: each ShowSubOptions or HideSubOptions run takes the next value, and a running
	/// slide stops once the counter moves past its own value.
	/// </summary>
	private int menuMove;
	private int bgIndex;
	/// <summary>
	/// Sub-option button count per [step, option], rows for steps 0 to 8 and columns for options 0
	/// to 4. The same number is the ButtonID of the remove button that SetRender treats as "clear
	/// the slot".
	/// </summary>
	private int[,] subOptionsNumber;
	/// <summary>
	/// Paint mask fed to material 4 as _MaskZone; black is unpainted.
	/// </summary>
	private Texture2D burnedZone;
	/// <summary>
	/// Set by a colour pick, cleared by ShowSubOptions; step-2 makeup painting in Update needs it.
	/// </summary>
	private bool ReadyToPaint;
	/// <summary>
	/// Enabled by ActivatePaintMode and cleared by ShowSubOptions; mask painting and erasing in
	/// step 0 need it.
	/// </summary>
	private bool maskPainter;
	/// <summary>
	/// True from a touch that began on a type-2 button until that touch ends; while set, drags
	/// scroll the menu.
	/// </summary>
	private bool isScrolling;
	private bool isSpeaking;
	/// <summary>
	/// Scroll position in 0..1 that is passed to the tk2d scroll area.
	/// </summary>
	private float actualScrollArea;
	private Color actualMakeUpColor = Color.white;
	public Background[] backgrounds;
	/// <summary>
	/// Currently shown renderer for each slot ID; null means that slot shows nothing.
	/// </summary>
	public Renderer[] lastRender;
	public Renderer cucumberRender;
	/// <summary>
	/// Null until GetParfum runs, and Puff uses it in every step other than 0.
	/// </summary>
	private ParticleSystem actualParfum;
	/// <summary>
	/// Mouse position from the previous frame, so mouse makeup painting happens only while the
	/// pointer moves, as TouchPhase.Moved does.
	/// </summary>
	private Vector3 previousMousePos;
	private Vector3 lastPos;
	/// <summary>
	/// Start positions of the first five main buttons; StepChanges places buttons at these plus a
	/// per-step offset.
	/// </summary>
	private Vector3[] originalPos;
	private ContinuousMusic bgm;
	public Diffusion diffusion;
	public MicHandle mic;
	public ShareAndSave share;

	tk2dUIScrollableArea scroll;
	tk2dCamera camera2D;

    void Start ()
	{
		// Found once; StepChanges later toggles its enableMic flag.
		bgm = FindObjectOfType (typeof(ContinuousMusic)) as ContinuousMusic;
		ApplyBackgrounds (0);


		anim.CrossFade ("Hello");
		// The int overload of Random.Range excludes the upper bound, so this picks clip 1 or 2.
		GetComponent<AudioSource> ().PlayOneShot (animSounds [UnityEngine.Random.Range (1, 3)], 1);
		// Waiting one frame less than the clip length starts the cross-fade to idle just before
		// Hello ends.
		StartCoroutine (ReturnIdle (anim ["Hello"].length - Time.deltaTime));
		// Sets this GameObject as diffusion's event receiver; OnCompleted and OnCancelled below
		// re-show the screenshot-hidden objects.
		diffusion.eventReceiver = this.gameObject;

		share = GetComponent<ShareAndSave> ();
		// ScreenshotSaved runs each time the static ScreenshotManager event fires.
		ScreenshotManager.ScreenshotFinishedSaving += (ScreenshotSaved);

		scroll = FindObjectOfType (typeof(tk2dUIScrollableArea)) as tk2dUIScrollableArea;
		camera2D = FindObjectOfType (typeof(tk2dCamera)) as tk2dCamera;

		// Fixed at five, matching the five main buttons the later loops index.
		originalPos = new Vector3[5];

		for (int i = 0; i < originalPos.Length; i++) {
			originalPos [i] = mainOptions [i].transform.position;
		}

		// FindGameObjectsWithTag returns only active objects, so this must run while the pickles
		// are still active.
		pickles = GameObject.FindGameObjectsWithTag ("Pickle");
		lastPickles = pickles;
		// Uncompressed and without mipmaps; SetPixel only changes the CPU copy, so Apply uploads
		// the black fill before the shader uses it.
		burnedZone = new Texture2D (512, 512, TextureFormat.ARGB32, false);

		for (int i = 0; i < burnedZone.height; i++) {
			for (int j = 0; j < burnedZone.width; j++) {
				burnedZone.SetPixel (i, j, Color.black);
			}
		}

		burnedZone.Apply ();

		// Renderer.materials returns this renderer's own material instances, so changes here do
		// not touch shared materials.
		character.materials [4].SetTexture ("_MaskZone", burnedZone);

		// Example: row 3, column 4 is 8, so option 4 of step 3 shows eight sub-option buttons; a 0
		// means ShowSubOptions opens nothing for that option.
		subOptionsNumber = new int[,] {
			{ 0, 4, 5, 0, 0 },
			{ 12, 6, 3, 12, 0 },
			{ 11, 11, 5, 5, 0 },
			{ 3, 5, 10, 1,8 },
			{ 5, 0, 0, 0, 0 },
			{ 11, 0, 0, 0, 0 },
			{ 7, 12, 12, 0, 0 },
			{ 0, 0, 0, 0, 0 },
			{ 6, 0, 0, 0, 0 }
		};

		// Lays out the buttons for the stepNumber set in the Inspector.
		StepChanges ();
    }

    /// <summary>
    /// Every pending call cross-fades to "Idle Long" when its delay runs out, whatever animation is
    /// playing then.
    /// </summary>
    IEnumerator ReturnIdle(float time)
    {
        yield return new WaitForSeconds(time);
        anim.CrossFade("Idle Long");
    }

	void Update ()
	{
		// In step 9 the talk animation follows the mic: playing starts Talk, idle returns Talk to
		// "Idle Long", and other states leave the animation as it is.
		if (stepNumber == 9) {
			if (mic.state == VoiceStates.playing) {
				anim.CrossFade ("Talk");
			} else if (mic.state == VoiceStates.idle) {
				if (anim.IsPlaying ("Talk")) {
					anim.CrossFade ("Idle Long");
				}
			}
		}

		// From any positive step, Escape walks back one PreviousStep at a time, so each step's
		// StepChanges and ad request run in turn. At step 0 or -1 it removes the PrincessManager
		// object and loads MainMenu.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (stepNumber > 0) {
				while (stepNumber > 0) {
					PreviousStep ();
				}
			} else {
				Destroy (GameObject.Find ("PrincessManager"));
				Application.LoadLevel ("MainMenu");
			}
		}

		// Only the first touch is read; without touches the mouse branch below handles input.
		if (Input.touches.Length > 0) {
			if ((Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Stationary) && isScrolling) {
				// A drag scrolls by its pixel delta times the frame time, then clamps to 0..1. For
				// example, a 10-pixel drag to the right in a 0.016 s frame lowers the value by
				// 0.16.
				actualScrollArea -= Input.touches [0].deltaPosition.x * Time.deltaTime;
				if (actualScrollArea > 1.0f) {
					actualScrollArea = 1.0f;
				} else if (actualScrollArea < 0.0f) {
					actualScrollArea = 0.0f;
				}
				scroll.SetScrollPercentWithoutEvent (actualScrollArea);
			} else if (Input.touches [0].phase == TouchPhase.Began && !isScrolling) {
				RaycastHit hit;
				if(Physics.Raycast (camera2D.GetComponent<Camera> ().ScreenPointToRay (Input.touches [0].position), out hit)){
					if(hit.collider.GetComponent<GUIButtons>() && hit.collider.GetComponent<GUIButtons>().GetButtonType() == 2){
						isScrolling = true;	
					}
				}
			} else if (Input.touches [0].phase == TouchPhase.Ended && isScrolling) {
				isScrolling = false;
			} else if (Input.touches [0].phase == TouchPhase.Moved || Input.touches [0].phase == TouchPhase.Began || Input.touches [0].phase == TouchPhase.Stationary) {
				RaycastHit hit;
				if(Physics.Raycast (camera2D.GetComponent<Camera> ().ScreenPointToRay (Input.touches [0].position), out hit)){
					if(hit.collider.GetComponent<GUIButtons>() && hit.collider.GetComponent<GUIButtons>().GetButtonType() == 3){
						hit.collider.GetComponent<GUIButtons>().MaintainClick();
					}
				}
			}

			switch (stepNumber) {
			case 0:
				switch (optionNumber) {
				case -1:
					
					break;
					
				case 0:
					if (Input.touches [0].phase == TouchPhase.Began || Input.touches [0].phase == TouchPhase.Stationary || Input.touches [0].phase == TouchPhase.Moved) {
						// Step 0, option 0: touching a pickle deactivates it through
						// QuitGrainsMode.
						QuitGrainsMode (Camera.main.ScreenPointToRay (Input.touches [0].position));
					}
					break;
					
				case 1:
					
					break;
					
				case 2:
					// Adds the brush into the mask while touching, but only after
					// ActivatePaintMode has set maskPainter.
					if (maskPainter) {
						if (Input.touches [0].phase != TouchPhase.Ended) {
							UpdateBurnedZone (Camera.main.ScreenPointToRay (Input.touches [0].position), brush, false);
						}
					}
					break;
					
				case 3:
					if (maskPainter) {
						// Erases with the remove stamp and keeps the shower sound playing while
						// touching; on release or without paint mode, it moves the shower particle
						// to the origin and stops the sound.
						if (Input.touches [0].phase != TouchPhase.Ended) {
							UpdateBurnedZone (Camera.main.ScreenPointToRay (Input.touches [0].position), remove, true);
							if(!showerParticle.GetComponent<AudioSource>().isPlaying){
								showerParticle.GetComponent<AudioSource>().Play();
							}
						} else {
							showerParticle.transform.position = Vector3.zero;
                            if (showerParticle.GetComponent<AudioSource>().isPlaying)
                            {
                                showerParticle.GetComponent<AudioSource>().Stop();
                            }

                        }
					} else {
						showerParticle.transform.position = Vector3.zero;
                        if (showerParticle.GetComponent<AudioSource>().isPlaying)
                        {
                            showerParticle.GetComponent<AudioSource>().Stop();
                        }
                    }
					break;

				case 4:
					// The puff particle follows the finger over the face and parks at the origin
					// on release.
					if (Input.touches [0].phase != TouchPhase.Ended) {
							Puff (Camera.main.ScreenPointToRay (Input.touches [0].position));
					} else {
						puffParticle.transform.position = Vector3.zero;
					}
					break;
				}
				break;
				
			case 2:
				switch (optionNumber) {
				case 0:
					// Each moving frame, Lerp with Time.deltaTime moves the colour a small share
					// toward the picked one. For example, at 0.02 s a red channel of 1 heading for
					// 0 becomes 0.98. Lifting the finger may trigger a reaction.
					if (ReadyToPaint) {
						if (Input.touches [0].phase == TouchPhase.Moved) {
							character.materials [5].color = Color.Lerp (character.materials [5].color, actualMakeUpColor, Time.deltaTime);
							anim.CrossFade ("Color Lips");
						} else if (Input.touches [0].phase == TouchPhase.Ended) {
							CharacterReactions (0);
						}
					}
					break;
					
				case 1:
					if (ReadyToPaint) {
						if (Input.touches [0].phase == TouchPhase.Moved) {
							character.materials [4].SetColor ("_MakeupColor_2", Color.Lerp (character.materials [4].GetColor ("_MakeupColor_2"), actualMakeUpColor, Time.deltaTime));
							anim.CrossFade ("Color Eyeshadow");
						} else if (Input.touches [0].phase == TouchPhase.Ended) {
							// Random.Range(3, 24) yields 3 to 23, the Cool and Say reactions.
							CharacterReactions (UnityEngine.Random.Range (3, 24));
						}
					}
					break;
					
				case 2:
					if (ReadyToPaint) {
						if (Input.touches [0].phase == TouchPhase.Moved) {
							character.materials [4].SetColor ("_MakeupColor_3", Color.Lerp (character.materials [4].GetColor ("_MakeupColor_3"), actualMakeUpColor, Time.deltaTime));
						} else if (Input.touches [0].phase == TouchPhase.Ended) {
							CharacterReactions (UnityEngine.Random.Range (3, 24));
						}
					}
					break;
					
				case 3:
					if (ReadyToPaint) {
						if (Input.touches [0].phase == TouchPhase.Moved) {
							character.materials [4].SetColor ("_MakeupColor_1", Color.Lerp (character.materials [4].GetColor ("_MakeupColor_1"), actualMakeUpColor, Time.deltaTime));
						} else if (Input.touches [0].phase == TouchPhase.Ended) {
							CharacterReactions (UnityEngine.Random.Range (3, 24));
						}
					}
					break;
				}
				break;
				
			case 4:
				switch (optionNumber) {
				case 0:
					// In step 4 each new touch sprays the chosen perfume once at the hit point.
					if (Input.touches [0].phase == TouchPhase.Began) {
							Puff (Camera.main.ScreenPointToRay (Input.touches [0].position));
					}
					break;
				}
				break;
			}
		} else {
			// Mouse input mirrors the touch handling: a held button stands for Began, Moved or
			// Stationary, and release for Ended.
			RaycastHit hit;
			if(Physics.Raycast (camera2D.GetComponent<Camera> ().ScreenPointToRay (Input.mousePosition), out hit)){
			if(Input.GetMouseButton(0)){
					if(hit.collider.GetComponent<GUIButtons>() && hit.collider.GetComponent<GUIButtons>().GetButtonType() == 3){
						hit.collider.GetComponent<GUIButtons>().MaintainClick();
					}
				}
			}
			switch (stepNumber) {
			case 0:
				switch (optionNumber) {
				case -1:
					
					break;
					
				case 0:
					if (Input.GetMouseButton (0)) {
						QuitGrainsMode (Camera.main.ScreenPointToRay (Input.mousePosition));
					}
					break;
					
				case 1:
					
					break;
					
				case 2:
					if (maskPainter) {
						if (Input.GetMouseButton (0)) {
							UpdateBurnedZone (Camera.main.ScreenPointToRay (Input.mousePosition), brush, false);
						}
					}
					break;
					
				case 3:
					if (maskPainter) {
						if (Input.GetMouseButton (0)) {
							UpdateBurnedZone (Camera.main.ScreenPointToRay (Input.mousePosition), remove, true);
							if(!showerParticle.GetComponent<AudioSource>().isPlaying){
								showerParticle.GetComponent<AudioSource>().Play();
							}
							} else {
								showerParticle.transform.position = Vector3.zero;
                            if (showerParticle.GetComponent<AudioSource>().isPlaying)
                            {
                                showerParticle.GetComponent<AudioSource>().Stop();
                            }
                        }
						} else {
						showerParticle.transform.position = Vector3.zero;
                        if (showerParticle.GetComponent<AudioSource>().isPlaying)
                        {
                            showerParticle.GetComponent<AudioSource>().Stop();
                        }
                    }
					break;

				case 4:
					if (Input.GetMouseButton (0)) {
							Puff (Camera.main.ScreenPointToRay (Input.mousePosition));
						}else{
							puffParticle.transform.position = Vector3.zero;
						}
					break;
				}
				break;
				
			case 2:
				switch (optionNumber) {
				case 0:
					if (ReadyToPaint) {
						// Paints only when the pointer moved since the last frame and the button
						// is held, as TouchPhase.Moved does.
						if (Input.mousePosition != previousMousePos && Input.GetMouseButton (0)) {
							character.materials [5].color = Color.Lerp (character.materials [5].color, actualMakeUpColor, Time.deltaTime);
							anim.CrossFade ("Color Lips");
						} else if (Input.GetMouseButtonUp (0)) {
							CharacterReactions (0);
						}
					}
					break;
					
				case 1:
					if (ReadyToPaint) {
						if (Input.mousePosition != previousMousePos && Input.GetMouseButton (0)) {
							character.materials [4].SetColor ("_MakeupColor_2", Color.Lerp (character.materials [4].GetColor ("_MakeupColor_2"), actualMakeUpColor, Time.deltaTime));
							anim.CrossFade ("Color Eyeshadow");
						} else if (Input.GetMouseButtonUp (0)) {
							CharacterReactions (UnityEngine.Random.Range (3, 24));
						}
					}
					break;
					
				case 2:
					if (ReadyToPaint) {
						if (Input.mousePosition != previousMousePos && Input.GetMouseButton (0)) {
							character.materials [4].SetColor ("_MakeupColor_3", Color.Lerp (character.materials [4].GetColor ("_MakeupColor_3"), actualMakeUpColor, Time.deltaTime));
						} else if (Input.GetMouseButtonUp (0)) {
							CharacterReactions (UnityEngine.Random.Range (3, 24));
						}
					}
					break;
					
				case 3:
					if (ReadyToPaint) {
						if (Input.mousePosition != previousMousePos && Input.GetMouseButton (0)) {
							character.materials [4].SetColor ("_MakeupColor_1", Color.Lerp (character.materials [4].GetColor ("_MakeupColor_1"), actualMakeUpColor, Time.deltaTime));
						} else if (Input.GetMouseButtonUp (0)) {
							CharacterReactions (UnityEngine.Random.Range (3, 24));
						}
					}
					break;
				}
				break;
				
			case 4:
				switch (optionNumber) {
				case 0:
					// Sprays only on the frame the button goes down; on every other frame the puff
					// particle returns to the origin.
					if (Input.GetMouseButtonDown (0)) {
							Puff (Camera.main.ScreenPointToRay (Input.mousePosition));
						}else{
							puffParticle.transform.position = Vector3.zero;
						}
					break;
				}
				break;
			}
			
			// Saved at the end of the frame for the next frame's movement check.
			previousMousePos = Input.mousePosition;
		}
	}

	public void CharacterReactions (int reaction)
	{
		// A reaction from 0 to 23 plays only when reactchance is 0 to 4 (5 chances in 24) and no
		// reaction is speaking; 24 and 25 play every time, even while speaking.
		int reactchance = UnityEngine.Random.Range (0, 24);
		string clipName = string.Empty;

		if (!isSpeaking && reactchance < 5 && reaction < 24) {
			// Mapping: 0 plays Kiss, 2 to 6 play Cool and 7 to 23 play Say; each plays the
			// animSounds clip with the same index.
			switch (reaction) {
			case 0:
				anim.CrossFade ("Kiss", 0.3f);
				clipName = "Kiss";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 2:
				anim.CrossFade ("Cool", 0.3f);
				clipName = "Cool";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 3:
				anim.CrossFade ("Cool", 0.3f);
				clipName = "Cool";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 4:
				anim.CrossFade ("Cool", 0.3f);
				clipName = "Cool";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 5:
				anim.CrossFade ("Cool", 0.3f);
				clipName = "Cool";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 6:
				anim.CrossFade ("Cool", 0.3f);
				clipName = "Cool";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 7:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 8:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 9:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 10:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 11:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 12:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 13:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 14:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 15:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 16:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 17:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 18:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 19:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 20:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 21:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 22:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 23:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			case 24:
				anim.CrossFade ("Say", 0.3f);
				clipName = "Say";
				GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
				break;
			}

			// isSpeaking blocks random reactions until SpeakDelay clears it after the clip length,
			// and ReturnIdle goes back to idle at the same time.
			isSpeaking = true;
			StartCoroutine ("SpeakDelay", anim[clipName].length);
			StartCoroutine (ReturnIdle (anim [clipName].length));
		} else if (reaction == 24) {
			anim.CrossFade ("Say", 0.3f);
			clipName = "Say";
			GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
			isSpeaking = true;
			StartCoroutine ("SpeakDelay", anim [clipName].length);
			StartCoroutine (ReturnIdle (anim [clipName].length));
		} else if (reaction == 25) {
			anim.CrossFade ("Kiss", 0.3f);
			clipName = "Kiss";
			GetComponent<AudioSource> ().PlayOneShot (animSounds [reaction], 1);
			isSpeaking = true;
			StartCoroutine ("SpeakDelay", anim [clipName].length);
			StartCoroutine (ReturnIdle (anim [clipName].length));
		}
	}

	public void Blow(){
		// Stopping before Play makes each call restart the bubble burst even if one is still
		// running.
		if(!bubbleStuff.activeInHierarchy){
			bubbleStuff.SetActive(true);
		}
		CharacterReactions (25);
		if (bubbleParticle.isPlaying) {
			bubbleParticle.Stop ();
		}
		bubbleParticle.Play ();
	}

	/// <summary>
	/// Ad callback; whatever the play status, it lays out the current step.
	/// </summary>
	public void QualatraVideoAdFinished(bool videoPlayStatus){
		StepChanges();
	}

	IEnumerator SpeakDelay (float speakTime)
	{
		yield return new WaitForSeconds (speakTime);
		isSpeaking = false;
		// The mic is enabled again after speaking only if the scene is still on step 9.
		if (stepNumber == 9) {
			mic.enabled = true;
		}
		yield break;
	}

	void ScreenshotSaved(string param)
	{
		// Shows the objects again and starts the photo notice.
		foreach(GameObject obj in screenshotDissapearObjects){
			obj.SetActive(true);
		}
		
		StartCoroutine(ShowPhotoAdvice());
		
	}
	
	IEnumerator ShowPhotoAdvice()
	{
		// Waits 0.5 s, shows the notice, holds it 1 s, then lowers sprite and text alpha by the
		// frame time until the sprite's alpha reaches 0, about one second from 1.
		yield return new WaitForSeconds(0.5f);
		photoImage.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		while(photoImage.GetComponent<tk2dSprite>().color.a > 0){
			photoImage.transform.GetChild(0).GetComponent<tk2dTextMesh>().color = new Color(1.0f,1.0f,1.0f,photoImage.transform.GetChild(0).GetComponent<tk2dTextMesh>().color.a - Time.deltaTime);
			photoImage.GetComponent<tk2dSprite>().color = new Color(1.0f,1.0f,1.0f,photoImage.GetComponent<tk2dSprite>().color.a - Time.deltaTime);
			yield return null;
		}
		// Hides the notice and restores full opacity so the next call starts visible.
		photoImage.SetActive(false);
		photoImage.transform.GetChild(0).GetComponent<tk2dTextMesh>().color = Color.white;
		photoImage.GetComponent<tk2dSprite>().color = Color.white;
		yield break;
	}
	
	void OnCompleted( DiffusionPlatform platform ){
		foreach(GameObject obj in screenshotDissapearObjects){
			obj.SetActive(true);
		}
	}
	
	void OnCancelled(){
		foreach(GameObject obj in screenshotDissapearObjects){
			obj.SetActive(true);
		}
	}

	void ReplaceShader (bool isMaskShader)
	{
		// Shader level above 20 selects the high shader set, otherwise the Low set.
		if (SystemInfo.graphicsShaderLevel > 20) {
			if (isMaskShader) {
				character.materials [4].shader = maskShader;
			} else {
				// The current metallic and roughness are read before the swap and written after
				// it, so they carry over to the makeup shader.
				float metalic = character.materials [4].GetFloat ("_Metallic");
				float roughness = character.materials [4].GetFloat ("_Roughness");
				character.materials [4].shader = makeUpShader;
				character.materials [4].SetTexture ("_MakeUpMask", mask);
				character.materials [4].SetTexture ("_FaceMap", actualFace);
				character.materials [4].SetFloat ("_Metallic", metalic);
				character.materials [4].SetFloat ("_Roughness", roughness);
				// The three makeup colours start at white on the high shader and at black on the
				// low one.
				character.materials [4].SetColor ("_MakeupColor_1", Color.white);
				character.materials [4].SetColor ("_MakeupColor_2", Color.white);
				character.materials [4].SetColor ("_MakeupColor_3", Color.white);
			}
		} else {
			if (isMaskShader) {
				character.materials [4].shader = maskShaderLow;
				// In step -1 the low path also gives skin material 3 the low skin shader with
				// shininess 0.01.
				if (stepNumber == -1) {
					character.materials [3].shader = skinShaderLow;
					character.materials [3].SetFloat ("_Shininess", 0.01f);
				}
			} else {
				float spec = character.materials [4].GetFloat ("_Specular");
				float gloss = character.materials [4].GetFloat ("_Gloss");
				character.materials [4].shader = makeUpShaderLow;
				character.materials [4].SetTexture ("_MakeUpMask", mask);
				character.materials [4].SetTexture ("_FaceMap", actualFace);
				character.materials [4].SetFloat ("_Specular", spec);
				character.materials [4].SetFloat ("_Gloss", gloss);
				character.materials [4].SetColor ("_MakeupColor_1", Color.black);
				character.materials [4].SetColor ("_MakeupColor_2", Color.black);
				character.materials [4].SetColor ("_MakeupColor_3", Color.black);
			}
		}
	}



	public void NextStep ()
	{
		// Leaving step 0 hides the cucumber and its child, hides the pickles, clears the mask
		// texture and blacks out burnedZone.
		if (stepNumber == 0) {
			cucumberRender.GetComponent<Renderer>().enabled = false;
			cucumberRender.transform.GetChild(0).GetComponent<Renderer>().enabled = false;
			foreach(GameObject obj in pickles){
				obj.SetActive(false);
			}

            character.materials [4].SetTexture ("_MaskTexture", null);
			for (int i = 0; i < burnedZone.height; i++) {
				for (int j = 0; j < burnedZone.width; j++) {
					burnedZone.SetPixel (i, j, Color.black);
				}
			}
		}

		// Apply runs on every call; only leaving step 0 changed pixels, so other calls upload the
		// unchanged mask.
		burnedZone.Apply ();
		optionNumber = -1;
		stepNumber++;
		// The menu slides up while the next step is laid out.
		StartCoroutine (HideSubOptions ());
		
		// If an ad object exists, StepChanges is deferred until it calls back
		// QualatraVideoAdFinished; otherwise it runs at once. stepNumber and optionNumber are
		// already updated, so the callback sees the new step.
		if(GameObject.Find("QualatraVideoAds")){
			GameObject.Find("QualatraVideoAds").SendMessage("QualatraShowVideoAd", gameObject);
		}else{
			QualatraVideoAdFinished(true);
		}

		// After the increment the step is 0 only when coming from -1; pickles are shown and
		// clickable in step 0 and hidden in every other step.
		if (stepNumber == 0) {
			foreach (GameObject obj in pickles) {
				obj.SetActive (true);
				obj.GetComponent<Collider> ().enabled = true;
			}
			lastPickles = pickles;
		} else {
			foreach (GameObject obj in pickles) {
				obj.SetActive (false);
				obj.GetComponent<Collider> ().enabled = false;
			}
			lastPickles = pickles;
		}

	}

	public void PreviousStep ()
	{
		optionNumber = -1;
		stepNumber--;
		StartCoroutine (HideSubOptions ());
		// StepChanges runs here and again when the ad callback arrives, or at once through the
		// callback when there is no ad object.
		StepChanges ();

		if (stepNumber == 0) {
			foreach (GameObject obj in pickles) {
				obj.SetActive (true);
				obj.GetComponent<Collider> ().enabled = true;
			}
			lastPickles = pickles;
		} else {
			foreach (GameObject obj in pickles) {
				obj.SetActive (false);
				obj.GetComponent<Collider> ().enabled = false;
			}
			lastPickles = pickles;
		}

		if(GameObject.Find("QualatraVideoAds")){
			GameObject.Find("QualatraVideoAds").SendMessage("QualatraShowVideoAd", gameObject);
		}else{
			QualatraVideoAdFinished(true);
		}
	}

	public void StepChanges ()
	{
		// Bubbles show only after Blow, so every layout hides them first.
		bubbleStuff.SetActive (false);

		switch (stepNumber) {
        case -1:
                // Each case picks the shader, shows or hides back and next, and places the main
                // buttons. Buttons move right 44 units per hidden button, e.g. 176 = 4 × 44 when
                // only one button shows. Sprites are named "step_<step>_option_<ButtonID>", e.g.
                // "step_2_option_1".
                ReplaceShader(true);
                backOption.SetActive(false);
                nextOption.SetActive(true);
                mic.enabled = false;
                for (int i = 0; i < mainOptions.Length; i++)
                {
                    mainOptions[i].transform.position = originalPos[i];
                    mainOptions[i].SetActive(true);
                    mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
                }
				break;
			case 0:
				ReplaceShader (true);
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
				for(int i = 0; i < mainOptions.Length; i++){
					mainOptions[i].transform.position = originalPos[i];
					mainOptions[i].SetActive(true);
					mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
				}
				break;

			case 1:
				// Step 1 installs the makeup shader; step 2 leaves it in place.
				ReplaceShader (false);
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 44;
						if(i == 4){
							mainOptions[i].SetActive(false);
						}else{
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}
					}


				break;
			case 2:
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 44;
						if(i == 4){
							mainOptions[i].SetActive(false);
						}else{
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}
					}


				break;

			case 3:
				// Step 3 restores background 0 and leaves the mic state unchanged.
				ApplyBackgrounds (0);
				backOption.SetActive (true);
				nextOption.SetActive (true);
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i];
						mainOptions[i].SetActive(true);
						mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
					}


				break;
			case 4:
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 176;
						if(i == 0){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}else{
							mainOptions[i].SetActive(false);
						}
					}

				break;
			case 5:
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 176;
						if(i == 0){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}else{
							mainOptions[i].SetActive(false);
						}
					}


				break;
			case 6:
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 88;
						if(i < 3){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}else{
							mainOptions[i].SetActive(false);
						}
					}


				break;
			case 7:
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 176;
						if(i == 0){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}else{
							mainOptions[i].SetActive(false);
						}
					}


				break;
			case 8:
				backOption.SetActive (true);
				nextOption.SetActive (true);
				mic.enabled = false;
					for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 44;
						if(i < 4){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_" + stepNumber + "_option_" + mainOptions[i].GetComponent<GUIButtons>().ButtonID);
						}else{
							mainOptions[i].SetActive(false);
						}
					}


				break;
			case 9:
				// Step 9 greets with reaction 24 and shows only the record button and a reused
				// step-8 sprite.
				CharacterReactions (24);
				backOption.SetActive (true);
				nextOption.SetActive (true);
				for(int i = 0; i < mainOptions.Length; i++){
						mainOptions[i].transform.position = originalPos[i] + Vector3.right * 44;
						if(i == 1){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("button_record_gruen");
						}else if (i == 2){
							mainOptions[i].SetActive(true);
							mainOptions[i].GetComponentInChildren<tk2dSprite>().spriteId = mainOptions[i].GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("step_8_option_3");
						}else{
							mainOptions[i].SetActive(false);
						}
					}
				break;
			case 10:
				// Step 10 asks the PrincessManager object to take and save the photo and changes
				// no buttons.
				GameObject.Find("PrincessManager").SendMessage("TakePhotoAndSave");
				break;
		}

		// The record button is drawn larger only in step 9, and bgm has its mic flag on only in
		// that step.
		if (stepNumber == 9) {
			mainOptions [1].GetComponentInChildren<tk2dSprite> ().scale = Vector3.one * 0.6f;
			bgm.enableMic = true;
		} else {
			if(stepNumber == 8){
				if(mainOptions[1].activeInHierarchy){
					mainOptions [1].GetComponentInChildren<tk2dSprite> ().scale = Vector3.one * 0.3f;
				}
			}
			bgm.enableMic = false;
		}



		// Clears every main-button highlight on every step change.
		HighLightOption (-1, true);
	}

	public void ApplyBackgrounds (int bg)
	{
		// Each Background needs at least four models and four materials; model i gets material i.
		for(int i = 0; i < 4; i++){
			backgrounds[bg].models[i].material = backgrounds[bg].materials[i];
		}
	}

	public void ActivateMic(){
		mic.enableRecording = true;
	}

	public void DeactivateMic(){
		mic.enableRecording = false;
	}

	public void GetColor (Color color)
	{
		// Random.Range(3, 11) yields 3 to 10, a Cool or Say reaction.
		CharacterReactions (UnityEngine.Random.Range (3, 11));
		actualMakeUpColor = color;
		// Stores the colour that step-2 painting in Update blends toward and enables that
		// painting. In step 1, option 0 tints material 0 at once and option 3 tints the renderer
		// in slot 1.
		ReadyToPaint = true;
		actualMakeUpColor = color;
		if(stepNumber == 1 && optionNumber == 0){
				character.materials [0].color = color;
		}
		if(stepNumber == 1 && optionNumber == 3){
			lastRender[1].material.color = color;
		}
	}

	public void GetColor (Color color, int colorIndex)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 11));
		// Index 0 sets the main colour and 1 sets _Color2 on slot 1; other indices only trigger
		// the reaction.
		if (colorIndex == 0) {
			lastRender [1].material.color = color;
		} else if (colorIndex == 1) {
			lastRender [1].material.SetColor ("_Color2", color);
		}
	}

	public void SetColor (Color color, int step, int option)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 11));
		actualMakeUpColor = color;
		ReadyToPaint = true;
		
		actualMakeUpColor = color;
		
		// Applies to the given step and option rather than the current ones. In step 2 the colour
		// takes effect at once, with no blending.
		if(step == 1 && option == 0){
				character.materials [0].color = color;
		}else if(step == 1 && option == 3){
			lastRender[1].material.SetColor ("_Color2", color);
		}
		else if (step == 2) {
			switch (option) {
			case 0:
				character.materials [5].color =actualMakeUpColor;
				break;
			case 1:
				// Colour times float scales all four channels, alpha too: (1, 0.5, 0, 1) becomes
				// (0.99, 0.495, 0, 0.99).
				character.materials [4].SetColor ("_MakeupColor_2", actualMakeUpColor * 0.99f);
				break;
			case 2:
				character.materials [4].SetColor ("_MakeupColor_3", actualMakeUpColor * 0.99f);
				break;
			case 3:
				character.materials [4].SetColor ("_MakeupColor_1", actualMakeUpColor * 0.99f);
				break;
			}
		}
	}

	public void SetTexture (Texture2D tex)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 24));
		// Only steps 1, 5 and 6 use a texture; other steps just trigger the reaction.
		switch (stepNumber) {
		case 1:
			character.materials [1].SetTexture ("_MainTex", tex);
			break;
		case 5:
			character.materials [4].SetTexture ("_Tatoo", tex);
			break;
		case 6:
			lastRender[1].material.SetTexture("_MultiColorZone", tex);
			break;
		}

	}

	public void SetTexture (Texture2D tex, int option)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 24));
		// Same targets as the overload above, chosen by the option argument with the same numbers
		// 1, 5 and 6.
		switch (option) {
		case 1:
			character.materials [1].SetTexture ("_MainTex", tex);
			break;
		case 5:
			character.materials [4].SetTexture ("_Tatoo", tex);
			break;
		case 6:
			lastRender[1].material.SetTexture("_MultiColorZone", tex);
			break;
		}
	}

	public void SetTexture (Texture2D[] textures)
	{
		// Needs at least two textures: the first is the face map, kept so ReplaceShader rebinds
		// it, and the second is the skin main texture.
		character.materials [4].SetTexture ("_FaceMap", textures [0]);
		actualFace = textures [0];
		character.materials [3].SetTexture ("_MainTex", textures [1]);
	}

	public void SetRender (Renderer render, int ID, int ButtonID)
	{
		CharacterReactions (UnityEngine.Random.Range (10, 24));
		// A ButtonID equal to the sub-option count is the remove button ShowSubOptions places
		// after the last item. For example, step 3 option 0 has three items, so ButtonID 3 hides
		// and clears the slot. Any other ID hides the slot's previous renderer and shows this one.
		if (ButtonID == subOptionsNumber [stepNumber, optionNumber]) {
			if (lastRender [ID] != null) {
				lastRender [ID].enabled = false;
			}
			lastRender [ID] = null;
		} else {
			if (lastRender [ID] == null) {
				render.enabled = true;
				lastRender [ID] = render;
			} else {
				lastRender [ID].enabled = false;
				render.enabled = true;
				lastRender [ID] = render;
			}
		}
	}




	public void SetRender (Renderer render, int ID, int ButtonID, int step, int option)
	{
		// Same toggle as above, with step and option given as arguments and no reaction.
		if (ButtonID == subOptionsNumber [step, option]) {
			if (lastRender [ID] != null) {
				lastRender [ID].enabled = false;
			}
			lastRender [ID] = null;
		} else {
			if (lastRender [ID] == null) {
				render.enabled = true;
				lastRender [ID] = render;
			} else {
				lastRender [ID].enabled = false;
				render.enabled = true;
				lastRender [ID] = render;
			}
		}
	}

	public void SetRender (Renderer render, int ID, int ButtonID, Color color)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 24));
		if (ButtonID == subOptionsNumber [stepNumber, optionNumber]) {
			if (lastRender [ID] != null) {
				lastRender [ID].enabled = false;
			}

			// The cucumber has a child renderer that is hidden and shown along with it.
			if (lastRender [ID] == cucumberRender) {
				lastRender [ID].transform.GetChild (0).GetComponent<Renderer> ().enabled = false;
			}

			lastRender [ID] = null;
		} else {
			if (lastRender [ID] == null) {
				render.enabled = true;
				if (render == cucumberRender) {
					cucumberRender.transform.GetChild (0).GetComponent<Renderer> ().enabled = true;
				}
				lastRender [ID] = render;
			} else {
				lastRender [ID].enabled = false;
				if (lastRender [ID] == cucumberRender) {
					cucumberRender.transform.GetChild (0).GetComponent<Renderer> ().enabled = false;
				}
				render.enabled = true;
				if (render == cucumberRender) {
					cucumberRender.transform.GetChild (0).GetComponent<Renderer> ().enabled = true;
				}
				lastRender [ID] = render;
			}
		
		
			// The cucumber and one-material renderers get half the colour in every channel, alpha
			// too: (1, 0.6, 0.2, 1) gives (0.5, 0.3, 0.1, 0.5). Multi-material renderers get the
			// full colour on the first material with _Color, else on material 1.
			if (render == cucumberRender) {
				render.material.color = color / 2;
				render.transform.GetChild (0).GetComponent<Renderer> ().material.color = color / 2;
			} else if (render.materials.Length > 1) {
				if (render.materials [0].HasProperty ("_Color")) {
					render.materials[0].SetColor("_Color",color);
				} else {
					render.materials[1].SetColor("_Color",color);
				}
			} else {
				render.material.color = color / 2;
			}
		}
	}

	public void SetRender (Renderer render, int ID, int ButtonID, Color color, int step, int option)
	{
		// Same as the colour overload above, for a given step and option, with no cucumber
		// handling and the colour applied without halving.
		if (ButtonID == subOptionsNumber [step, option]) {
			if (lastRender [ID] != null) {
				lastRender [ID].enabled = false;
			}

			lastRender [ID] = null;
		} else {
			if (lastRender [ID] == null) {
				render.enabled = true;
				lastRender [ID] = render;
			} else {
				lastRender [ID].enabled = false;
				render.enabled = true;
				lastRender [ID] = render;
			}

			if (render.materials.Length > 1) {
				if (render.materials [0].HasProperty ("_Color")) {
					render.materials [0].SetColor ("_Color", color);
				} else {
					render.materials [1].SetColor ("_Color", color);
				}
			} else {
				render.material.color = color;
			}
		}
	}

	public void SetRender (Renderer render, int ID, int ButtonID, Color color, Color color2)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 24));
		// Has no remove check: it always shows this renderer and sets the colours of its first two
		// materials.
		if (lastRender [ID] == null) {
			render.enabled = true;
			lastRender [ID] = render;
		} else {
			lastRender [ID].enabled = false;
			render.enabled = true;
			lastRender [ID] = render;
		}

		render.materials [0].SetColor ("_Color", color);
		render.materials [1].SetColor ("_Color", color2);
	}

	public void SetRender (Renderer render, Texture2D tex, Texture2D norm, int ID, int ButtonID)
	{
		CharacterReactions (UnityEngine.Random.Range (3, 24));
		// In option 4 the remove ID does not clear, so that button shows its renderer like any
		// other.
		if (ButtonID == subOptionsNumber [stepNumber, optionNumber] && optionNumber != 4) {
			if (lastRender [ID] != null) {
				lastRender [ID].enabled = false;
			}
			lastRender [ID] = null;
		} else {
			if (lastRender [ID] == null) {
				render.enabled = true;
				lastRender [ID] = render;
			} else {
				lastRender [ID].enabled = false;
				render.enabled = true;
				lastRender [ID] = render;
			}
			
			render.material.SetTexture ("_MainTex", tex);
			render.material.SetTexture ("_NormalMap", norm);
		}
	}

	public void SetRender (Renderer render, Texture2D tex, Texture2D norm, int ID, int ButtonID, int step, int option)
	{
		// Texture toggle for a given step and option; option 4 again skips the clearing case.
		if (ButtonID == subOptionsNumber [step, option] && option != 4) {
			if (lastRender [ID] != null) {
				lastRender [ID].enabled = false;
			}
			lastRender [ID] = null;
		} else {
			if (lastRender [ID] == null) {
				render.enabled = true;
				lastRender [ID] = render;
			} else {
				lastRender [ID].enabled = false;
				render.enabled = true;
				lastRender [ID] = render;
			}
			
			render.material.SetTexture ("_MainTex", tex);
			render.material.SetTexture ("_NormalMap", norm);
		}
	}

	public void ActivatePaintMode (Texture2D mask)
	{
		// Pickle colliders are switched off so painting raycasts reach the face; the mask is set
		// and burnedZone is blacked out before painting starts.
		EnablePickles (false);
		character.materials [4].SetTexture ("_MaskTexture", mask);
		for (int i = 0; i < burnedZone.height; i++) {
			for (int j = 0; j < burnedZone.width; j++) {
				burnedZone.SetPixel (i, j, Color.black);
			}
		}

		burnedZone.Apply ();
		maskPainter = true;
	}

	public void ActivatePaintMode ()
	{
		EnablePickles (false);
		// Forces option 3, which Update's step-0 handling treats as erasing.
		optionNumber = 3;
		maskPainter = true;
	}

	public void Share ()
	{
		share.ShareImage ();
	}

	public void TakePhoto ()
	{
		// Saves the image, then runs ScreenshotSaved directly to re-show objects and start the
		// photo notice.
		share.SaveImage();
        ScreenshotSaved("Jorl");
	}

	public void EnablePickles (bool enable)
	{
		// Enabling turns colliders back on only for pickles still active, so pickles removed in
		// QuitGrainsMode stay out of reach. Disabling turns off every collider.
		if (enable) {
				for(int i = 0; i < pickles.Length; i++){
					if(lastPickles[i].activeInHierarchy){
						pickles [i].GetComponent<Collider> ().enabled = true;
					}
				}	
		} else {
				for (int i = 0; i < pickles.Length; i++) {
					lastPickles[i] = pickles [i];
				}

				for(int i = 0; i < pickles.Length; i++){
					pickles [i].GetComponent<Collider> ().enabled = false;
				}

		}
	}

	public void QuitGrainsMode (Ray ray)
	{
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			// Only tagged pickles react; a hit pickle is deactivated and no longer hit.
			if (hit.collider.tag == "Pickle") {
				hit.transform.gameObject.SetActive (false);
			}
		}
	}

	public void UpdateBurnedZone (Ray ray, Texture2D burnSplat, bool black)
	{
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			if (hit.collider.tag == "Face") {
				// UV times texture size gives the pixel, e.g. (0.5, 0.25) on 512x512 is (256,
				// 128). A 32x32 stamp is centred there and starts at (240, 112).
				Vector2 gotPos = hit.textureCoord;
				gotPos.x *= burnedZone.width;
				gotPos.y *= burnedZone.height;
				for (int i = 0; i < burnSplat.height; i++) {
					for (int j = 0; j < burnSplat.width; j++) {
				
						// In paint mode, stamp pixels are added to the mask wherever the two
						// differ, and the ARGB32 storage caps each channel at 1. In erase mode the
						// first test is false, so every pixel with non-zero stamp alpha becomes
						// black.
						if (burnedZone.GetPixel ((int)gotPos.x - burnSplat.width / 2 + i, (int)gotPos.y - burnSplat.height / 2 + j) != burnSplat.GetPixel (i, j) && !black) {
							burnedZone.SetPixel ((int)gotPos.x - burnSplat.width / 2 + i, (int)gotPos.y - burnSplat.height / 2 + j, burnSplat.GetPixel (i, j) + burnedZone.GetPixel ((int)gotPos.x - burnSplat.width / 2 + i, (int)gotPos.y - burnSplat.height / 2 + j));
						} else {	
							if(burnSplat.GetPixel (i, j).a != 0 && black){
								burnedZone.SetPixel ((int)gotPos.x - burnSplat.width / 2 + i, (int)gotPos.y - burnSplat.height / 2 + j, Color.black);
							}
						}
					}
				}

				// Uploads the whole mask after every stamp so the shader sees the change.
				burnedZone.Apply ();

				// When erasing, the shower particle sits at the hit point facing like the camera.
				if (black) {
					showerParticle.transform.rotation = Camera.main.transform.rotation;
					showerParticle.transform.position = hit.point;
				}
			}
		}
	}

	public void Puff (Ray ray)
	{
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			// Step 0 only moves the puff particle onto the face. Other steps play sound 26 and
			// restart the chosen perfume at any hit, which requires GetParfum first.
			if (stepNumber == 0) {
				if (hit.collider.tag == "Face") {
						puffParticle.transform.position = hit.point;
						
				}
			} else {
				
				GetComponent<AudioSource>().PlayOneShot(animSounds[26], 1);
				
				actualParfum.transform.position = hit.point;
				if (actualParfum.isPlaying) {
					actualParfum.Stop ();
				}

				actualParfum.Play ();
			}
		}
	}

	public void GetParfum (int id)
	{
		actualParfum = perfumeParticles [id];
	}

	public IEnumerator ShowSubOptions (int optionClicked)
	{
		// Opening a menu resets painting: the stored colour returns to white and painting waits
		// for a new pick.
		anim.CrossFade ("Idle Long");
		HighlightSubOption (-1);
		maskPainter = false;
		ReadyToPaint = false;
		actualMakeUpColor = Color.white;

		optionNumber = optionClicked;





		if (subOptionsNumber [stepNumber, optionClicked] > 0) {
			// Content length is the count times 88 plus 276, e.g. 5 items give 716.
			SubOptionsMenu.GetComponent<tk2dUIScrollableArea> ().ContentLength = subOptionsNumber [stepNumber, optionClicked] * 88.0f + 176.0f + 100.0f;
			

			for (int i = 0; i < 12; i++) {
				// The first count slots show sprites
				// "step_<step>_option_<ButtonID>_subOption_<i>". For step 3 options 0-3, step 0
				// option 1, step 5 and step 6 option 0, the next slot becomes the remove button.
				// For example, step 6 option 0 has seven items plus remove in slot 7.
				if (i < subOptionsNumber [stepNumber, optionClicked]) {
					subOptions [i].SetActive (true);
					subOptions [i].GetComponentInChildren<tk2dSprite> ().spriteId = subOptions [i].GetComponentInChildren<tk2dSprite> ().GetSpriteIdByName ("step_" + stepNumber + "_option_" + mainOptions[optionClicked].GetComponent<GUIButtons>().ButtonID + "_subOption_" + i);
				} else if (i == subOptionsNumber [stepNumber, optionClicked] && ((stepNumber == 3 && optionClicked < 4) || (stepNumber == 0 && optionClicked == 1) || (stepNumber == 5 || (stepNumber == 6 && optionNumber == 0)))) {
					subOptions [i].SetActive (true);
					subOptions [i].GetComponentInChildren<tk2dSprite> ().spriteId = subOptions [i].GetComponentInChildren<tk2dSprite> ().GetSpriteIdByName ("button_remove");
				} else {
					subOptions [i].SetActive (false);
				}
			}

			// Each opened menu starts scrolled to the beginning.
			actualScrollArea = 0.0f;
			scroll.SetScrollPercentWithoutEvent(actualScrollArea);
			
			// The menu slides down by rollVelocity each frame until it reaches y 0, then snaps
			// exactly there. For example, from 125 at 5 per frame it takes 25 frames. A later slide
			// of the menu (a Show or a Hide) takes over and ends this one.
			int move = ++menuMove;
			while (SubOptionsMenu.localPosition.y > 0) {
				if (move != menuMove) {
					yield break;
				}
				SubOptionsMenu.localPosition -= Vector3.up * rollVelocity;
				yield return null;
			}
			
			SubOptionsMenu.localPosition = Vector3.zero;
		} else {
			// With no sub-options the menu stays where it is, but optionNumber still names the
			// clicked option.
			yield return null; 
		}
	}

	public void HighLightOption (int optionClicked, bool nextStep)
	{
		// Colours the clicked main button green and the rest white; a negative index makes all
		// five white.
		if (optionClicked >= 0) {
			for (int i = 0; i < 5; i++) {
				if (i != optionClicked) {
					mainOptions [i].transform.GetChild (0).GetComponent<tk2dSprite> ().color = new Color (1, 1, 1);
				}else{
					mainOptions [i].transform.GetChild (0).GetComponent<tk2dSprite> ().color = Color.green;
				}
			}
		} else {
				for(int i = 0; i < 5; i++){
					mainOptions[i].transform.GetChild(0).GetComponent<tk2dSprite>().color = new Color (1, 1, 1);
				}
		}
	}

	public void HighlightSubOption (int optionClicked)
	{
		// From step 9 on, sub-option highlights are left untouched.
		if (stepNumber < 9) {
			if (optionClicked >= 0) {
				for (int i = 0; i < 12; i++) {
					if (i != optionClicked) {
						subOptions [i].transform.GetChild (0).GetComponent<tk2dSprite> ().color = new Color (1, 1, 1);
					} else {
						subOptions [i].transform.GetChild (0).GetComponent<tk2dSprite> ().color = Color.green;
					}
				}
			} else {
				for (int i = 0; i < 12; i++) {
					subOptions [i].transform.GetChild (0).GetComponent<tk2dSprite> ().color = new Color (1, 1, 1);
				}
			}
		}
	}

	public void LoadPrincessStats (int slot)
	{
		// Starting from 0 and calling NextStep lands on step 1 with the step-0 cleanup done.
		stepNumber = 0;
		NextStep ();
		// The "_step_-1" key names the main button to restore; if it is missing,
		// PlayerPrefs.GetInt returns 0 and button 0 gets the message.
		mainOptions[PlayerPrefs.GetInt ("SaveSlot_" + slot + "_step_" + -1)].SendMessage("LoadProperty", new Vector2(-1,0));

		// For steps 0 to 6 and options with sub-options, a saved index sends LoadProperty with
		// (step, option) to that sub-option button.
		for (int i = 0; i < 7; i++) {
			for (int j = 0; j < 5; j++) {
				Vector2 optionStepAndNumber = new Vector2 (i, j);
				if (subOptionsNumber [i, j] > 0) {
					if (PlayerPrefs.HasKey ("SaveSlot_" + slot + "_step_" + i + "_option_" + j)) {
						subOptions [PlayerPrefs.GetInt ("SaveSlot_" + slot + "_step_" + i + "_option_" + j)].SendMessage ("LoadProperty", optionStepAndNumber);
					}
				}else{
					continue;
				}
			}
		}
	}

	public void LoadPrincessStats (int slot, int lastStep)
	{
		// Setting the step one below and calling NextStep lands on lastStep with the usual step
		// change, e.g. 5 goes to 4 and then 5.
		stepNumber = lastStep - 1;
		NextStep ();
		if (lastStep <= 0) {
			// The shader is chosen before the saved values load, so the makeup colour reset in
			// ReplaceShader does not wipe them.
			ReplaceShader (true);
		} else {
			ReplaceShader (false);
		}
		mainOptions[PlayerPrefs.GetInt ("SaveSlot_" + slot + "_step_" + -1)].SendMessage("LoadProperty", new Vector2(-1,0));
		for (int i = 0; i < 7; i++) {
			for (int j = 0; j < 5; j++) {
				Vector2 optionStepAndNumber = new Vector2 (i, j);
				if (subOptionsNumber [i, j] > 0) {
					if (PlayerPrefs.HasKey ("SaveSlot_" + slot + "_step_" + i + "_option_" + j)) {
						subOptions [PlayerPrefs.GetInt ("SaveSlot_" + slot + "_step_" + i + "_option_" + j)].SendMessage ("LoadProperty", optionStepAndNumber);
					}
				}else{
					continue;
				}
			}
		}
	}
		
	public IEnumerator HideSubOptions ()
	{
		// This raises the menu until y reaches 125 and does not snap, so it may overshoot by up to
		// rollVelocity. A later slide of the menu takes over and ends this one.
		int move = ++menuMove;
		while (SubOptionsMenu.localPosition.y < 125f && move == menuMove) {
			SubOptionsMenu.localPosition += Vector3.up * rollVelocity;
			yield return null;
		}
	}

	[System.Serializable]
	public struct Background{
		public Renderer[] models;
		public Material[] materials;
	}
}
