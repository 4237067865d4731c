/*
 * A hint button that applies one move of Solver's solution to the grid per press, limited by a
 * per-level counter, and shows the remaining count through TextGui. Update clears TextGui, updates
 * the button's alpha and handles input. LateUpdate runs afterwards in the frame and queues the
 * counter label. Applied moves go onto Grid.moves so UndoButton can reverse them. UndoButton
 * resets needToSolve and index after an undo, so the next hint is solved from the new board.
 */
using UnityEngine;

using LibTools;

namespace Qualatra {
    public class SolverButton : MonoBehaviour {

	    public static SolverButton instance;

        public Camera cameraTextGui;

        /// <summary>
        /// Starting hint count for every level, copied into limitSolverCounter by InitSolverLimit.
        /// </summary>
        public int limitTopCounterForAnyLevel = 20;

        /// <summary>
        /// Each press with a positive count uses up one hint; at zero, presses only send
        /// ButtonActionStart.
        /// </summary>
        public int limitSolverCounter;

        public bool needToSolve = true;

        /// <summary>
        /// Position in Solver.solutionMoves of the next move to play; it counts down from the last
        /// entry.
        /// </summary>
        public int index;

	    Rect rect;	

	    public Camera cam;

	    Vector3 touchPoint;

        /// <summary>
        /// Flat map of block ids per cell, index = row * cols + col, with -1 for empty; it is
        /// allocated in Init only if Grid.instance exists at Start.
        /// </summary>
        int[] blocksGrid;

        /// <summary>
        /// Recomputed by CheckSelection each frame; LateUpdate reads it to hide the counter.
        /// </summary>
        bool isSolved;

        void Awake() {
		    instance = this;
	    }

        void Start()
        {
            Init();
        }

        void Init() {
            InitSolverLimit();

            if(null != Grid.instance) {
                blocksGrid = new int[Grid.instance.rows * Grid.instance.cols];
            }
        }

        public void InitSolverLimit() {
                limitSolverCounter = limitTopCounterForAnyLevel;
        }

	    void Update () {
            // The label is queued again in LateUpdate after this clear, so one label shows per
            // frame.
            TextGui.Clear();
            CheckActive();
            CheckSelection();
	    }

	    /// <summary>
	    /// Dims the button when there is no grid or the grid is Finished; CheckSelection may change
	    /// the alpha again later in the same frame.
	    /// </summary>
	    void CheckActive() {
		    Color currColor = GetComponent<Renderer>().material.color;
		    if (null == Grid.instance || Grid.instance.state == Grid.STATE.Finished) {
			    currColor.a = 0.5f;
		    } else {
			    currColor.a = 1f;
		    }
		    GetComponent<Renderer>().material.SetColor("_Color", currColor);
	    }

	    void CheckSelection() {
		    // Input is ignored once the state is past Running or while the tutorial hand plays.
		    if (
			    null == Grid.instance ||
			    Grid.STATE.Running < Grid.instance.state ||
			    Hand.IsHandEnabled()
			    ) {
			    return;
            }

            if (null == Solver.instance || null == Grid.instance)
            {
                return;
            }

            for (int i = 0; i < Grid.instance.rows * Grid.instance.cols; i++)
            {
                blocksGrid[i] = -1;
            }

            foreach (Block b in Grid.instance.blocks)
            {
                // b.ij holds the flat cell indices the block covers.
                foreach (int i in b.ij)
                {
                    blocksGrid[i] = b.id;
                }
            }

            isSolved = true;

            // Scans the exit row from the rightmost column down to column 2. It stops as solved at
            // the first cell holding id 0 and as unsolved at the first positive id; empty cells
            // are skipped. Example: cols 6, exit row 2: it checks cells 17, 16, 15 and 14, and if
            // 17 is -1 and 16 holds id 3, isSolved is false.
            for (int j = Grid.instance.cols - 1; j > 1; j--)
            {
                if (blocksGrid[Exit.instance.rowIndex * Grid.instance.cols + j] > 0)
                {
                    isSolved = false;
                    break;
                }

                if (blocksGrid[Exit.instance.rowIndex * Grid.instance.cols + j] == 0)
                {
                    break;
                }
            }

            // The early return only fires on the frame that dims the button; later frames go on to
            // input handling.
            if (limitSolverCounter <= 0 || isSolved)
            {
                if (GetComponent<Renderer>().material.color.a > 0.5f)
                {
                    GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 0.5f);

                    return;
                }
            } else if( limitSolverCounter > 0 && !isSolved ) {
                if(GetComponent<Renderer>().material.color.a < 1f) {
                    GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, 1f);
                }
            }


            // While a re-solve is pending, stale moves are dropped; once the solution runs out,
            // the next press solves again.
            if (needToSolve)
            {
                Solver.instance.solutionMoves.Clear();
            } else if (0 == Solver.instance.solutionMoves.Count)
            {
                needToSolve = true;
            }

