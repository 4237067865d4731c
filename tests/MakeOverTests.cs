using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The princess make-over through the example's MakeOver scene. Screen points: main option i at
	// x = 144 + 88 i plus the step's shift, y = 880; sub-option slot k at x = 88 + 88 k, y = 60;
	// Back (50, 880), Next (590, 880), Share (590, 300), Load (50, 200); the face around (320, 300).
	public class MakeOverTests : PlayerTest
	{
		MenuManager menu;

		public MakeOverTests()
		{
			// The plugin's static event would still hold the scripts of earlier tests.
			typeof(ScreenshotManager).GetField("ScreenshotFinishedSaving", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Start();
		}

		void Start()
		{
			player.Start("MakeOver");
			menu = UnityEngine.Object.FindObjectsOfType<MenuManager>()[0];
		}

		void Next(int steps)
		{
			for (int i = 0; i < steps; i++) Run("tap 590 880", "wait 1");
		}

		static string Option(int i, int shift) { return "tap " + (144 + 88 * i + shift) + " 880"; }

		static string Sub(int k) { return "tap " + (88 + 88 * k) + " 60"; }

		static Renderer Item(string name) { return GameObject.Find(name).GetComponent<Renderer>(); }

		static string Sprite(GameObject button) { return button.GetComponentInChildren<tk2dSprite>().CurrentSpriteName; }

		[Fact]
		public void NextBackAndEscapeMoveThroughTheStepsAndEscapeAtStepZeroLeavesForTheMainMenu()
		{
			Next(2);
			Assert.Equal(2, menu.stepNumber);
			Assert.Equal("step_2_option_3", Sprite(menu.mainOptions[3]));
			Assert.False(menu.mainOptions[4].activeInHierarchy);

			Run("tap 50 880", "wait 1");
			Assert.Equal(1, menu.stepNumber);
			Next(3);
			Run("key Escape");
			Assert.Equal(0, menu.stepNumber);
			Assert.Equal("step_0_option_4", Sprite(menu.mainOptions[4]));
			Assert.True(menu.mainOptions[4].activeInHierarchy);

			Run("key Escape");
			Assert.Contains("'MainMenu'", output.ToString());
			Assert.Null(GameObject.Find("PrincessManager"));
		}

		// Pimples come off under taps; the mask paints the zone and the shower washes it back to
		// black; the puff follows the finger over the face and goes back when it lifts.
		[Fact]
		public void CleaningPicksPimplesPaintsAndWashesTheMaskAndMovesThePuff()
		{
			GameObject pimple = GameObject.Find("Pickle 1");
			Run(Option(0, 0), "tap 280 270");
			Assert.False(pimple.activeInHierarchy);

			Run(Option(2, 0), "wait 1", Sub(0), "drag 280 280 360 320");
			Assert.Contains("_MaskTexture=Mask 1", Host.Describe(menu.character));
			Assert.DoesNotContain("_MaskZone=mean RGBA(0.000", Host.Describe(menu.character));
			Run(Option(3, 0), "drag 280 280 360 320");
			Assert.Contains("_MaskZone=mean RGBA(0.000, 0.000, 0.000, 1.000)", Host.Describe(menu.character));

			Run(Option(4, 0));
			Host.MoveMouse(330, 310);
			Host.SetMouseButton(0, true);
			Run("wait 0.05");
			Assert.True((menu.puffParticle.transform.position - new Vector3(10, 170, 0)).magnitude < 0.01f);
			Host.SetMouseButton(0, false);
			Run("wait 0.05");
			Assert.Equal(Vector3.zero, menu.puffParticle.transform.position);
		}

		// A drag before a colour is picked leaves the lips; after one it tints them toward it.
		[Fact]
		public void DraggingAfterAColourIsPickedTintsTheLipsTowardIt()
		{
			Next(2);
			Run(Option(0, 44), "wait 1", "drag 200 500 400 500");
			Assert.Equal(new Color(0.8f, 0.5f, 0.5f), menu.character.materials[5].color);

			Run(Sub(0), "drag 200 500 400 500");
			Color lips = menu.character.materials[5].color;
			Assert.True(lips.r > 0.8f && lips.g < 0.45f && lips.b < 0.45f, lips.ToString());
		}

		// One item a slot: a second dress replaces the first and the remove button takes it off (with
		// none on, nothing), a cream replaces the cucumber with its slice, and a tattoo goes onto the
		// face material.
		[Fact]
		public void DressesGoOnReplaceEachOtherAndComeOffAndTattoosGoOnTheFace()
		{
			Run(Option(1, 0), "wait 1", Sub(0));
			Assert.True(Item("Cucumber slice").enabled);
			Run(Sub(1));
			Assert.True(Item("Cream 1").enabled);
			Assert.False(Item("Cucumber").enabled);
			Assert.False(Item("Cucumber slice").enabled);

			Next(3);
			Assert.DoesNotContain("Exception", Run(Option(0, 0), "wait 1", Sub(3)));
			Run(Sub(0));
			Assert.True(Item("Dress 1").enabled);
			Run(Sub(1));
			Assert.False(Item("Dress 1").enabled);
			Assert.True(Item("Dress 2").enabled);
			Run(Sub(3));
			Assert.False(Item("Dress 2").enabled);
			Assert.Null(menu.lastRender[2]);

			Next(2);
			Run(Option(0, 176), "wait 1", Sub(2));
			Assert.Contains("_Tatoo=Tattoo 3", Host.Describe(menu.character));
		}

		[Fact]
		public void PerfumePlaysWhereTheFaceIsTappedAndBubblesBlowOnStepEight()
		{
			Next(4);
			Run(Option(0, 176), "wait 1", Sub(2), "tap 330 310");
			Assert.True(menu.perfumeParticles[2].isPlaying);
			Assert.False(menu.perfumeParticles[0].isPlaying);
			Assert.True((menu.perfumeParticles[2].transform.position - new Vector3(10, 170, 0)).magnitude < 0.01f);

			Next(4);
			Run(Option(3, 44));
			Assert.True(menu.bubbleStuff.activeInHierarchy);
			Assert.True(menu.bubbleParticle.isPlaying);
		}

		// Held, the record button records and pauses the music; let go, the recording plays back
		// and the princess talks until it ends.
		[Fact]
		public void HoldingTheRecordButtonRecordsThenThePrincessTalksTheRecordingBack()
		{
			Next(9);
			Run("wait 1");
			AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
			Host.MoveMouse(276, 880);
			Host.SetMouseButton(0, true);
			Run("wait 0.5");
			Assert.True(Microphone.IsRecording(null));
			Assert.False(music.isPlaying);

			Host.SetMouseButton(0, false);
			Run("wait 0.1");
			Assert.Equal(VoiceStates.playing, menu.mic.state);
			Assert.True(menu.anim.IsPlaying("Talk"));
			Assert.True(music.isPlaying);

			Run("wait 0.5");
			Assert.Equal(VoiceStates.idle, menu.mic.state);
			Assert.False(menu.anim.IsPlaying("Talk"));
		}

		// The last step saves the photo to the album and shows the advice, which fades out; sharing
		// hides the buttons until the sheet answers.
		[Fact]
		public void ThePhotoIsSavedItsAdviceFadesAndTheShareSheetAnswers()
		{
			Next(10);
			Assert.True(File.Exists(Path.Combine(data, "Princess", "Princess_0.png")));
			Run("wait 0.6");
			Assert.True(menu.photoImage.activeInHierarchy);
			Run("wait 2.5");
			Assert.False(menu.photoImage.activeInHierarchy);
			Assert.Equal(Color.white, menu.photoImage.GetComponent<tk2dSprite>().color);

			Run("tap 590 300");
			Assert.True(File.Exists(Path.Combine(data, "Princess.png")));
			Assert.False(menu.screenshotDissapearObjects[0].activeInHierarchy);
			Run("tap 320 920");
			Assert.Contains("Diffusion: cancelled", output.ToString());
			Assert.True(menu.screenshotDissapearObjects[0].activeInHierarchy);
			Run("tap 590 300", "tap 320 850");
			Assert.Contains("Diffusion: shared on Mail", output.ToString());
			Assert.True(menu.screenshotDissapearObjects[0].activeInHierarchy);
		}

		// What is still worn at the photo comes back in a later run; what was taken off does not.
		[Fact]
		public void ALookSavedByThePhotoIsRestoredInALaterRun()
		{
			Next(1);
			Run(Option(0, 44), "wait 1", Sub(4));
			Next(2);
			Run(Option(0, 0), "wait 1", Sub(1), Option(1, 0), "wait 1", Sub(0), Sub(5));
			Next(2);
			Run(Option(0, 176), "wait 1", Sub(2));
			Next(5);

			player = new Player(output, data);
			Start();
			Run("tap 50 200", "wait 1");
			Assert.Equal(new Color(0f, 0.8f, 0f), menu.character.materials[0].color);
			Assert.True(Item("Dress 2").enabled);
			Assert.False(Item("Necklace 1").enabled);
			Assert.Contains("_Tatoo=Tattoo 3", Host.Describe(menu.character));
			Assert.Contains("_FaceMap=Face map 1", Host.Describe(menu.character));
		}
	}
}
