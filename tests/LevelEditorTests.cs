using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Example;
using LibXML;
using Qualatra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The constructor's level editor through the example's "Level Editor" scene. The board's cell
	// (row, col) shows at (120 + 80 col, 280 + 80 row); the editor's window sits at the top left.
	public class LevelEditorTests : PlayerTest
	{
		public LevelEditorTests() { PuzzleTests.ResetStatics(); }

		// Opens the editor on the shipped level 1 and waits out the hand's demo of it.
		void Open()
		{
			player.Start("Level Editor");
			player.Run("wait 10");
		}

		static string Cell(int row, int col) { return (120 + 80 * col) + " " + (280 + 80 * row); }

		void Draw(int row1, int col1, int row2, int col2) { player.Run("drag " + Cell(row1, col1) + " " + Cell(row2, col2)); }

		// On a cleared board, a main car over two cells of a row and a car over three of a column.
		void DrawMainAndCar(int mainRow, int mainCol, int carRow, int carCol)
		{
			Tap("DELETE ALL BLOCKS");
			Tap("Is Main");
			Draw(mainRow, mainCol, mainRow, mainCol + 1);
			Tap("Is Main");
			Draw(carRow, carCol, carRow + 2, carCol);
		}

		// Taps the middle of the control that shows this text (a toggle's text after its box).
		void Tap(string text)
		{
			DrawCall c = Host.Drawn.First(d => d.Text == text || d.Kind == "Toggle" && d.Text.Substring(4) == text);
			player.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", c.Rect.x + c.Rect.width / 2, c.Rect.y + c.Rect.height / 2));
		}

		// Types into the editor's first (level number) or second (car-view index) field.
		void Type(int field, string text)
		{
			DrawCall c = Host.Drawn.Where(d => d.Kind.StartsWith("TextField")).ElementAt(field);
			player.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", c.Rect.x + 20, c.Rect.y + 10));
			player.Run("type " + text);
		}

		// Whether the editor shows this text a few frames on, as its action messages show.
		bool Shown(string text)
		{
			player.Run("wait 0.1");
			return Host.Drawn.Any(d => d.Text == text);
		}

		static List<Block> Blocks { get { return Grid.instance.blocks; } }

		// Each block as main or not, its direction and its cells, in board order.
		static string Board()
		{
			return string.Join(" ", Blocks.Select(b => (b.isMain ? "M" : "") + b.direction + ":" + string.Join(",", b.ij)));
		}

		// Cells stay on the board, in one row or column each, and no two blocks share one.
		static void AssertNoOverlaps()
		{
			var taken = new HashSet<int>();
			foreach (Block b in Blocks)
			{
				int step = b.direction == Block.DIRECTION.Horizontal ? 1 : Grid.instance.cols;
				Assert.Equal(b.countCells, b.ij.Count);
				for (int i = 0; i < b.ij.Count; i++)
				{
					Assert.InRange(b.ij[i], 0, Grid.instance.rows * Grid.instance.cols - 1);
					Assert.True(taken.Add(b.ij[i]), "cell " + b.ij[i] + " taken twice: " + Board());
					if (i > 0) Assert.Equal(b.ij[i - 1] + step, b.ij[i]);
				}
				if (step == 1) Assert.Equal(b.ij[0] / Grid.instance.cols, b.ij[b.ij.Count - 1] / Grid.instance.cols);
			}
		}

		[Fact]
		public void ALineOverTwoOrThreeCellsMakesACarThere()
		{
			Open();
			Tap("DELETE ALL BLOCKS");
			Tap("Is Main");

			// While the line from cell (2, 3) to (2, 4) is held it shows through the Vectrosity
			// stand-in.
			Host.MoveMouse(360, 440);
			Host.SetMouseButton(0, true);
			player.Run("wait 0.1");
			Host.MoveMouse(440, 440);
			player.Run("wait 0.1");
			Assert.NotNull(GameObject.Find("LINE_CONSTRUCTOR_DRAW"));
			Host.SetMouseButton(0, false);
			player.Run("wait 0.1");
			Assert.Null(GameObject.Find("LINE_CONSTRUCTOR_DRAW"));

			Tap("Is Main");
			Draw(1, 5, 3, 5);
			// One cell, or a line that bends, makes no car.
			player.Run("tap " + Cell(5, 0));
			Draw(4, 1, 5, 2);

			Assert.Equal("MHorizontal:15,16 Vertical:11,17,23", Board());
			Assert.All(Blocks, b => Assert.NotNull(Constructor.instance.FindCarByBlock(b)));
			Assert.True(Shown("Success: block created !"));
		}

		[Fact]
		public void DeleteButtonsRemoveTheTouchedCarAndThenAll()
		{
			Open();
			Draw(4, 3, 4, 4);
			Assert.Equal(3, Blocks.Count);

			// A tap on the car, once it stands on its block, touches the block.
			player.Run("wait 0.1");
			player.Run("tap " + Cell(4, 3));
			Tap("DELETE LAST TOUCHED BLOCK");
			Assert.Equal(2, Blocks.Count);
			Assert.DoesNotContain(Blocks, b => b.ij.Contains(27));

			Tap("DELETE ALL BLOCKS");
			Assert.Empty(Blocks);
			Assert.Empty(Constructor.instance.cars);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Block>());
		}

		[Fact]
		public void CameraTogglesTurnTheView()
		{
			Open();
			Transform blocksCamera = Grid.instance.blocksCameraGameObject.transform;
			Assert.Equal(ModelView.VIEW_TYPE.Right, Grid.instance.cameraOrientation);

			Tap("Camera UP");
			Assert.Equal(ModelView.VIEW_TYPE.Up, Grid.instance.cameraOrientation);
			Assert.Equal(270f, blocksCamera.eulerAngles.z, 2);
			Tap("Camera LEFT");
			Assert.Equal(ModelView.VIEW_TYPE.Left, Grid.instance.cameraOrientation);
			Assert.Equal(180f, blocksCamera.eulerAngles.z, 2);

			// Only the chosen view stays ticked.
			Assert.True(Shown("[x] Camera LEFT"));
			Assert.Equal(new[] { "[ ] Camera UP", "[ ] Camera RIGHT", "[ ] Camera DOWN", "[x] Camera LEFT" },
				Host.Drawn.Where(d => d.Kind == "Toggle" && d.Text.Contains("Camera")).Select(d => d.Text));
		}

		[Fact]
		public void TheLevelNumberAndCarViewIndexTakeTypedValues()
		{
			Open();
			Type(0, "12");
			Type(1, "3");
			Assert.Equal(12, Constructor.instance.levelNumber);
			Assert.Equal(3, Constructor.instance.carViewIndex);

			// Text that is no number keeps the old value; the level number is at least 1.
			Type(0, "x");
			Assert.Equal(12, Constructor.instance.levelNumber);
			Type(0, "-4");
			Assert.Equal(1, Constructor.instance.levelNumber);
		}

		[Fact]
		public void GenerateMakesASolvableBoardAndShuffleScramblesIt()
		{
			Open();
			Tap("GENERATE BLOCKS");
			Assert.NotEmpty(Blocks);
			AssertNoOverlaps();
			Tap("CLEAR TARGETs for SOLVER");
			Solver.instance.SolveBoard(Blocks);
			Assert.True(Solver.isSolved);

			// Shuffled, each car keeps its row or column but the board changes. A random shuffle
			// may by chance leave a board as it was, so up to three are tried, on five cars or more.
			while (Blocks.Count < 5) Tap("GENERATE BLOCKS");
			Func<string> lines = () => string.Join(" ", Blocks.Select(b => b.direction == Block.DIRECTION.Horizontal ? "row " + b.ij[0] / 6 : "col " + b.ij[0] % 6));
			string generated = Board(), generatedLines = lines();
			for (int i = 0; i < 3 && Board() == generated; i++) Tap("SHUFFLE BLOCKS");
			Assert.NotEqual(generated, Board());
			Assert.Equal(generatedLines, lines());
			AssertNoOverlaps();

			// With only the current level stored, generate picks it: its targets stay, with the
			// board the generate saves.
			GameStateData.instance.myData.ls.RemoveAll(l => l.lN != 1);
			Tap("CLEAR TARGETs for SOLVER");
			Tap("SAVE TARGET for SOLVER");
			Tap("GENERATE BLOCKS");
			Assert.True(Shown("Count Solver Targets: 2"));
		}

		[Fact]
		public void ASavedLevelLoadsInALaterRunUntilItIsDeleted()
		{
			Open();
			DrawMainAndCar(2, 3, 1, 5);
			Draw(4, 3, 4, 4);
			string drawn = Board();
			Type(0, "50");
			Tap("SAVE LEVEL");
			Assert.True(Shown("Success: Level Saved !"));

			player = new Player(output, data);
			Open();
			Type(0, "50");
			Tap("LOAD LEVEL");
			Assert.Equal(drawn, Board());

			Tap("DELETE LEVEL");
			Assert.True(Shown("Success: Level Deleted !"));
			Assert.Empty(Blocks);
			Tap("LOAD LEVEL");
			Assert.True(Shown("Level not found !"));
			Assert.Empty(Blocks);
		}

		[Fact]
		public void PrevAndNextLoadTheNeighbouringLevels()
		{
			Open();
			string first = Board();
			Tap("NEXT LEVEL");
			Assert.Equal(2, Constructor.instance.levelNumber);
			string second = Board();
			Assert.NotEqual(first, second);
			Tap("PREV LEVEL");
			Assert.Equal(first, Board());
			// Below level 1 it stays at 1.
			Tap("PREV LEVEL");
			Assert.Equal(1, Constructor.instance.levelNumber);
		}

		[Fact]
		public void SolverTargetsAreSavedCountedClearedAndSteerTheHint()
		{
			// A main car on row 2 at columns 0-1 and a car over rows 0-2 of column 3: the way out
			// takes three moves of that car down. The target is the main car a cell to the right.
			Open();
			DrawMainAndCar(2, 0, 0, 3);
			Type(0, "60");
			Tap("SAVE LEVEL");
			player.Run("wait 0.1");
			player.Run("drag " + Cell(2, 1) + " " + Cell(2, 2));
			Assert.Equal(new[] { 13, 14 }, Blocks[0].ij);
			Tap("SAVE TARGET for SOLVER");
			Assert.True(Shown("Count Solver Targets: 1"));
			player.Run("drag " + Cell(2, 2) + " " + Cell(2, 1));

			// Loaded again, as in a later run, the hint moves the main car to the target, not the
			// other car down.
			Tap("LOAD LEVEL");
			player.Run("key RightArrow");
			Assert.Equal("MHorizontal:13,14 Vertical:3,9,15", Board());

			Tap("CLEAR TARGETs for SOLVER");
			Assert.True(Shown("Count Solver Targets: 0"));
			GameStateData.instance.LoadData();
			Assert.Empty(GameStateData.instance.myData.ls.First(l => l.lN == 60).tBS);
		}

		[Fact]
		public void TheGeneratorsRandomBoardsHaveNoOverlapsAndCanBeSolved()
		{
			Open();
			var rows = new SortedSet<int>();
			var cols = new SortedSet<int>();
			// Boards are random: generate until cars have stood on eleven rows and columns, or 100.
			for (int i = 0; i < 100 && rows.Count + cols.Count < 11; i++)
			{
				LevelGenerator.GenerateBlocks(false);
				AssertNoOverlaps();
				Solver.instance.SolveBoard(Blocks);
				Assert.True(Solver.isSolved, Board());
				foreach (Block b in Blocks.Where(b => !b.isMain))
					if (b.direction == Block.DIRECTION.Horizontal) rows.Add(b.ij[0] / 6);
					else cols.Add(b.ij[0] % 6);
			}
			// Cars stand on every row but the exit row (2) and on every column.
			Assert.Equal(new[] { 0, 1, 3, 4, 5 }, rows);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, cols);
		}
	}
}
