/*
 * Checks a set of small game scripts by starting a scene through the inherited player, building
 * objects and components in code, and asserting on positions, colours, player prefs, drawn UI and
 * log output. Most tests add components and then call Frame so the new scripts get a frame to run
 * before anything is checked. The constructor clears DataManager's level so a level held from an
 * earlier test cannot leak in. The saved-position test restores CurrentCulture in a finally block
 * because the culture is process-wide and later tests depend on it.
 */
using System;
using System.Globalization;
using System.IO;
using DG.Tweening;
using DartWheelGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The smaller scripts: the Rotator level, saved positions, escape, orientation and the helpers.
	public class SmallScriptsTests : PlayerTest
	{
		public SmallScriptsTests()
		{
			// DataManager.instance outlives a single test, so its level is reset here rather than
			// left from the previous run.
			DataManager.instance.level = null;
		}

		/// <summary>
		/// A wait of zero seconds, used wherever a component needs a frame before it is checked.
		/// </summary>
		void Frame() { player.Run("wait 0"); }

		static GameObject Child(string name, GameObject parent)
		{
			var go = new GameObject(name);
			// Setting transform.parent keeps the world position, so the child stays at the origin;
			// the DWGForcePosition check relies on this.
			go.transform.parent = parent.transform;
			return go;
		}

		// The level rules, the clamp past level 1200, and the example's Rotator scene starting the
		// saved level through Worlds and DataManager.
		[Fact]
		public void LevelsFollowTheirRulesAndWorldsStartsTheSavedLevel()
		{
			var first = new Level(1);
			// Level 1 creates 3 dots with none on the circle, rotates linearly over 9 seconds and
			// loops incrementally.
			Assert.Equal((3, 0, 9f, Ease.Linear, LoopType.Incremental), (first.numberDotsToCreate, first.numberDotsOnCircle, first.rotateDelay, first.rotateEase, first.rotateLoopType));
			Assert.Equal(1f, first.sizeRayonRation, 3);

			// Every third level above 10 shrinks further; levels 21 to 29 swing around 8, and an
			// Elastic ease is skipped.
			Assert.Equal(0.7f, new Level(12).sizeRayonRation, 3);
			var level23 = new Level(23);
			// Level 23 creates 11 dots with 9 on the circle, takes 6 seconds and uses InBack.
			Assert.Equal((11, 9, 6f, Ease.InBack), (level23.numberDotsToCreate, level23.numberDotsOnCircle, level23.rotateDelay, level23.rotateEase));
			Assert.Equal(0.7f, level23.sizeRayonRation, 3);

			var level700 = new Level(700);
			Assert.Equal((11f, Ease.InOutQuint, LoopType.Yoyo), (level700.rotateDelay, level700.rotateEase, level700.rotateLoopType));
			// None of the levels built so far stored the RotatorLEVEL key.
			Assert.False(PlayerPrefs.HasKey("RotatorLEVEL"));

			// Level 1201 keeps its own number, but 1200 is what gets stored under both keys.
			Assert.Equal(1201, new Level(1201).levelNumber);
			Assert.Equal(1200, PlayerPrefs.GetInt("RotatorLEVEL"));
			Assert.Equal(1200, PlayerPrefs.GetInt("RotatorLEVEL_PLAYED"));

			// Starting Rotator reads the stored 1200 back, and the log line shows that level's
			// counts of 8 and 12 dots.
			player.Start("Rotator");
			Assert.Equal(1200, DataManager.instance.level.levelNumber);
			Assert.Contains("levelNumber = 1200 - numberDotsToCreate = 8 - numberDotsOnCircle = 12", output.ToString());
		}

		// The saved position comes back on a later Start, from player prefs and from the file, the
		// file under a decimal-comma culture and read twice.
		[Fact]
		public void ALaterStartPlacesTheMarkerAtTheSavedPosition()
		{
			player.Start("PreAd");
			var marker = new GameObject("Marker");
			// Each call builds a fresh SaveLoad on the same marker, record name and file, so a
			// later instance reads what an earlier one wrote; the flag picks player prefs or the
			// file.
			Func<bool, SaveLoad> saver = prefs =>
			{
				var s = new GameObject("Save").AddComponent<SaveLoad>();
				s.useplayerprefs = prefs;
				s.recordstring = "Best";
				s.filename = "record.txt";
				s.RecordPosition = marker;
				return s;
			};

			saver(true).WriteRecord(new Vector3(1.5f, 2.5f, 3.5f));
			SaveLoad later = saver(true);
			// After one frame the later instance has loaded the record and placed a clone of the
			// marker at it.
			Frame();
			Assert.Equal("(1.5, 2.5, 3.5)", later.savedposition.ToString());
			Assert.Equal("(1.5, 2.5, 3.5)", GameObject.Find("Marker(Clone)").transform.position.ToString());

			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// de-DE writes decimals with a comma, so the exact match on 1.5 and -2.25 checks
				// that the file round trip is not thrown off by the culture.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				SaveLoad writer = saver(false);
				Frame();
				writer.WriteRecord(new Vector3(1.5f, -2.25f, 3f));
				SaveLoad reader = saver(false);
				Frame();
				Assert.Equal(new Vector3(1.5f, -2.25f, 3f), reader.savedposition);
				Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Resources", "record.txt")));

				// This write comes after reader has loaded, so the 4, 5, 6 result shows
				// LoadedRecord reads the file again instead of returning the earlier value.
				writer.WriteRecord(new Vector3(4f, 5f, 6f));
				Assert.Equal(new Vector3(4f, 5f, 6f), reader.LoadedRecord());
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		// In the Rotator scene the back key opens the exit prompt, whose buttons close it or quit;
		// an EscapeEvent with a scene name loads that scene instead.
		[Fact]
		public void EscapeOpensTheExitPromptOrLoadsItsScene()
		{
			player.Start("Rotator");
			Assert.Empty(Host.Drawn);

			player.Run("key Escape");
			Assert.Contains(Host.Drawn, d => d.Kind == "Label" && d.Text == "Quit the game?");
			// The tap at x 400 closes the prompt without quitting; the tap at x 200 further down
			// quits.
			player.Run("tap 400 470");
			Assert.Empty(Host.Drawn);
			Assert.False(player.HasQuit);

			player.Run("key Escape");
			player.Run("tap 200 470");
			Assert.True(player.HasQuit);

			// The scene's own Escape object is deactivated so only the new EscapeEvent handles the
			// next key.
			GameObject.Find("Escape").SetActive(false);
			new GameObject("Back").AddComponent<EscapeEvent>().sceneName = "PreAd";
			player.Run("key Escape");
			Assert.Contains("Loaded scene 0 'PreAd'", output.ToString());
			// Loading PreAd replaces the scene, so the Back object no longer exists.
			Assert.Null(GameObject.Find("Back"));
		}

		// Each orientation script turns the screen once; the side panels show on a listed level in
		// landscape only, and hide again on a scene that is not listed.
		[Fact]
		public void OrientationTurnsTheScreenAndSidePanelsShowOnListedLevelsInLandscape()
		{
			player.Start("Rotator");
			var side = new GameObject("Side Planes");
			GameObject left = Child("Left", side), right = Child("Right", side);
			side.AddComponent<SidePlanesUI>().ActivatesOnLevel = new[] { Application.loadedLevel };
			Frame();
			// The current scene is listed, yet the panels stay hidden while the screen is in
			// portrait.
			Assert.False(left.activeInHierarchy || right.activeInHierarchy);

			new GameObject("Landscape").AddComponent<LandscapeOrientation>();
			// Landscape swaps the screen to 960 by 640 and switches off every autorotation flag.
			Assert.Equal((ScreenOrientation.LandscapeLeft, 960, 640), (Screen.orientation, Screen.width, Screen.height));
			Assert.False(Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight || Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown);
			Frame();
			Assert.True(left.activeInHierarchy && right.activeInHierarchy);

			player.Start("PreAd");
			// The side object survives the scene load, but PreAd is not listed, so its panels
			// hide.
			Assert.True(side);
			Assert.False(left.activeInHierarchy || right.activeInHierarchy);

			new GameObject("Portrait").AddComponent<PortraitOrientation>();
			// A second PortraitOrientation leaves the same 640 by 960 portrait result.
			new GameObject("Portrait again").AddComponent<PortraitOrientation>();
			Assert.Equal((ScreenOrientation.Portrait, 640, 960), (Screen.orientation, Screen.width, Screen.height));
		}

		// CameraFollow, Destroy, DisableGameObject, StarsEffect and DWGForcePosition.
		[Fact]
		public void ObjectHelpersFollowExpireHideSpawnAndStick()
		{
			player.Start("PreAd");
			var target = new GameObject("Target");
			target.transform.position = new Vector3(2, 0, 0);
			var cam = new GameObject("Follower");
			cam.transform.position = new Vector3(5, 1, -10);
			// The camera starts 3 units right of the target, so when the target moves to (10, 4,
			// 0) the camera goes to x 13, while y stays 1 and z stays -10.
			cam.AddComponent<CameraFollow>().targetObject = target;
			var temporary = new GameObject("Temporary");
			// global:: selects the top-level Destroy component type.
			temporary.AddComponent<global::Destroy>().time = 0.5f;
			var parent = new GameObject("Parent");
			parent.transform.position = new Vector3(3, 3, 0);
			// Stuck sits at the origin, and the parent's (3, 3, 0) plus (0, -1, 0) gives the
			// expected (3, 2, 0).
			Child("Stuck", parent).AddComponent<DWGForcePosition>().relativePosition = new Vector3(0, -1, 0);
			Frame();

			target.transform.position = new Vector3(10, 4, 0);
			Frame();
			Assert.Equal(new Vector3(13, 1, -10), cam.transform.position);
			Assert.Equal(new Vector3(3, 2, 0), GameObject.Find("Stuck").transform.position);

			// With a 0.5 second timer the object is alive after 0.3 seconds and gone after 0.6.
			player.Run("wait 0.3");
			Assert.True(temporary);
			player.Run("wait 0.3");
			Assert.False(temporary);

			var holder = new GameObject("Holder");
			holder.transform.position = new Vector3(1, 2, 0);
			var stars = holder.AddComponent<StarsEffect>();
			stars.starsEffectPrefab = new GameObject("Stars");
			// The clone is parented to holder and placed at holder's position, (1, 2, 0).
			stars.CreateStarsEffect();
			Transform burst = GameObject.Find("Stars(Clone)").transform;
			Assert.Equal((holder.transform, new Vector3(1, 2, 0)), (burst.parent, burst.position));

			holder.AddComponent<DisableGameObject>().DisableThis();
			Assert.False(holder.activeInHierarchy);
		}

		// UpdateColorEqualCamColor in the Rotator scene follows the camera while enabled;
		// DWGAnimateColors steps through its list, wraps, and snaps while paused.
		[Fact]
		public void ColourHelpersFollowTheCameraAndStepThroughTheirList()
		{
			player.Start("Rotator");
			Text title = GameObject.Find("Title").GetComponent<Text>();
			Assert.Equal(Camera.main.backgroundColor, title.color);
			Camera.main.backgroundColor = new Color(0, 0.5f, 0, 1);
			Frame();
			Assert.Equal(new Color(0, 0.5f, 0, 1), title.color);

			var follower = title.GetComponent<UpdateColorEqualCamColor>();
			// While disabled, the text keeps its old colour; once re-enabled, it catches up within
			// one frame.
			follower.enabled = false;
			Camera.main.backgroundColor = Color.blue;
			Frame();
			Assert.Equal(new Color(0, 0.5f, 0, 1), title.color);
			follower.enabled = true;
			Frame();
			Assert.Equal(Color.blue, title.color);

			var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
			var colours = sprite.gameObject.AddComponent<DWGAnimateColors>();
			// With startRandom off, the cycle begins at index 0.
			colours.startRandom = false;
			colours.changeTime = 0.5f;
			colours.colorList = new[] { new Color(1, 0, 0, 1), Color.blue };
			Frame();
			Assert.Equal(0, colours.colorIndex);
			// After 0.6 seconds, more than changeTime, the index is 1, and the sprite is still
			// between red and blue, which shows a fade rather than a jump.
			player.Run("wait 0.6");
			Assert.Equal(1, colours.colorIndex);
			Assert.NotEqual(new Color(1, 0, 0, 1), sprite.color);
			Assert.NotEqual(Color.blue, sprite.color);
			// With two colours, the index wraps from 1 back to 0.
			player.Run("wait 0.6");
			Assert.Equal(0, colours.colorIndex);

			// While paused, the sprite takes the current entry, red, exactly.
			colours.isPaused = true;
			Frame();
			Assert.Equal(new Color(1, 0, 0, 1), sprite.color);
		}

		// UIExtension.SetSize grows around the pivot, Dot finds neighbours by ID, and Shape's
		// counter starts from zero.
		[Fact]
		public void SizeNeighboursAndCounter()
		{
			player.Start("PreAd");
			var rect = new GameObject("Panel").AddComponent<RectTransform>();
			// With pivot x 0.25 and a width of 100, growing to 200 puts 25 of the extra 100 on the
			// left and 75 on the right, giving offsets of -25 and 175.
			rect.pivot = new Vector2(0.25f, 0.5f);
			rect.offsetMax = new Vector2(100, 50);
			UIExtension.SetSize(rect, new Vector2(200, 50));
			Assert.Equal((-25f, 175f, 200f, 50f), (rect.offsetMin.x, rect.offsetMax.x, rect.rect.width, rect.rect.height));

			Func<int, Dot> dot = id =>
			{
				var d = new GameObject("Dot " + id).AddComponent<Dot>();
				d.ID = id;
				return d;
			};
			Dot a = dot(1), b = dot(2), c = dot(3), sameIdAsB = dot(2);
			// The null entry is skipped, and AdjacentOf compares IDs, so sameIdAsB also counts as
			// adjacent.
			a.dAdjacent.Add(null);
			a.dAdjacent.Add(b);
			Assert.True(a.AdjacentOf(b) && a.AdjacentOf(sameIdAsB));
			Assert.False(a.AdjacentOf(c));
			// GetDotAdjacent returns the stored instance for a matching ID and null when there is
			// none.
			Assert.Same(b, a.GetDotAdjacent(2));
			Assert.Null(a.GetDotAdjacent(3));

			var shape = new GameObject("Shape").AddComponent<Shape>();
			// The counter is set before Start runs, and after one frame it is back to 0.
			shape.counter = 5;
			Frame();
			Assert.Equal(0, shape.counter);
		}
	}
}
