/*
 * Builds a new puzzle on Grid.instance and scrambles it. CreateRandomBlocks either copies the
 * target boards of a random stored level onto the current level number or places blocks line by
 * line under per-row and per-column capacity limits; ShuffleBlocks then applies about a hundred
 * thousand random single-cell moves, each checked by IsIndexEmpty against every block's cells.
 * Cell indices are row-major, so row = index / cols and column = index % cols, and the static
 * candidate lists are rebuilt on each random generation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Qualatra
{
	public class LevelGenerator : MonoBehaviour 
	{
		public static LevelGenerator instance;

		/// <summary>
		/// Scratch target cell shared by MoveBlock calls.
		/// </summary>
		static int targetIndex;
		/// <summary>
		/// Candidate columns and rows, counted from 0, that can still take a block; each is paired
		/// by position with a remaining capacity in the matching Count list.
		/// </summary>
		static List<int> emptyVerticals;
		static List<int> emptyHorizonts;
		static List<int> emptyVerticalsCount;
		static List<int> emptyHorizontsCount;
		
		private void Awake()
		{
			instance = this;
			emptyHorizonts = new List<int>();
			emptyVerticals = new List<int>();
			emptyHorizontsCount = new List<int>();
			emptyVerticalsCount = new List<int>();
		}

		public static void GenerateBlocks(bool fromStoredLevel)
		{
			CreateRandomBlocks (fromStoredLevel);

			// Integer Random.Range excludes its maximum, so 2 to 6 shuffle passes run.
			int passes = Random.Range (2, 7);
			for(int i = 0; i < passes; i++)
			{
				ShuffleBlocks ();
			}
		}

		/// <summary>
		/// With fromStoredLevel, this copies the target boards of a random stored level onto the current
		/// level number. Otherwise it places a main block plus up to 17 random 2- or 3-cell blocks.
		/// </summary>
		public static void CreateRandomBlocks(bool fromStoredLevel)
		{
			if(null == Grid.instance || null == Grid.instance.blocks)
				return;

			// Existing blocks are destroyed and the ID counter reset before any new block is
			// created.
			if(0 < Grid.instance.blocks.Count)
			{
				foreach (Block b in Grid.instance.blocks) 
				{
					GameObject.DestroyImmediate(b.gameObject);
				}
				Grid.instance.blocks.Clear();
			}

			Block.lastID = 0;

			if(fromStoredLevel)
			{
				// Distinct level numbers across the stored level data; the pick below needs at
				// least one stored level.
				List<int> uniqueLN = new List<int>();
				foreach(LibXML.MD.LD ld in LibXML.GameStateData.instance.myData.ls)
				{
					if(!uniqueLN.Contains(ld.lN))
						uniqueLN.Add(ld.lN);
				}

				int currLN = Constructor.instance.levelNumber;
				int randomLN = uniqueLN[Random.Range(0, uniqueLN.Count)];

				// LoadLevel gets the picked number, then levelNumber is restored so the save and
				// the copy below target the current level.
				Constructor.instance.LoadLevel (randomLN);
				Constructor.instance.levelNumber = currLN;
				LibXML.GameStateData.instance.SaveTargetBoardsSolver (currLN);
				LibXML.GameStateData.instance.SaveData ();

				foreach(LibXML.MD.LD ld in LibXML.GameStateData.instance.myData.ls)
				{
					if(randomLN == ld.lN)
					{
						foreach(LibXML.MD.LD ldCurr in LibXML.GameStateData.instance.myData.ls)
						{
							if(currLN == ldCurr.lN)
							{
								// A copy, since the picked level may be the current one itself.
								List<int[]> tBS = new List<int[]> (ld.tBS);
								ldCurr.tBS.Clear ();
								ldCurr.tBS.AddRange (tBS);
								break;
							}
						}
						break;
					}
				}
			}
			else
			{
				foreach(LibXML.MD.LD ld in LibXML.GameStateData.instance.myData.ls)
				{
					if(Constructor.instance.levelNumber == ld.lN)
					{
						ld.tBS.Clear ();
						break;
					}
				}
				emptyHorizonts.Clear ();
				emptyHorizontsCount.Clear ();
				emptyVerticals.Clear ();
				emptyVerticalsCount.Clear ();
				// Every row except the exit row, and every column, starts with capacity 2.
				for (int i = 0; i < Grid.instance.rows; i++) 
				{
					if (i == Exit.instance.rowIndex)
						continue;
					emptyHorizonts.Add (i);
					emptyHorizontsCount.Add (2);
				}
				for (int j = 0; j < Grid.instance.cols; j++) 
				{
					emptyVerticals.Add (j);
					emptyVerticalsCount.Add (2);
				}
				// The main block goes in first; its last argument is the cell index three from the
				// end of the exit row, e.g. 15 for rowIndex 2 and 6 columns.
				Constructor.instance.CreateNewObject (true, true, 2, (((Exit.instance.rowIndex + 1) * Grid.instance.cols) - 3));

				int countBlocks = 17;
				for (int i = 0; i < countBlocks; i++) 
				{
					// len is 2 or 3, since the upper bound is exclusive.
					int len = Random.Range (2, 4);
					bool isVert = Random.Range (1, 1234) % 2 == 1;
					
					// Ends generation early when no line has capacity left, even before 17 blocks
					// exist.
					if (emptyVerticals.Count == 0 && emptyHorizonts.Count == 0)
						return;
					
					// Falls back to the other orientation when the chosen one has no lines left.
					if (isVert && emptyVerticals.Count == 0)
						isVert = false;
					if (!isVert && emptyHorizonts.Count == 0)
						isVert = true;

					if (isVert)
					{
						int index = Random.Range (0, emptyVerticals.Count);
						// Constructor.ij counts columns (and rows) from 1; the lists count them from 0.
						Constructor.instance.ij = emptyVerticals [index] + 1;
						// A 3-cell block is kept only on an untouched line and uses it up;
						// otherwise it is cut to 2 cells and spends one unit, so a line holds at
						// most one 3-cell or two 2-cell blocks.
						if (3 == len && 2 == emptyVerticalsCount [index]) 
						{
							emptyVerticals.RemoveAt (index);
							emptyVerticalsCount.RemoveAt (index);
						}
						else
						{
							len = 2;
							emptyVerticalsCount [index]--;
							if (0 == emptyVerticalsCount [index]) 
							{
								emptyVerticals.RemoveAt (index);
								emptyVerticalsCount.RemoveAt (index);
							}
						}
					}
					else
					{
						int index = Random.Range (0, emptyHorizonts.Count);
						Constructor.instance.ij = emptyHorizonts [index] + 1;
						if (3 == len && 2 == emptyHorizontsCount[index])
						{
							emptyHorizonts.RemoveAt (index);
							emptyHorizontsCount.RemoveAt (index);
						}
						else 
						{
							len = 2;
							emptyHorizontsCount [index]--;
							if (0 == emptyHorizontsCount [index])
							{
								emptyHorizonts.RemoveAt (index);
								emptyHorizontsCount.RemoveAt (index);
							}
						}
					}

					// Horizontal is passed as !isVert; the block's resulting cells come back in
					// b.ij.
					Block b = Constructor.instance.CreateNewObject (false, !isVert, len, -1);

					// Sorted so ij[0] is the top or leftmost cell, which the bounds checks here
					// and MoveBlock rely on.
					b.ij.Sort();
					if (isVert)
					{
						// Rejects vertical blocks that start too low: with 6 rows and a 3-cell
						// block, start rows 2 and up are removed. i-- retries, but the line's
						// capacity is already spent, so the lists keep shrinking and the empty
						// check above ends the loop.
						if((b.ij[0] / Grid.instance.cols) >= (Grid.instance.rows - b.countCells - 1))
						{
							Grid.instance.blocks.Remove (b);
							GameObject.DestroyImmediate (b.gameObject);
							i--;
						}
					}
					else
					{
						// Same test for columns; horizontal blocks in the exit row are removed as
						// well.
						if((b.ij[0] % Grid.instance.cols) >= (Grid.instance.cols - b.countCells - 1))
						{
							Grid.instance.blocks.Remove (b);
							GameObject.DestroyImmediate (b.gameObject);
							i--;
						}
						else if((b.ij[0] / Grid.instance.cols) == Exit.instance.rowIndex)
						{
							Grid.instance.blocks.Remove (b);
							GameObject.DestroyImmediate (b.gameObject);
							i--;
						}
					}
				}
			}

		}

		public static void ShuffleBlocks()
		{
			if(null == Grid.instance || null == Grid.instance.blocks || 0 == Grid.instance.blocks.Count)
				return;

			// Between 90000 and 109999 moves on randomly chosen blocks; afterwards the move list
			// is cleared and the solver is flagged to run.
			int moveCount = Random.Range (90000, 110000);
			for(int i = 0; i < moveCount; i++)
			{
				MoveBlock (Grid.instance.blocks [Random.Range(0, Grid.instance.blocks.Count)]);
			}
			Grid.instance.moves.Clear ();
			SolverButton.instance.needToSolve = true;
		}

		public static void MoveBlock (Block b)
		{
			// Tries one step in a random direction along the block's axis and leaves it in place
			// if the target is taken or off the board; the transform shifts one cell and each ij
			// entry by 1 or by cols, which keeps ij ascending.
			if(Block.DIRECTION.Horizontal == b.direction)
			{
				bool isLeft = Random.Range (1, 1234) % 2 == 0;
				if(isLeft)
				{ 	
					targetIndex = b.ij [0] - 1;
					// The modulo test stops a leftward step wrapping to the previous row: with 6
					// columns a block on 12 and 13 targets 11, column 5, so it stays put.
					if (0 <= targetIndex && Grid.instance.cols - 1 != (targetIndex % Grid.instance.cols) && IsIndexEmpty(targetIndex))
					{
						b.transform.position = new Vector3 (b.transform.position.x - Grid.instance.cellWidth, b.transform.position.y, b.transform.position.z);
						for(int i = 0; i < b.ij.Count; i++)
						{
							b.ij [i] -= 1;
						}
					}
				}
				else
				{
					targetIndex = b.ij [b.ij.Count - 1] + 1;
					// The main block never steps into the exit row's last cell, e.g. 17 for
					// rowIndex 2 and 6 columns.
					if (b.isMain && targetIndex == (((Exit.instance.rowIndex + 1) * Grid.instance.cols) - 1))
						return;
					// A target in column 0 would mean wrapping onto the next row.
					if (0 != (targetIndex % Grid.instance.cols) && IsIndexEmpty(targetIndex))
					{
						b.transform.position = new Vector3 (b.transform.position.x + Grid.instance.cellWidth, b.transform.position.y, b.transform.position.z);
						for(int i = 0; i < b.ij.Count; i++)
						{
							b.ij [i] += 1;
						}
					}
				}
			}
			else
			{
				bool isUp = Random.Range (1, 1234) % 2 == 0;
				if(isUp)
				{
					targetIndex = b.ij [0] - Grid.instance.cols;
					if (0 <= targetIndex && IsIndexEmpty(targetIndex))
					{
						b.transform.position = new Vector3 (b.transform.position.x, b.transform.position.y + Grid.instance.cellHeight, b.transform.position.z);
						for(int i = 0; i < b.ij.Count; i++)
						{
							b.ij [i] -= Grid.instance.cols;
						}
					}
				}
				else
				{
					targetIndex = b.ij [b.ij.Count - 1] + Grid.instance.cols;
					if (targetIndex < (Grid.instance.rows * Grid.instance.cols) && IsIndexEmpty(targetIndex))
					{
						b.transform.position = new Vector3 (b.transform.position.x, b.transform.position.y - Grid.instance.cellHeight, b.transform.position.z);
						for(int i = 0; i < b.ij.Count; i++)
						{
							b.ij [i] += Grid.instance.cols;
						}
					}
				}
			}
		}

		/// <summary>
		/// Linear scan over all block cells; indices outside 0 to rows × cols − 1 count as
		/// occupied.
		/// </summary>
		public static bool IsIndexEmpty(int index)
		{
			if(0 > index || Grid.instance.rows * Grid.instance.cols <= index)
				return false;

			foreach (Block b in Grid.instance.blocks) 
			{
				foreach(int i in b.ij)
				{
					if(index == i)
						return false;
				}
			}

			return true;
		}
	}
}
