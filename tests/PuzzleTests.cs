using System;
using System.Linq;
using Qualatra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The puzzle through the example's game scene (4). Level 2 opens in view 1, the main camera
	// rolled a quarter turn: a board cell (row r, col c) is centred at screen point
	// (520 - 80r, 280 + 80c). There the main car stands on row 2, cols 1-2 (centre 360, 400),
	// the vertical car on col 4, rows 1-2 (centre 400, 600) blocks its way to the exit at
	// (360, 680), and the buttons stand down the left edge: menu (32, 288), restart (32, 384),
	// undo (32, 480), hint (32, 576), outline (32, 672). The result screen's buttons are at
	// menu (120, 320), replay (120, 480) and next (120, 640).
	public class PuzzleTests : PlayerTest
	{
		public PuzzleTests()
		{
			ResetStatics();
			QualeNix.PlayerPrefs.SetFileName("QualeNix");
			QualeNix.PlayerPrefs.SetInt("LevelsCount_Group_1", 8);
			QualeNix.PlayerPrefs.SetInt("LevelsCount_Group_2", 8);
			QualeNix.PlayerPrefs.SetString("SeasonName_Group_2", "WINTER");
		}

		// The puzzle's statics, which outlive scene loads; the level editor's tests reset them too.
		internal static void ResetStatics()
		{
			Hand.wasStarted = false;
			Block.isMovingBlock = false;
			Block.wasHandTutorial = false;
			Block.lastTouchedBlock = null;
			Constructor.handStateMode = 0;
			Constructor.wasCameraCarsZoomAnimation = false;
			QualeNix.LevelCompleted.needToCheckNewRecord = true;
			QualeNix.LevelCompleted.success = true;
			QualeNix.LevelCompleted.eventListener = null;
			MagicBoxSurprises.isOpened = false;
		}

		// Opens the game on a level of a group, as the level manager leaves it.
		void Open(int group, int level)
		{
			QualeNix.LevelManager.SetCurrentGroup(group);
			QualeNix.LevelManager.SetCurrentLevelInCurrentGroup(level);
			player.Start("TapBox_InApp_Game");
		}

		static Block Main { get { return Grid.instance.blocks.First(b => b.isMain); } }
		static Block Blocker { get { return Grid.instance.blocks.First(b => b.ij.SequenceEqual(new[] { 10, 16 })); } }

		static bool Shown(string name) { return UnityEngine.Object.FindObjectsOfType<Renderer>().Any(r => r.enabled && r.gameObject.name == name); }

		const string DragMainIntoBlocker = "drag 360 400 360 640";
		const string DriveMainOut = "drag 360 400 360 760";

		[Fact]
		public void TheLevelLoadsWithItsCarsSeasonAndLabels()
		{
			Open(1, 2);

			string shown = Run("show");
			Assert.Equal(2, Constructor.instance.levelNumber);
			Assert.Equal(7, Grid.instance.blocks.Count);
			Assert.Equal(new[] { 13, 14 }, Main.ij);
			Assert.Equal(7, Constructor.instance.cars.Count);
			Assert.True(Seasons.instance.poolSummer.activeSelf);
			Assert.False(Seasons.instance.railingsWinter.activeSelf);
			Assert.Contains("Label \"2\" at x=600 y=480", shown);
			Assert.Contains("Label \"0\" at x=600 y=280", shown);
			Assert.Contains("Label \"0:00\" at x=600 y=680", shown);
			Assert.Contains("MainBlock0 at x=322 y=320 w=76 h=160", shown);
		}

		// A drag moves the car along its axis until the next car or the board's edge, snaps it
		// and counts one move; a drag across its axis or against a car moves nothing, and a tap off
		// the cars selects none.
		[Fact]
		public void ADraggedCarStopsAtTheNextCarOrTheEdgeAndCountsOneMove()
		{
			Open(1, 2);

			Run(DragMainIntoBlocker);
			Assert.Equal(new[] { 14, 15 }, Main.ij);
			Assert.Single(Grid.instance.moves);
			Assert.Equal(1f, Grid.instance.moves[0].vector, 3);
			Assert.Equal(Grid.STATE.Running, Grid.instance.state);

			Run("drag 360 480 300 480", "drag 400 600 340 600", "drag 120 280 120 400");
			Assert.Equal(new[] { 14, 15 }, Main.ij);
			Assert.Equal(new[] { 10, 16 }, Blocker.ij);
			Assert.Single(Grid.instance.moves);

			Run("drag 360 480 360 200");
			Assert.Equal(new[] { 12, 13 }, Main.ij);
			Assert.Equal(2, Grid.instance.moves.Count);

			// A finger that moves a quarter cell and then rests moves the car no further: on
			// release it snaps back, with no move.
			Touch(TouchPhase.Began, 320);
			Touch(TouchPhase.Moved, 340);
			for (int i = 0; i < 10; i++) Touch(TouchPhase.Stationary, 340);
			Touch(TouchPhase.Ended, 340);
			Assert.Equal(new[] { 12, 13 }, Main.ij);
			Assert.Equal(2, Grid.instance.moves.Count);
		}

		// One frame with the first finger at screen point (x, y), in this phase.
		void Touch(TouchPhase phase, float y, float x = 360)
		{
			Host.SetTouches(new UnityEngine.Touch { phase = phase, position = new Vector2(x, 960 - y) });
			Run("wait 0");
		}

		// Done-when route: hint, then the main car out; the result screen shows two stars (a hint
		// was used), the score, the record, and the next level is unlocked; next opens level 3.
		[Fact]
		public void AWinShowsTheResultScreenAndNextOpensTheNextLevel()
		{
			QualeNix.PlayerPrefs.SetInt("LevelManager_LastUnlockedLevel_Group_1", 2);
			Open(1, 2);

			Run("tap 32 576", DriveMainOut, "wait 2");
			Assert.Equal(Grid.STATE.Finished, Grid.instance.state);
			Assert.True(QualeNix.LevelCompleted.instance);
			Assert.Equal(2, QualeNix.LevelCompleted.stars);
			float p = Math.Max(17.23f, Grid.instance.moves.Count * Grid.instance.gameTimeDuration);
			Assert.Equal((int)(357.5432f + 98765.125f / p) * 10 - 100, QualeNix.LevelCompleted.score);
			Assert.True(Shown("Star 2") && !Shown("Star 3") && Shown("New Record"));
			Assert.Equal(Grid.instance.moves.Count, QualeNix.LevelManager.GetInt("LevelManager_BestScore_Group_1_Level_2_MOVES", -1));
			Assert.Equal(3, QualeNix.LevelManager.GetLastUnlockedLevelInGroup(1));
			Assert.Equal(2, QualeNix.LevelManager.GetStars(1, 2));
			Assert.True(QualeNix.QualatraLevelLogs.instance);

			// A finger dragged across next does nothing; a finger's tap on it goes on.
			Touch(TouchPhase.Began, 640, 320);
			Touch(TouchPhase.Moved, 640, 120);
			Touch(TouchPhase.Moved, 650, 120);
			Run("wait 0.5");
			Assert.Equal(2, Constructor.instance.levelNumber);
			Touch(TouchPhase.Began, 640, 120);
			Touch(TouchPhase.Ended, 640, 120);
			string shown = Run("wait 0.5", "show");
			Assert.Equal(3, Constructor.instance.levelNumber);
			Assert.False(QualeNix.LevelCompleted.instance);
			Assert.Equal(Grid.STATE.Init, Grid.instance.state);
			Assert.Contains("Label \"3\"", shown);
		}

		[Fact]
		public void ReplayOpensTheSameLevelAndShowsTheBestScore()
		{
			Open(1, 2);
			Run("tap 32 576", DriveMainOut, "wait 2");

			string shown = Run("tap 120 480", "wait 0.5", "show");
			Assert.Equal(2, Constructor.instance.levelNumber);
			Assert.Equal(new[] { 13, 14 }, Main.ij);
			Assert.True(Shown("Best Score Panel"));
			Assert.Contains("Label \"1\" at x=600 y=376", shown);
		}

		[Fact]
		public void TheResultScreensMenuAndTheMenuButtonReturnToTheLevelManager()
		{
			Open(1, 2);
			Run("tap 32 576", DriveMainOut, "wait 2");
			Assert.Contains("Loaded scene 2 'TapBox_InApp_Level_Manager'", Run("tap 120 320", "wait 0.5"));
			Assert.True(QualeNix.LevelManager.IsReturnedFromGame());

			QualeNix.LevelManager.SetReturnedFromGame(false);
			Open(1, 2);
			Assert.Contains("Loaded scene 2 'TapBox_InApp_Level_Manager'", Run("tap 32 288", "wait 0.5"));
			Assert.True(QualeNix.LevelManager.IsReturnedFromGame());
		}

		// Without a hint (the win above used one) three stars need 30 s or less, two up to 60 s,
		// slower one. The score falls with moves times seconds.
		[Theory]
		[InlineData(0f, 3)]
		[InlineData(31f, 2)]
		[InlineData(61f, 1)]
		public void StarsAndScoreFollowTheTime(float seconds, int stars)
		{
			Open(1, 2);
			Run("drag 400 600 480 600", "wait " + seconds, DriveMainOut, "wait 2");

			Assert.Equal(stars, QualeNix.LevelCompleted.stars);
			Assert.True(Shown("Star " + stars) && (stars == 3 || !Shown("Star " + (stars + 1))));
			float p = Math.Max(17.23f, Grid.instance.moves.Count * Grid.instance.gameTimeDuration);
			Assert.Equal((int)(357.5432f + 98765.125f / p) * 10, QualeNix.LevelCompleted.score);
		}

		// The hint plays the solver's next move and uses one of the twenty; the right arrow does
		// the same. Once the way is clear the button turns off.
		[Fact]
		public void AHintPlaysTheSolversMoveAndUsesOneHint()
		{
			Open(1, 2);

			Run("key RightArrow");
			Assert.Equal(new[] { 4, 10 }, Grid.instance.blocks.First(b => b.ij.Contains(10) && !b.isMain).ij);
			Assert.Equal(19, SolverButton.instance.limitSolverCounter);
			Assert.Single(Grid.instance.moves);

			Run("tap 32 576");
			Assert.Equal(19, SolverButton.instance.limitSolverCounter);
		}

		[Fact]
		public void UndoTakesBackTheLastMove()
		{
			Open(1, 2);
			Run(DragMainIntoBlocker, "tap 400 600");

			Run("tap 32 480");
			Assert.Equal(new[] { 13, 14 }, Main.ij);
			Assert.Empty(Grid.instance.moves);

			Run("key RightArrow", "key LeftArrow");
			Assert.Equal(new[] { 10, 16 }, Blocker.ij);
			Assert.Empty(Grid.instance.moves);
		}

		[Fact]
		public void RestartReloadsTheLevel()
		{
			Open(1, 2);
			Run(DragMainIntoBlocker, "key RightArrow");

			Run("tap 32 384");
			Assert.Equal(new[] { 13, 14 }, Main.ij);
			Assert.Equal(new[] { 10, 16 }, Blocker.ij);
			Assert.Empty(Grid.instance.moves);
			Assert.Equal(20, SolverButton.instance.limitSolverCounter);
			Assert.Equal(Grid.STATE.Init, Grid.instance.state);
		}

		[Fact]
		public void TheOutlineButtonShowsAndHidesTheCarsOutlines()
		{
			Open(1, 2);
			Assert.DoesNotContain(Constructor.instance.cars, c => c.planeView.enabled);

			Run("tap 32 672");
			Assert.All(Constructor.instance.cars, c => Assert.True(c.planeView.enabled));
			Assert.Equal(Seasons.instance.GetMainPlaneViewColor(), Main.cv.planeView.material.color);

			Run("tap 32 672");
			Assert.DoesNotContain(Constructor.instance.cars, c => c.planeView.enabled);
		}

		// Level 1, once a run: the hand drags the vertical car down and the main car out, then
		// the level reloads without a result screen; the second time there is no hand.
		[Fact]
		public void TheHandShowsTheFirstMoveOnLevelOneOncePerRun()
		{
			Open(1, 1);
			Assert.True(Hand.IsHandEnabled());
			Run("wait 5", DragMainIntoBlocker);
			Assert.False(Shown("Hand"));

			Run("wait 1.5");
			Assert.True(Shown("Hand"));
			Assert.True(Grid.instance.blocks.First(b => !b.isMain).transform.position.y < 1f);

			Run("wait 4");
			Assert.False(Hand.IsHandEnabled());
			Assert.False(QualeNix.LevelCompleted.instance);
			Assert.Equal(new[] { 12, 13 }, Main.ij);
			Assert.Equal(new[] { 9, 15 }, Grid.instance.blocks.First(b => !b.isMain).ij);

			player.Start("TapBox_InApp_Game");
			Assert.False(Hand.IsHandEnabled());
		}

		// In winter the main car plays its exit animation, the surprise box opens, and its button
		// leads to the result screen. Group 2 level 1 is global level 9, in view 0.
		[Fact]
		public void TheSurpriseBoxOpensAfterAWinterWinAndLeadsToTheResultScreen()
		{
			Open(2, 1);
			Assert.Equal(9, Constructor.instance.levelNumber);
			Assert.True(Seasons.instance.railingsWinter.activeSelf);
			Assert.False(Seasons.instance.poolSummer.activeSelf);
			Assert.StartsWith("Winter", Main.cv.name);
			Assert.NotNull(Main.cv.baby.GetComponent<Animation>());

			for (int i = 0; i < 10; i++) Run("key RightArrow");
			Vector3 from = Camera.main.WorldToScreenPoint(Main.transform.position);
			Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} 620 {1}", from.x, 960 - from.y), "wait 3");
			Assert.True(MagicBoxSurprises.isOpened);
			Assert.False(Shown("MagicBox_Top"));
			Assert.True(Shown("Level Completed Button"));
			Assert.False(QualeNix.LevelCompleted.instance);

			// A drag across spins the box; a tap elsewhere then leaves it as it is.
			Transform box = MagicBoxSurprises.Instance.transform;
			float yaw = box.localRotation.eulerAngles.y;
			Run("drag 200 700 300 700");
			float spun = box.localRotation.eulerAngles.y;
			Assert.NotEqual(yaw, spun, 1);
			Run("tap 500 700");
			Assert.Equal(spun, box.localRotation.eulerAngles.y, 1);

			Run("tap 320 320", "wait 0.5");
			Assert.True(QualeNix.LevelCompleted.instance);
		}

		// The summer scenery's ambient scripts run: the ambulance light blinks, the princess
		// speaks and moves.
		[Fact]
		public void TheSeasonsAmbientScriptsRun()
		{
			Open(1, 2);
			var light = UnityEngine.Object.FindObjectsOfType<AmbulanceLight>().Single();
			bool red = light.redLight.enabled;
			Run("wait 0.6");
			Assert.NotEqual(red, light.redLight.enabled);
			Assert.Contains("Pool Summer ambience", Run("show"));
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<Animation>(), a => a.gameObject.name == "Princess" && a.isPlaying);
		}

		// TestValues' window makes the result screen, for success or failure.
		[Fact]
		public void TestValuesCreatesTheResultScreen()
		{
			Open(1, 2);
			Run("tap 80 50", "wait 0.2");
			Assert.True(QualeNix.LevelCompleted.success);
			Assert.True(Shown("Star 2") && !Shown("Star 3"));

			Run("tap 250 50", "wait 0.2");
			Assert.False(QualeNix.LevelCompleted.success);
			Assert.False(Shown("Star 1"));
			Assert.Equal(5, QualeNix.PlayerPrefs.GetInt("LastLevelPlayed", 0));

			// With no event listener, next loads the chosen scene alone, without reloading this one.
			GameObject.Find("Next Button").GetComponent<QualeNix.NavigationButtons>().gameSingleSceneName = "TapBox_InApp_Level_Manager";
			string next = Run("tap 120 640", "wait 0.1");
			Assert.Contains("Loaded scene 2", next);
			Assert.DoesNotContain("Loaded scene 4", next);
		}

		// ExampleScript's trigger completes the level when the ball falls in: the next level is
		// unlocked and made current, its button shown, the stars stored and the ball gone.
		[Fact]
		public void TheExampleTriggerCompletesTheLevel()
		{
			QualeNix.PlayerPrefs.SetInt("LevelManager_LastUnlockedLevel_Group_1", 2);
			Open(1, 2);
			GameObject ball = GameObject.Find("Ball");
			Run("wait 0.1");
			Assert.False(GameObject.Find("Next Level"));

			// Two balls fall in together: the level advances once.
			GameObject second = UnityEngine.Object.Instantiate(ball);
			ball.transform.position = second.transform.position = GameObject.Find("Example Trigger").transform.position;
			Run("wait 0.1");
			Assert.True(GameObject.Find("Next Level"));
			Assert.False(ball);
			Assert.False(second);
			Assert.Equal(3, QualeNix.LevelManager.GetLastUnlockedLevelInGroup(1));
			Assert.Equal(3, QualeNix.LevelManager.GetCurrentLevelInCurrentGroup());
			Assert.Equal(3, QualeNix.LevelManager.GetStars(1, 2));
		}

		// Winning a group's last level unlocks the next group and moves on to its first level.
		[Fact]
		public void TheLastLevelOfAGroupUnlocksTheNextGroup()
		{
			QualeNix.PlayerPrefs.SetBool("IsComingSoon_Group_2", false);
			QualeNix.PlayerPrefs.SetInt("LevelManager_LastUnlockedLevel_Group_1", 8);
			Open(1, 8);
			Main.transform.position = Exit.instance.transform.position;
			Run("wait 2");

			Assert.True(QualeNix.LevelCompleted.instance);
			Assert.True(QualeNix.LevelManager.IsUnlockedGroup(2));
			Assert.Equal(2, QualeNix.LevelManager.GetCurrentGroup());
			Assert.Equal(1, QualeNix.LevelManager.GetCurrentLevelInCurrentGroup());
		}

		// The solver on level 1: the vertical car goes up one cell and the way is clear.
		[Fact]
		public void TheSolverClearsTheWayOnAKnownBoard()
		{
			Hand.wasStarted = true;
			Open(1, 1);
			Solver.instance.SolveBoard(Grid.instance.blocks);

			Move move = Solver.instance.solutionMoves.Single();
			Assert.False(move.block.isMain);
			Assert.Equal(Grid.instance.cellHeight, move.vector);
		}
	}
}
