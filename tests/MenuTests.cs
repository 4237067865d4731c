using System;
using System.Linq;
using Example;
using QualeNix;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The car-park app's menus through the example's scenes: 1 entry page, 2 level manager,
	// 3 how-to-play, 4 game. One world unit is 96 points; the screen's middle is (320, 480).
	public class MenuTests : PlayerTest
	{
		public MenuTests()
		{
			Group.currentGroupNumber = -1;
			QualeNix.PlayerPrefs.SetFileName("QualeNix");
		}

		static void Progress(int lastUnlockedInGroup1)
		{
			QualeNix.PlayerPrefs.SetInt("LevelManager_LastUnlockedLevel_Group_1", lastUnlockedInGroup1);
			QualeNix.PlayerPrefs.SetInt("LevelManager_Stars_Group_1_Level_1", 2);
			QualeNix.PlayerPrefs.Save();
		}

		[Fact]
		public void OptionsTurnMusicAndSoundOffAndTheMusicObeys()
		{
			player.Start("TapBox_InApp_Entry_Page");
			Assert.Contains("Qualatra Music 'Menu music'", Run("show"));

			string shown = Run("tap 320 432", "wait 1", "tap 464 432", "wait 1", "tap 464 288", "wait 1", "show");
			Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("MusicActive", 1));
			Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("SoundsActive", 1));
			Assert.False(EntryPage.GetBool("Music", true));
			Assert.DoesNotContain("Qualatra Music", shown);
			Assert.Contains("Label \"Music:\"", shown);

			// Back to the entry page, then start: the level manager scene loads.
			Run("tap 320 720", "wait 1", "tap 320 288", "wait 1");
			Assert.Contains("Loaded scene 2 'TapBox_InApp_Level_Manager'", Out);

			// The next start keeps the music off.
			player = new Player(output, data);
			player.Start("TapBox_InApp_Entry_Page");
			Assert.DoesNotContain("Qualatra Music", Run("show"));

			// Without the music object the box still turns the music on and stores it.
			UnityEngine.Object.DestroyImmediate(GameObject.Find("Qualatra Music"));
			Run("tap 320 432", "wait 1", "tap 464 432", "wait 1");
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("MusicActive", 0));
			Assert.True(EntryPage.GetBool("Music", false));
		}

		[Fact]
		public void LevelsShowLocksAndStarsAndATapStoresTheLevelAndLoadsTheGame()
		{
			Progress(3);
			player.Start("TapBox_InApp_Level_Manager");
			Assert.Contains("Label \"Stages\"", Run("tap 176 432", "wait 0.5", "show"));

			Transform page = QualeNix.LevelManager.instance.levelPage.transform;
			string Material(int slot, int star = -1)
			{
				Transform t = star < 0 ? page.GetChild(slot) : page.GetChild(slot).GetChild(star);
				return t.GetComponent<Renderer>().enabled ? t.GetComponent<Renderer>().sharedMaterial.name : "hidden";
			}
			Assert.Equal(new[] { "Unlocked", "Star", "Star", "Star empty" }, new[] { Material(0), Material(0, 0), Material(0, 1), Material(0, 2) });
			Assert.Equal(new[] { "Last unlocked", "hidden" }, new[] { Material(2), Material(2, 0) });
			Assert.Equal("Locked", Material(3));

			Run("tap 128 528", "wait 0.5");
			Assert.DoesNotContain("Loaded scene", Out.Substring(Out.IndexOf("Stages")));

			Run("tap 320 288", "wait 0.5");
			Assert.Contains("Loaded scene 4 'TapBox_InApp_Game'", Out);
			Assert.Equal(1, QualeNix.LevelManager.GetCurrentGroup());
			Assert.Equal(2, QualeNix.LevelManager.GetCurrentLevelInCurrentGroup());
		}

		[Fact]
		public void GroupOneLevelOneOpensTheHowToPlayWhoseTapLoadsTheGame()
		{
			player.Start("TapBox_InApp_Level_Manager");
			Run("tap 176 432", "wait 0.5", "tap 128 288", "wait 0.5");
			Assert.Contains("Loaded scene 3 'TapBox_InApp_HowToPlay'", Out);

			Run("tap 320 480", "wait 0.5");
			Assert.Contains("Loaded scene 4 'TapBox_InApp_Game'", Out);
		}

		// Arrows slide the group pages; a locked or coming-soon group takes no tap; back to groups
		// leaves the level pages.
		[Fact]
		public void ArrowsSlideTheGroupPagesAndOnlyOpenGroupsOpen()
		{
			player.Start("TapBox_InApp_Level_Manager");
			QualeNix.LevelManager manager = QualeNix.LevelManager.instance;
			Run("tap 464 432", "wait 0.5");
			Assert.Equal(QualeNix.LevelManager.Mode.ShowGroups, manager.mode);

			Run("tap 560 826", "wait 1");
			Assert.Equal(2, manager.currentPage);
			Assert.InRange(manager.groupPages[1].transform.position.x, -0.1f, 0.1f);
			Run("tap 320 432", "wait 0.5");
			Assert.Equal(QualeNix.LevelManager.Mode.ShowGroups, manager.mode);

			QualeNix.LevelManager.UnlockGroup(2);
			Run("tap 80 826", "wait 1");
			Assert.Equal(1, manager.currentPage);
			player.Start("TapBox_InApp_Level_Manager");
			manager = QualeNix.LevelManager.instance;
			Run("tap 464 432", "wait 0.5");
			Assert.Equal(QualeNix.LevelManager.Mode.ShowLevels, manager.mode);
			Assert.Equal(2, Group.currentGroupNumber);
			Assert.Equal("WINTER", QualeNix.LevelManager.GetSeasonGroup(2));

			Run("tap 320 826", "wait 1");
			Assert.Equal(QualeNix.LevelManager.Mode.ShowGroups, manager.mode);
			Assert.False(manager.levelPage.activeSelf);
			Assert.Contains("Loaded scene 1 'TapBox_InApp_Entry_Page'", Run("tap 70 77", "wait 0.5"));
		}

		[Fact]
		public void EscapeWalksBackFromTheGameToTheLevelsGroupsAndEntryPage()
		{
			player.Start("TapBox_InApp_Entry_Page");
			Run("tap 320 288", "wait 1", "tap 176 432", "wait 0.5", "tap 128 288", "wait 0.5", "tap 320 480", "wait 0.5");
			Assert.Contains("Loaded scene 4 'TapBox_InApp_Game'", Out);

			Assert.Contains("Loaded scene 2", Run("key Escape", "wait 1"));
			Run("tap 176 432", "wait 0.5");
			Assert.True(QualeNix.LevelManager.instance.levelPage.activeSelf);
			Assert.DoesNotContain("Loaded scene", Run("key Escape", "wait 1"));
			Assert.False(QualeNix.LevelManager.instance.levelPage.activeSelf);
			Assert.Contains("Loaded scene 1 'TapBox_InApp_Entry_Page'", Run("key Escape", "wait 1"));
		}

		// PrilaRen's copy of the router, alone in a game scene, goes back to its level manager.
		[Fact]
		public void PrilaRensRouterSendsEscapeInAGameToItsLevelManager()
		{
			Host.AddScene("InApp_Level_Manager", () => { });
			Host.AddScene("Game alone", () => new GameObject("QuitController").AddComponent<PrilaRen.QuitButtonController>());
			player.Start("Game alone");
			Assert.DoesNotContain("Loaded scene", Run("key Escape", "wait 0.3"));
			Assert.Contains("'InApp_Level_Manager'", Run("wait 0.3"));
		}

		// Quit (220, 520), more (320, 520) and cancel (420, 520) on the quit menu. The router
		// removes itself on the entry page, whose own quit menu takes the back key.
		[Fact]
		public void OnTheEntryPageEscapeOpensTheQuitMenuWhoseButtonsWork()
		{
			player.Start("TapBox_InApp_Entry_Page");
			Run("wait 0.1");
			Assert.False(GameObject.Find("QuitController"));
			Assert.Contains("Texture 'Quit menu'", Run("key Escape", "show"));
			Assert.DoesNotContain("Quit menu", Run("tap 420 520", "show"));
			Assert.Equal(99, UnityEngine.PlayerPrefs.GetInt("FromEnrty"));

			Assert.Contains("Texture 'Quit menu'", Run("key Escape", "show"));
			Assert.Contains("Application.OpenURL: market://details?id=com.example.moregames", Run("tap 320 520"));

			// Quit goes to the post-ad, scene 0; after the cancel's 99 its tap goes on again.
			Assert.Contains("Loaded scene 0 'PreAd'", Run("key Escape", "tap 220 520", "wait 0.2"));
			Assert.Contains("Loaded scene 1", Run("tap 320 800", "wait 0.2"));

			// In a one-scene-per-screen game both routers open the inactive "Quit Menu" on the
			// entry page (their sceneName) and on the other menu scenes.
			foreach (Type router in new[] { typeof(QuitButtonController), typeof(PrilaRen.QuitButtonController) })
				foreach (string scene in new[] { "Entry_Page " + router.Namespace, "Start_Entry_Page " + router.Namespace })
				{
					Host.AddScene(scene, () =>
					{
						Component r = new GameObject("QuitController").AddComponent(router);
						router.GetField("isScenesGame").SetValue(r, true);
						if (scene.StartsWith("Entry_Page")) router.GetField("sceneName").SetValue(r, scene);
						var menu = new GameObject("Quit Menu");
						Type type = router.Assembly.GetType(router.Namespace + ".quitMenuTest");
						type.GetField("imageBackground").SetValue(menu.AddComponent(type), new Texture2D(512, 256) { name = "Quit menu" });
						menu.SetActive(false);
					});
					player.Start(scene);
					Assert.Contains("Texture 'Quit menu'", Run("key Escape", "wait 0.6", "show"));
				}
		}

		// The closing run, as the README gives it.
		[Fact]
		public void TheDoneWhenRunGoesFromThePreAdToTheQuitMenusQuit()
		{
			player.Start("0");
			string text = Run(DoneWhenInputs);
			string[] steps =
			{
				"Texture 'PreAd portrait'", "Loaded scene 1 'TapBox_InApp_Entry_Page'", "Qualatra Music", "Loaded scene 2",
				"Loaded scene 3", "Loaded scene 4", "Loaded scene 2", "Loaded scene 1", "Texture 'Quit menu'",
				"Texture 'Quit menu'", "Loaded scene 0"
			};
			int at = 0;
			foreach (string step in steps)
			{
				at = text.IndexOf(step, at, StringComparison.Ordinal);
				Assert.True(at >= 0, step + " missing in:\n" + text);
			}
			Assert.Equal(1, text.Split("Qualatra Music").Length - 1);
			Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("MusicActive", 1));
		}

		public static readonly string[] DoneWhenInputs =
		{
			"wait 3", "show", "tap 320 800", "wait 0.5", "show", "tap 320 432", "wait 1", "tap 464 432", "wait 1", "show",
			"tap 320 720", "wait 1", "tap 320 288", "wait 1", "show", "tap 176 432", "wait 0.5", "show",
			"tap 128 288", "wait 0.5", "show", "tap 320 480", "wait 0.5", "key Escape", "wait 1", "key Escape", "wait 1",
			"key Escape", "show", "tap 420 520", "show", "key Escape", "show", "tap 220 520", "wait 3", "show"
		};

		static readonly Type[] QuitMenus =
		{
			typeof(BrateVio.quitMenuTest), typeof(BrineZa.quitMenuTest), typeof(DorroRix.quitMenuTest), typeof(FenlaFen.quitMenuTest),
			typeof(MimeRo.quitMenuTest), typeof(ObmeTor.quitMenuTest), typeof(PrilaRen.quitMenuTest), typeof(QualeNix.quitMenuTest)
		};

		static readonly Type[] PreAds =
		{
			typeof(BrateVio.ShowPreAd), typeof(BrineZa.ShowPreAd), typeof(DorroRix.ShowPreAd), typeof(FenlaFen.ShowPreAd),
			typeof(MimeRo.ShowPreAd), typeof(ObmeTor.ShowPreAd), typeof(PrilaRen.ShowPreAd)
		};

		// A scene after the table's with the script alone in it, its inspector filled.
		static string Alone(Type type)
		{
			string name = "Alone " + type.FullName;
			Host.AddScene(name, () =>
			{
				new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
				Component c = new GameObject(type.Name).AddComponent(type);
				void Set(string field, object value) { type.GetField(field).SetValue(c, value); }
				if (type.Name == "ShowPreAd")
				{
					Set("preAdImagePortrait", new Texture2D(720, 1280));
					Set("preAdImageLandscape", new Texture2D(1280, 720));
					return;
				}
				Set("imageBackground", new Texture2D(512, 256) { name = "Quit menu" });
				Set("imageBackgroundResume", new Texture2D(512, 256) { name = "Resume menu" });
				Set("imageSizePortrait", 1f);
				Set("Middle", true);
			});
			return name;
		}

		[Fact]
		public void EveryQuitMenuCopyOpensOnEscapeAndItsButtonsWork()
		{
			foreach (Type type in QuitMenus)
			{
				player.Start(Alone(type));
				Assert.Contains("Texture 'Quit menu'", Run("key Escape", "show"));
				Assert.Contains("Application.OpenURL: market://details?id=com.example.", Run("tap 320 520"));
				Assert.DoesNotContain("Quit menu", Run("key Escape", "tap 420 520", "show"));

				// With rayban on, the blocker stands ahead of the camera and catches its rays.
				type.GetField("rayban").SetValue(GameObject.Find(type.Name).GetComponent(type), true);
				Run("key Escape");
				Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(320, 480, 0)), out RaycastHit hit));
				Assert.Equal("RayBan Object (Quit Menu)", hit.collider.name);
				Run("tap 420 520");

				Assert.Contains("Loaded scene 0 'PreAd'", Run("key Escape", "tap 220 520", "wait 0.1"));
				Assert.Equal(1f, Time.timeScale);
			}

			// On the pre-ad, after the router's reset to 0 (or on a first run), the menu shows and
			// cancel closes it.
			UnityEngine.PlayerPrefs.SetInt("FromEnrty", 0);
			player.Start("0");
			Assert.Contains("Texture 'Quit menu'", Run("key Escape", "show"));
			Assert.DoesNotContain("Quit menu", Run("tap 420 520", "show"));
		}

		// The resume button shows once the pause has frozen the clock; it thaws it.
		[Fact]
		public void EveryQuitMenuCopyButPrilaRensShowsTheResumeOverlayOnPause()
		{
			foreach (Type type in QuitMenus.Where(t => t != typeof(PrilaRen.quitMenuTest)))
			{
				player.Start(Alone(type));
				Host.Pause(true);
				string shown = Run("wait 0.1", "show");
				Assert.Contains("Texture 'Resume menu'", shown);
				Assert.Contains("Button \" \"", shown);
				Assert.Equal(0f, Time.timeScale);
				Assert.DoesNotContain("Resume menu", Run("tap 317 502", "show"));
				Assert.Equal(1f, Time.timeScale);

				// Without the freeze the button shows with the clock running.
				type.GetField("timeFreeze").SetValue(GameObject.Find(type.Name).GetComponent(type), false);
				Host.Pause(true);
				Assert.Contains("Button \" \"", Run("wait 0.1", "show"));
				Assert.DoesNotContain("Resume menu", Run("tap 317 502", "show"));
				Assert.Equal(1f, Time.timeScale);
			}
		}

		[Fact]
		public void EveryPreAdCopyOpensTheStoreAboveAndGoesOnBelow()
		{
			foreach (Type type in PreAds)
			{
				player.Start(Alone(type));
				string store = Run("tap 320 100");
				Assert.Contains("Application.OpenURL: market://search?q=", store);
				Assert.DoesNotContain("Loaded scene", store);
				Assert.Contains("Loaded scene 1", Run("tap 320 800"));
			}

			// In landscape, reached from the entry page's quit menu, going on quits too (the copy
			// whose quit leaves the process running).
			Host.SetScreen(960, 640);
			UnityEngine.PlayerPrefs.SetInt("FromEnrty", 1);
			player.Start(Alone(typeof(FenlaFen.ShowPreAd)));
			string quit = Run("tap 480 500", "wait 0.1");
			Assert.Contains("Application.Quit", quit);
			Assert.DoesNotContain("Loaded scene", quit);
		}

		[Fact]
		public void ResumeAndUrlButtonsAndTheSliderDoTheirJobs()
		{
			Progress(2);
			player.Start("TapBox_InApp_Entry_Page");
			Assert.Contains("Application.OpenURL: https://www.elbera.example/games", Run("tap 320 720", "wait 0.5"));
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.gingerbreadrun", Run("tap 320 864"));
			string touched = "";
			foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
			{
				Host.SetTouches(new Touch { position = new Vector2(320, 960 - 864), phase = phase });
				touched += Run("wait 0");
			}
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.gingerbreadrun", touched);

			Run("tap 320 576", "wait 1", "drag 320 576 400 576");
			Assert.InRange(EntryPage.GetFloat("Volume", 50f), 21f, 23.5f);
			Assert.Contains("Label \"Volume:\"", Run("show"));

			Assert.Contains("Label \"Resume\"", Run("tap 320 720", "wait 1.5", "show"));
			Assert.Contains("Loaded scene 4 'TapBox_InApp_Game'", Run("tap 320 432", "wait 0.5"));
		}

		// A press on start clicks at once and plays its pressed animation 0.1 s on; with the
		// sounds off only the animation plays.
		[Fact]
		public void PressingStartPlaysItsClickAndAnimationAndTheClickObeysSoundsActive()
		{
			player.Start("TapBox_InApp_Entry_Page");
			Animation start = GameObject.Find("BUTTON_START").GetComponent<Animation>();
			Assert.Contains("BUTTON_START 'Click'", Run("tap 320 288", "show"));
			Assert.False(start.isPlaying);
			Run("wait 0.1");
			Assert.True(start.IsPlaying("Pressed"));

			UnityEngine.PlayerPrefs.SetInt("SoundsActive", 0);
			player.Start("TapBox_InApp_Entry_Page");
			start = GameObject.Find("BUTTON_START").GetComponent<Animation>();
			Assert.DoesNotContain("'Click'", Run("tap 320 288", "show"));
			Run("wait 0.1");
			Assert.True(start.IsPlaying("Pressed"));
		}

		[Fact]
		public void DeveloperWindowsSwitchTheLayoutAndShowTheFps()
		{
			player.Start("TapBox_InApp_Entry_Page");
			string shown = Run("wait 0.6", "show");
			Assert.Contains("Window \"Entry Page Tool\"", shown);
			Assert.Contains("Label \"FPS: 60\"", shown);
			Assert.DoesNotContain("NaN", Run("pause", "tap 317 502", "wait 0.6", "show"));
			Assert.Contains("Button \"Portrait\"", Run("tap 327 51", "show"));
			Assert.True(GameObject.Find("ENTRY_PAGE_LANDSCAPE"));
			Assert.False(GameObject.Find("ENTRY_PAGE_PORTRAIT"));
			// With the level manager in the scene and home pressed in a game, the switch shows it.
			new GameObject("LEVEL_MANAGER_PORTRAIT").SetActive(false);
			UnityEngine.PlayerPrefs.SetInt("HomeButtonPressedInGame", 1);
			Run("tap 327 51");
			Assert.True(GameObject.Find("LEVEL_MANAGER_PORTRAIT"));
			Assert.False(GameObject.Find("ENTRY_PAGE_PORTRAIT"));

			player.Start("TapBox_InApp_Level_Manager");
			Assert.Contains("Window \"LEVEL MANAGER\"", Run("tap 327 51", "show"));
			Assert.True(GameObject.Find("LEVEL_MANAGER_LANDSCAPE"));
			Assert.False(GameObject.Find("LEVEL_MANAGER_PORTRAIT"));
		}

		[Fact]
		public void BackgroundsAndTheCameraFitAnotherScreen()
		{
			Host.SetScreen(1080, 1920);
			player.Start("TapBox_InApp_Entry_Page");
			Run("wait 0.1");
			Assert.Equal(6.7f * 0.9375f, GameObject.Find("BACKGROUND").transform.localScale.x, 3);

			player.Start("TapBox_InApp_HowToPlay");
			Assert.Equal(10f, Camera.main.orthographicSize, 3);
			Assert.Equal(6.7f * 1080f / 640f, GameObject.Find("HOW_TO_PLAY").transform.localScale.x, 3);
		}

		// The magic box flickers its light in its loop; the tap hint goes after two seconds.
		[Fact]
		public void HowToPlayBoxLoopsItsLightAndTheHintDestroysItself()
		{
			player.Start("TapBox_InApp_HowToPlay");
			Light light = GameObject.Find("MAGIC_BOX").GetComponent<Light>();
			Assert.Equal(5f, light.range);
			Run("wait 0.6");
			Assert.Equal(4f, light.range);
			Assert.True(GameObject.Find("TAP_HINT"));
			Run("wait 1.6");
			Assert.False(GameObject.Find("TAP_HINT"));
		}
	}
}
