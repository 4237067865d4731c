/*
 * Finds a move sequence for the current grid by breadth-first search over flattened board
 * snapshots. GetBoard must run first: it fills a row-major int array (-1 empty, otherwise block
 * id), records vertical blocks with their column and horizontal blocks with their row, and picks
 * the level's data entry. The copy, compare and move helpers all depend on the sizes and arrays it
 * sets. Each expansion tries a one-cell shift of every block in both directions and logs the child
 * board, parent board, block id and direction in four parallel lists. The solution trace walks
 * these lists back from the goal to fill solutionMoves. Boards equal to the level's stored target
 * boards (tBS) act as checkpoints that reset the visited set. While isEnabled, LateUpdate queues
 * each block's id as debug text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Qualatra {
    public class Solver : MonoBehaviour {

        public static Solver instance;
        /// <summary>
        /// Static result flag: SolveBoard resets it on entry and sets it when a goal or target
        /// board is reached. It stays false if the queue empties without one.
        /// </summary>
        public static bool isSolved;
        public long timer;
        public long timer2;
        public long timer3;
        public long timer4;
        public long timer5;
        public long timer6;
        public long sum;
        public long sum3;
        public long sum4;
        public long sum5;
        public long sum6;
        /// <summary>
        /// Filled by the trace from the goal back toward the start, so the first entry is the last
        /// move to play.
        /// </summary>
        public List<Move> solutionMoves;
        /// <summary>
        /// Position in the level's target boards (tBS) where the next match search begins; GetBoard
        /// resets it to 0.
        /// </summary>
        public int currentIndex;
        public bool isEnabled = true;

        private int countVerticals, countHorizonts;
        /// <summary>
        /// Shared by the move methods and the solution trace; each reads it only right after
        /// setting it.
        /// </summary>
        private int index;
        private int countSize, gridCols, gridRows, exitRowIndex;
        /// <summary>
        /// Counts comparisons against visited during one SolveBoard call; the early return after a
        /// solution depends on it being above 0.
        /// </summary>
        private int counterDebug;
        private int[] currBoard;
        private int[] verticals, horizonts, rowsHorizonts, colsVerticals;
        /// <summary>
        /// The prevMoves lists are parallel: entry k holds a reached board, its parent, the moved
        /// block id and the direction (1 up, -1 down, -2 left, 2 right). Entry 0 is the start, with
        /// a null parent, id -1 and direction 0.
        /// </summary>
        private List<int[]> prevMovesBoard;
        private List<int[]> prevMovesPrevBoard;
        /// <summary>
        /// visited holds boards expanded since the last target match; visitedTargets holds the
        /// target boards already reached, and boards equal to them are skipped afterward.
        /// </summary>
        private List<int[]> visited, queue, visitedTargets;
        private List<int> prevMovesBlockId;
        private List<int> prevMovesDirection;
        private List<int> verticalsList, horizontsList, rowsList, colsList;
        private LibXML.MD.LD currLevelData;

        void Awake () {
            
            instance = this;
            solutionMoves = new List<Move> ();
            prevMovesBoard = new List<int[]> ();
            prevMovesPrevBoard = new List<int[]> ();
            visited = new List<int[]> ();
            queue = new List<int[]> ();
            visitedTargets = new List<int[]> ();
            prevMovesBlockId = new List<int> ();
            prevMovesDirection = new List<int> ();
            verticalsList = new List<int> ();
            horizontsList = new List<int> ();
            rowsList = new List<int> ();
            colsList = new List<int> ();

        }

        void LateUpdate () {

            if (isEnabled) {
                DrawDebugSolverNumbers ();
            }

        }

        /// <summary>
        /// Appends one entry per block to each of TextGui's six lists, so they stay aligned by
        /// position; the label shows the block id at a third of the base font size.
        /// </summary>
        private void DrawDebugSolverNumbers () {

            foreach (Block block in Grid.instance.blocks) {
                LibTools.TextGui.instance.cameras.Add (null);
                LibTools.TextGui.instance.alignments.Add (TextAnchor.MiddleCenter);
                LibTools.TextGui.instance.fontSizes.Add ((int)(LibTools.TextGui.instance.fontSize * 0.33f));
                LibTools.TextGui.instance.colors.Add (Color.blue);
                LibTools.TextGui.instance.labels.Add ("id = " + block.id);
                LibTools.TextGui.instance.positions.Add (new Vector2 (block.transform.position.x, block.transform.position.y));
            }

        }

        public int[] GetBoard (List<Block> list) {

            verticalsList.Clear ();
            horizontsList.Clear ();
            rowsList.Clear ();
            colsList.Clear ();

            gridRows = Grid.instance.rows;
            gridCols = Grid.instance.cols;
            countSize = gridRows * gridCols;
            exitRowIndex = Exit.instance.rowIndex;
            // Cell (r,c) is at r*cols+c; e.g. with 6 columns, row 2 column 3 is cell 15.
            int[] paramBoard = new int[countSize];

            //fill in all cells with -1
            for (int i = 0; i < countSize; i++) {
                paramBoard [i] = -1;
            }

            //fill in the vehicles ID into board
            foreach (Block block in list) {

                if (block.direction == Block.DIRECTION.Vertical) {
                    verticalsList.Add (block.id);
                    // A vertical block's column is its first cell modulo cols, and a horizontal
                    // block's row is its first cell divided by cols; e.g. cell 15 with 6 columns
                    // gives column 3 and row 2.
                    colsList.Add (block.ij[0] % gridCols);
                } else {
                    horizontsList.Add (block.id);
                    rowsList.Add (block.ij[0] / gridCols);
                }

                foreach (int ij in block.ij) {
                    paramBoard [ij] = block.id;
                }

            }

            //get current levelData
            foreach (LibXML.MD.LD levelData in LibXML.GameStateData.instance.myData.ls) {

                // Takes the first level data whose lN equals Constructor's level number; if none
                // matches, currLevelData keeps its previous value.
                if (levelData.lN != Constructor.instance.levelNumber) continue;

                currLevelData = levelData;

                break;

            }

            //convert to arrays
            verticals = verticalsList.ToArray ();
            horizonts = horizontsList.ToArray ();
            rowsHorizonts = rowsList.ToArray ();
            colsVerticals = colsList.ToArray ();
            countVerticals = verticalsList.Count;
            countHorizonts = horizontsList.Count;
            currentIndex = 0;

            return paramBoard;

        }

        /// <summary>
        /// Copies only countSize cells, so GetBoard must have run for the current grid.
        /// </summary>
        public int[] CopyBoard (int[] brd) {
            int[] newBrd = new int[countSize];
            for (int i = 0; i < countSize; i++) {
                newBrd [i] = brd [i];
            }
            return newBrd;
        }

        public bool AreBoardsEqual (int[] b1, int[] b2) {
            for (int i = 0; i < countSize; i++) {
                if (b1 [i] != b2 [i]) return false;
            }
            return true;
        }

        //breadth-first search
        public void SolveBoard (List<Block> blocks) {

            sum = 0L;
            sum3 = 0L;
            sum4 = 0L;
            sum5 = 0L;
            sum6 = 0L;
            isSolved = false;
            prevMovesBoard.Clear ();
            prevMovesPrevBoard.Clear ();
            visited.Clear ();
            queue.Clear ();
            visitedTargets.Clear ();
            prevMovesBlockId.Clear ();
            prevMovesDirection.Clear ();
            currBoard = GetBoard (blocks);
            // Seeds the parallel lists with the start board, the root where the trace stops.
            prevMovesPrevBoard.Add (null);
            prevMovesBoard.Add (currBoard);
            prevMovesBlockId.Add (-1);
            prevMovesDirection.Add (0);
            queue.Add (currBoard);
            counterDebug = 0;

            while (queue.Count > 0) {
                currBoard = queue [0];
                // Taking from the front of the list gives first-in, first-out order.
                queue.RemoveAt (0);

                bool IsVisited = false;
                foreach (int[] visitedBoard in visitedTargets) {
                    if (AreBoardsEqual (currBoard, visitedBoard)) {
                        IsVisited = true;
                        break;
                    }
                }

                isSolved = false;
                // A board matching a target at or after currentIndex becomes a checkpoint: visited
                // is cleared, targets 0 to i are marked as reached, and the board counts as
                // solved.
                if (!IsVisited && !(null == currLevelData.tBS)) {
                    for (int i = currentIndex; i < currLevelData.tBS.Count; i++) {

                        if (AreBoardsEqual (currBoard, currLevelData.tBS [i])) {

                            currentIndex = i;
                            visited.Clear ();
                            visitedTargets.Clear ();
                            for (int j = 0; j <= i; j++) {
                                visitedTargets.Add (currLevelData.tBS [j]);
                            }
                            isSolved = true;
                            break;
                        }

                    }
                }

                // Linear scan, and counterDebug counts every comparison made here.
                if ((!IsVisited) && (!isSolved)) {

                    for (int i = 0; i < visited.Count; i++) {
                        counterDebug += 1;
                        if (AreBoardsEqual (currBoard, visited [i])) {

                            IsVisited = true;
                            break;
                        }
                    }

                }

                if (IsVisited) continue;

                if (!isSolved) visited.Add (currBoard);

                //check if solved
                if (!isSolved) {

                    isSolved = true;

                    // Scans the exit row from the right edge down to column 2. An id above 0
                    // blocks the exit, block 0 ends the scan as solved, and -1 continues; e.g.
                    // with 6 columns, cells 5, 4, 3 holding -1, -1, 0 count as solved. If every
                    // scanned cell is empty, isSolved stays true.
                    for (int col = gridCols - 1; col > 1; col--) {
                        if (currBoard [(exitRowIndex * gridCols) + col] > 0) {

                            isSolved = false;
                            break;
                        } else if (currBoard [(exitRowIndex * gridCols) + col] == 0) {
                            break;
                        }
                    }

                }

                //if solution found
                if (isSolved) {

                    solutionMoves.Clear ();

                    while (true) {

                        index = -1;

                        // Finds the first log entry for this board; on the next pass, its parent
                        // board is looked up the same way.
                        for (int a = 0; a < prevMovesBoard.Count; a++) {
                            if (!AreBoardsEqual (currBoard, prevMovesBoard [a])) continue;
                            index = a;
                            break;
                        }

                        if (index < 0) break;

                        // Stops at the root entry.
                        if ((prevMovesBlockId [index] == -1) || (prevMovesDirection [index] == 0) || (null == prevMovesPrevBoard [index])) break;

                        //add current move to solution
                        //1://get current level block
                        foreach (Block block in Grid.instance.blocks) {
                            //2://check if correct block
                            if (block.id != prevMovesBlockId [index]) continue;

                            //3://fill move details
                            Move move = new Move ();
                            if (block.direction == Block.DIRECTION.Vertical) {
                                // The direction's sign becomes the move's sign, scaled by one
                                // cell: up (1) and right (2) are positive, down (-1) and left (-2)
                                // are negative.
                                move.vector = Mathf.Sign (prevMovesDirection [index]) * Grid.instance.cellHeight;
                            } else {
                                move.vector = Mathf.Sign (prevMovesDirection [index]) * Grid.instance.cellWidth;
                            }
                            move.block = block;

                            //4://add move
                            solutionMoves.Add (move);

                            //5://set current board to its previous board
                            currBoard = prevMovesPrevBoard [index];

                            break;
                        }

                    }

                    // The search ends here once any visited comparison has been made. Only while
                    // counterDebug is still 0, as when the start board itself matches a target,
                    // does currentIndex advance and the search go on.
                    if (0 < counterDebug) {
                        return;
                    }

                    currentIndex += 1;
                }

                // Every vertical block, then every horizontal one, is tried both ways; with
                // recursive false, each call adds at most one child board.
                for (int i = countVerticals - 1; i >= 0; i -= 1) {
                    MoveUp (currBoard, i, false);
                    MoveDown (currBoard, i, false);
                }

                for (int i = countHorizonts - 1; i >= 0; i -= 1) {
                    MoveLeft (currBoard, i, false);
                    MoveRight (currBoard, i, false);
                }
            }

            if (!isSolved) {
                Debug.Log ("Cannot Solve :(");
            }

        }

        //move current vehicle up as much as possible
        private void MoveUp (int[] paramBoard, int i, bool recursive) {

            //ensure no adjacent cell (duplicates) but cell not overlap exit cell
            for (int row = 0; row < gridRows - 2; row++) {
                // Looks for the empty cell just above the block's top, from row 0 to row rows-3;
                // e.g. 6 rows searches rows 0 to 3.
                index = (row * gridCols) + colsVerticals [i];
                if (paramBoard [index] == -1 && paramBoard [index + gridCols] == verticals [i]) {

                    int[] brd = CopyBoard (paramBoard);
                    brd [index] = verticals [i];

                    //remove duplicates
                    for (int nextRow = row + 1; nextRow < gridRows; nextRow++) {
                        // Walks down to the block's last cell (where the next cell holds another
                        // value, or the bottom row is reached) and empties it, shifting the block
                        // up one cell; e.g. a block on rows 2-3 with row 1 empty ends on rows 1-2.
                        if (nextRow == gridRows - 1 || paramBoard [index + ((nextRow - row + 1) * gridCols)] != verticals [i]) {
                            brd [index + ((nextRow - row) * gridCols)] = -1;
                            break;
                        }
                    }

                    // Each new board is queued and logged in all four parallel lists at once,
                    // keeping their indexes matched.
                    queue.Add (brd);
                    prevMovesPrevBoard.Add (paramBoard);
                    prevMovesBoard.Add (brd);
                    prevMovesBlockId.Add (verticals [i]);
                    prevMovesDirection.Add (1);

                    // Every call in SolveBoard passes false, so the method returns after the first
                    // shift.
                    if (!recursive) return;

                    MoveUp (brd, i, recursive);
                }
            }

        }

        //move current vehicle down as much as possible
        private void MoveDown (int[] paramBoard, int i, bool recursive) {

            //ensure no adjacent cell (duplicates)
            for (int row = gridRows - 1; row > 1; row--) {
                // Looks for the empty cell just below the block's bottom, from the last row down
                // to row 2.
                index = (row * gridCols) + colsVerticals [i];
                if (paramBoard [index] == -1 && paramBoard [index - gridCols] == verticals [i]) {

                    int[] brd = CopyBoard (paramBoard);
                    brd [index] = verticals [i];

                    //remove duplicates
                    for (int nextRow = row - 1; nextRow >= 0; nextRow--) {
                        // Walks up to the block's top cell and empties it; e.g. a block on rows
                        // 2-3 with row 4 empty ends on rows 3-4.
                        if (nextRow == 0 || paramBoard [index + ((nextRow - row - 1) * gridCols)] != verticals [i]) {
                            brd [index + ((nextRow - row) * gridCols)] = -1;
                            break;
                        }
                    }

                    queue.Add (brd);
                    prevMovesPrevBoard.Add (paramBoard);
                    prevMovesBoard.Add (brd);
                    prevMovesBlockId.Add (verticals [i]);
                    prevMovesDirection.Add (-1);

                    if (!recursive) return;

                    MoveDown (brd, i, recursive);
                }
            }

        }

        //move current vehicle left as much as possible
        private void MoveLeft (int[] paramBoard, int i, bool recursive) {

            //ensure no adjacent cell (duplicates) but cell not overlap exit cell
            for (int col = 0; col < gridCols - 2; col++) {
                // Same scan along the block's row: the empty cell directly left of it, within
                // columns 0 to cols-3.
                index = (rowsHorizonts [i] * gridCols) + col;
                if (paramBoard [index] == -1 && paramBoard [index + 1] == horizonts [i]) {

                    int[] brd = CopyBoard (paramBoard);
                    brd [index] = horizonts [i];

                    //remove duplicates
                    for (int nextCol = col + 1; nextCol < gridCols; nextCol++) {
                        // Clears the block's rightmost cell, shifting it one column left.
                        if (nextCol == gridCols - 1 || paramBoard [index + (nextCol - col + 1)] != horizonts [i]) {
                            brd [index + (nextCol - col)] = -1;
                            break;
                        }
                    }

                    queue.Add (brd);
                    prevMovesPrevBoard.Add (paramBoard);
                    prevMovesBoard.Add (brd);
                    prevMovesBlockId.Add (horizonts [i]);
                    prevMovesDirection.Add (-2);

                    if (!recursive) return;

                    MoveLeft (brd, i, recursive);
                }
            }

        }

        //move current vehicle right as much as possible
        private void MoveRight (int[] paramBoard, int i, bool recursive) {

            //ensure no adjacent cell (duplicates)
            for (int col = gridCols - 1; col > 1; col--) {
                // The empty cell directly right of the block, within columns cols-1 down to 2.
                index = (rowsHorizonts [i] * gridCols) + col;
                if (paramBoard [index] == -1 && paramBoard [index - 1] == horizonts [i]) {

                    int[] brd = CopyBoard (paramBoard);
                    brd [index] = horizonts [i];

                    //remove duplicates
                    for (int nextCol = col - 1; nextCol >= 0; nextCol--) {
                        // Clears the block's leftmost cell, shifting it one column right.
                        if (nextCol == 0 || paramBoard [index + (nextCol - col - 1)] != horizonts [i]) {
                            brd [index + (nextCol - col)] = -1;
                            break;
                        }
                    }

                    queue.Add (brd);
                    prevMovesPrevBoard.Add (paramBoard);
                    prevMovesBoard.Add (brd);
                    prevMovesBlockId.Add (horizonts [i]);
                    prevMovesDirection.Add (2);

                    if (!recursive) return;

                    MoveRight (brd, i, recursive);
                }
            }

        }

    }

}