		    if (Input.GetKeyUp(KeyCode.RightArrow)) {
			    Action();
			    return;
		    }

		    // Only a touch that began this frame counts; with no touches, a mouse-down is used
		    // instead.
		    if (0 < Input.touchCount) {
			    if (Input.GetTouch(0).phase.Equals (TouchPhase.Began)) {
				    touchPoint = cam.ScreenToWorldPoint(Input.GetTouch(0).position);
			    } else {
				    return;
			    }
		    } else if (Input.GetMouseButtonDown(0)) {
			    touchPoint = cam.ScreenToWorldPoint(Input.mousePosition);
		    } else {
			    return;
            }

            // Hit box centred on the button, sized by its local scale, so it matches a unit-sized
            // sprite; z is ignored.
            rect = new Rect(
			    transform.position.x - transform.localScale.x * 0.5f, 
			    transform.position.y - transform.localScale.y * 0.5f, 
			    transform.localScale.x, 
			    transform.localScale.y
		    );

		    if (rect.Contains(new Vector3(touchPoint.x, touchPoint.y, 0))) {
			    Action();
		    }
	    }

	    void Action() {
		    // Sent before the limit check, so the press feedback fires even with no hints left.
		    SendMessage("ButtonActionStart", SendMessageOptions.DontRequireReceiver);

            if(limitSolverCounter <= 0) {
                return;
            }

            // Decremented before knowing whether a solution exists, so a press that finds no moves
            // still uses a hint.
            limitSolverCounter--;

            if (needToSolve) {
                needToSolve = false;
                Solver.instance.SolveBoard (Grid.instance.blocks);
                // For an empty solution the index becomes -2, but the count check below returns
                // first, and the next CheckSelection sets needToSolve back to true.
                index = Solver.instance.solutionMoves.Count - 1;
                if(-1 == index) {
                    index--;
                }
            } 

            if(0 == Solver.instance.solutionMoves.Count) {
                return;
            }

            // An out-of-range index means a solve is needed; the next press solves again, and this
            // press's hint is already spent.
            if (index < 0 || index >= Solver.instance.solutionMoves.Count) {
                needToSolve = true;
                return;
            } 
		    
            // Moves are played from the end of solutionMoves toward the front, and each is removed
            // once applied.
            Move m = Solver.instance.solutionMoves [index];
            if (m.block.direction == Block.DIRECTION.Horizontal) {
                m.block.transform.position = new Vector3(m.block.transform.position.x + m.vector, m.block.transform.position.y, m.block.transform.position.z);
            } else {
                m.block.transform.position = new Vector3(m.block.transform.position.x, m.block.transform.position.y + m.vector, m.block.transform.position.z);
            }

            // The transform is moved first; SetIJ then updates the cells the block covers.
            m.block.SetIJ();
            Solver.instance.solutionMoves.RemoveAt(index);
            index--;
            // Recorded in the grid's history so UndoButton can reverse it.
            Grid.instance.moves.Add(m);

            if (Grid.instance.state != Grid.STATE.Running) {
                Grid.instance.state = Grid.STATE.Running;
            }

            // The block's touch positions are set as if it had been dragged from its old spot (end
            // minus vector) to its new one before MoveBlock runs.
            Vector3 endTouchPosition = m.block.transform.position;
            m.block.SetCurrTouchPos(endTouchPosition);
            if (m.block.direction == Block.DIRECTION.Horizontal) {
                m.block.SetStartedTouchPos(new Vector3(endTouchPosition.x - m.vector, endTouchPosition.y, endTouchPosition.z));
            } else {
                m.block.SetStartedTouchPos(new Vector3(endTouchPosition.x, endTouchPosition.y - m.vector, endTouchPosition.z));
            }

            m.block.MoveBlock(false);
            Block.lastTouchedBlock = m.block;
	    }

        void LateUpdate()
        {
            // Hides child 0, the counter display, when there is no TextGui, no hints left or the
            // board is solved; the button needs at least one child.
            if (null == TextGui.instance || limitSolverCounter <= 0 || isSolved)
            {
                if (transform.GetChild(0).gameObject.activeSelf)
                {
                    transform.GetChild(0).gameObject.SetActive(false);
                }
                return;
            }

            if (!transform.GetChild(0).gameObject.activeSelf)
            {
                transform.GetChild(0).gameObject.SetActive(true);
            }

            TextGui.instance.cameras.Add(cameraTextGui);
            TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
            // The label is 20% of TextGui's base font size, drawn black at the child's position.
            TextGui.instance.fontSizes.Add((int)(TextGui.instance.fontSize * 0.2f));
            TextGui.instance.colors.Add(Color.black);
            TextGui.instance.labels.Add(limitSolverCounter.ToString());
            TextGui.instance.positions.Add(new Vector2(transform.GetChild(0).position.x, transform.GetChild(0).position.y));
        }

    }

}
