/*
 * Drives one sliding puzzle block on the grid: it sizes and snaps itself to cells, takes press,
 * drag and release input from the mouse or the first touch, moves along its one axis while undoing
 * steps that overlap other blocks, and records each finished slide as a Move on the grid.
 * Selection goes through a raycast against the block's car plane, drag steps then feed MoveBlock
 * each frame, and release snaps the block with SetIJ. The static lastTouchedBlock lets only one
 * block handle drag input at a time. The main block also watches for overlap with the exit, then
 * scores the level, plays exit animations and eases the camera toward the surprise box. Car sounds
 * and animations are toggled on the CarView that Constructor finds for this block.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace Qualatra
{
    public class Block : MonoBehaviour
    {
        public enum DIRECTION
        {
            Vertical, Horizontal
        }

        public enum TOUCH_MODE
        {
            Init, OnDown, OnDrag, OnUp
        }

        private enum _SoundType
        {
            StartSound, MoveSound, StopSound, HornSound
        }

        /// <summary>
        /// Set true for 0.77 s by MovementSplashAquaScooterEffect when MoveBlock runs with
        /// canMoveTransform false; UpdateSplashAquaScooterEffect reads it to show the splash even
        /// though isMovingBlock is false.
        /// </summary>
        public bool playSplashAquaEffect = false;
        /// <summary>
        /// Shared by every Block: only the block stored here gets past the early return in
        /// UpdateInput, so one selection at a time receives drag and release input.
        /// </summary>
        public static Block lastTouchedBlock;
        /// <summary>
        /// True from selection until release; being shared, it reflects whichever block was last
        /// selected.
        /// </summary>
        public static bool isMovingBlock = false;
        /// <summary>
        /// When true, the finish path skips scoring and the call to Grid.LevelCompleted.
        /// </summary>
        public static bool wasHandTutorial = false;

        /// <summary>
        /// Counter shared by all instances; Awake hands out its value and then increments it, so
        /// ids follow creation order and are not reset here.
        /// </summary>
        public static int lastID = 0;
        public int id;
        public bool isMain = false;
        public DIRECTION direction;
        public TOUCH_MODE touchMode;
        /// <summary>
        /// Length in cells along the block's axis, rounded from the transform scale in Init;
        /// scaleWidth and scaleHeight are rebuilt from it, so they can differ slightly from the
        /// actual localScale.
        /// </summary>
        public int countCells;
        /// <summary>
        /// Grid cell indices the block covers, each row * cols + col, kept sorted ascending so the
        /// first entry is the leftmost or topmost cell, which SetPosition aligns to.
        /// </summary>
        public List<int> ij;
        public float scaleWidth;
        public float scaleHeight;
        /// <summary>
        /// Car view for this block, looked up lazily through Constructor.FindCarByBlock wherever it
        /// is null; most sound and animation steps do nothing while it stays null.
        /// </summary>
        public CarView cv;
        /// <summary>
        /// Set on selection and cleared on release; while true CheckSelection returns at once, and
        /// while false UpdateInput returns before reading drag input.
        /// </summary>
        bool wasTouch = false;

        bool _isCarHit = false;
        /// <summary>
        /// 0 before the finish, 1 once exit animations start, 3 once the finish sequence has run
        /// its one-off step; the branches in CheckSolution test for &lt; 3 so those steps run once.
        /// </summary>
        int exitAnimStep = 0;
        /// <summary>
        /// _v3 is scratch space reused by SetIJ, SetPosition, MoveBlock and the camera steps;
        /// startedPos is the block's position when it was selected.
        /// </summary>
        Vector3 currTouchPos, lastTouchPos, _v3, startedPos;
        /// <summary>
        /// min and max bound the block's centre along its axis so it stays inside the grid; _f is a
        /// scratch size factor for rectangle checks; _finishedTime is when the main block reached
        /// the exit.
        /// </summary>
        float min, max, _f, _finishedTime = 0;
        int iRow, jCol;
        Move move;
        RaycastHit hit;
        Ray ray;

        /// <summary>
        /// The list must exist before Init, since Init calls SetIJ, which clears and fills it.
        /// </summary>
        void Awake()
        {
            ij = new List<int>();
            id = lastID++;
            Init();
        }

        /// <summary>
        /// Derives axis, length and movement range from the current scale and Grid settings, then
        /// snaps onto cells; call it again after changing the scale or the Grid dimensions.
        /// </summary>
        public void Init()
        {
            playSplashAquaEffect = false;
            touchMode = TOUCH_MODE.Init;
            wasTouch = false;
            // A scale wider than tall is horizontal; a square block, where x equals y, falls to
            // vertical.
            if (transform.localScale.x > transform.localScale.y)
            {
                direction = DIRECTION.Horizontal;
                // Example: localScale.x of 2.9 with cellWidth 1.5 gives 1.93, rounded to 2 cells,
                // so scaleWidth becomes 3.0.
                countCells = Mathf.RoundToInt(transform.localScale.x / Grid.instance.cellWidth);
                scaleWidth = Grid.instance.cellWidth * countCells;
                scaleHeight = Grid.instance.cellHeight;
                // Range for the centre: with the grid spanning x 0 to 9 and scaleWidth 3, the
                // centre may move from 1.5 to 7.5, keeping both ends on the board.
                min = Grid.instance.upperLeftPoint.position.x + scaleWidth * 0.5f;
                max = Grid.instance.lowerRightPoint.position.x - scaleWidth * 0.5f;
            }
            else
            {
                direction = DIRECTION.Vertical;
                countCells = Mathf.RoundToInt(transform.localScale.y / Grid.instance.cellHeight);
                scaleWidth = Grid.instance.cellWidth;
                scaleHeight = Grid.instance.cellHeight * countCells;
                // The vertical minimum uses the lower-right point since y grows upward; the centre
                // stays half the block height inside each edge.
                min = Grid.instance.lowerRightPoint.position.y + scaleHeight * 0.5f;
                max = Grid.instance.upperLeftPoint.position.y - scaleHeight * 0.5f;
            }
            SetIJ();
        }

        /// <summary>
        /// Recomputes which cells the block covers from its current world position, then snaps it
        /// to them; UpdateInputUp calls it on release to land a dragged block on whole cells.
        /// </summary>
        public void SetIJ()
        {
            ij.Clear();
            if (direction == DIRECTION.Horizontal)
            {
                // Rows count downward from the grid's top edge; the int cast truncates toward zero
                // and the clamp keeps an off-board position inside 0..rows-1.
                iRow = (int)((Grid.instance.upperLeftPoint.position.y - transform.position.y) / Grid.instance.cellHeight);
                iRow = Mathf.Clamp(iRow, 0, Grid.instance.rows - 1);
                for (int i = 0; i < countCells; i++)
                {
                    _v3 = transform.position;
                    // Centre of the i-th cell within the block: left edge plus half a cell,
                    // stepping one cellWidth each time. Example: with cols 6, a two-cell block in
                    // row 2 over columns 3 and 4 adds 15 and 16.
                    _v3.x = _v3.x - scaleWidth * 0.5f + Grid.instance.cellWidth * (i + 0.5f);
                    jCol = (int)((_v3.x - Grid.instance.upperLeftPoint.position.x) / Grid.instance.cellWidth);
                    jCol = Mathf.Clamp(jCol, 0, Grid.instance.cols - 1);
                    ij.Add(iRow * Grid.instance.cols + jCol);
                }
            }
            else
            {
                jCol = (int)((transform.position.x - Grid.instance.upperLeftPoint.position.x) / Grid.instance.cellWidth);
                jCol = Mathf.Clamp(jCol, 0, Grid.instance.cols - 1);
                for (int j = 0; j < countCells; j++)
                {
                    _v3 = transform.position;
                    // Walks down from the block's top edge one cellHeight per cell, measuring how
                    // many rows each cell centre lies below the grid top.
                    _v3.y = _v3.y + scaleHeight * 0.5f - Grid.instance.cellHeight * (j + 0.5f);
                    iRow = (int)((Grid.instance.upperLeftPoint.position.y - _v3.y) / Grid.instance.cellHeight);
                    iRow = Mathf.Clamp(iRow, 0, Grid.instance.rows - 1);
                    ij.Add(iRow * Grid.instance.cols + jCol);
                }
            }
            // Sorting makes ij[0] the smallest index, the leftmost cell of a horizontal block or
            // the topmost of a vertical one.
            ij.Sort();
            SetPosition();
        }

        /// <summary>
        /// Shifts the block so the centre of its first cell, worked out from its current position
        /// and size, lands on Grid.cells[ij[0]]; the other cells follow because the block spans
        /// whole cells. Returns early on an empty list, which happens when countCells rounded to
        /// zero.
        /// </summary>
        void SetPosition()
        {
            if (ij.Count == 0)
            {
                return;
            }
            _v3 = Vector3.zero;
            _v3.x = transform.position.x - scaleWidth * 0.5f + Grid.instance.cellWidth * 0.5f;
            _v3.x = Grid.instance.cells[ij[0]].x - _v3.x;
            _v3.y = transform.position.y + scaleHeight * 0.5f - Grid.instance.cellHeight * 0.5f;
            _v3.y = Grid.instance.cells[ij[0]].y - _v3.y;
            transform.position += _v3;
        }

        /// <summary>
        /// The main block calls CheckSolution in every grid state, because it also runs the finish
        /// sequence after the state becomes Finished; input stops once the state is outside Init
        /// and Running.
        /// </summary>
        void Update()
        {
            if (isMain)
            {
                CheckSolution();
            }
            if (Grid.instance.state == Grid.STATE.Init || Grid.instance.state == Grid.STATE.Running)
            {
                UpdateInput();
                ///> Season effects ----------------------
                if (Seasons.SUMMER == Seasons.CURRENT_SEASON_STRING)
                {
                    UpdateSplashAquaScooterEffect();
                }
            }
        }

        /// <summary>
        /// Shows the car's splash object only for the last touched block while it is held or during
        /// the 0.77 s window after a move made without dragging, and hides it otherwise, every
        /// frame.
        /// </summary>
        private void UpdateSplashAquaScooterEffect()
        {
            if (null == cv)
            {
                cv = Constructor.instance.FindCarByBlock(this);
            }

            if (null == cv)
            {
                return;
            }

            if (null == cv.splashAquascooterEffect)
            {
                return;
            }

            if ((playSplashAquaEffect || isMovingBlock) && this == lastTouchedBlock)
            {
                cv.splashAquascooterEffect.SetActive(true);
            }
            else
            {
                cv.splashAquascooterEffect.SetActive(false);
            }
        }

        /// <summary>
        /// Before the finish it tests overlap with the exit and, on first contact, sets Finished,
        /// stores the time, scores the level and starts exit animations. Afterwards each frame runs
        /// a time-driven sequence measured from _finishedTime, in one of two forms depending on
        /// whether the car has an animated baby object.
        /// </summary>
        void CheckSolution()
        {
            if (Grid.instance.state == Grid.STATE.Finished)
            {
                if (null != cv && null != cv.baby && null != cv.baby.GetComponent<Animation>())
                {
                    // Runs while no exit animation is playing and the one-off step is pending;
                    // inside the first 5.1 s the camera and surprise box are handled, and after
                    // that the step is closed.
                    if (!cv.IsPlayingAnims(cv.exitAnims) && exitAnimStep < 3)
                    {
                        if (Time.time - _finishedTime <= 5.1f)
                        {
                            if (!Hand.IsHandEnabled())
                            {
                                // The camera only starts moving 0.7 s after the finish. Lerping by
                                // deltaTime * 1.17 closes about 2% of the remaining distance per
                                // frame at 60 fps, so the approach slows as it nears the box
                                // camera; rotation is copied at once.
                                if (!Hand.IsHandEnabled() && 0.7f < Time.time - _finishedTime)
                                {
                                    ///< Set camera shot
                                    _v3 = Vector3.Lerp(
                                            Grid.instance.carsCameraGameObject.transform.position,
                                            MagicBoxSurprises.magicBoxCamera.transform.position,
                                            Time.deltaTime * 1.17f);
                                    Grid.instance.carsCameraGameObject.transform.position = _v3;
                                    Grid.instance.carsCameraGameObject.transform.rotation = MagicBoxSurprises.magicBoxCamera.transform.rotation;
                                }

                                // MagicBoxSurprises.isOpened is set right after, so later frames
                                // skip hiding the box parts and choosing a surprise.
                                if (!MagicBoxSurprises.isOpened)
                                {
                                    GameObject _go = GameObject.Find("MagicBox_Base");
                                    if (null != _go)
                                    {
                                        _go.SetActive(false);
                                    }
                                    _go = GameObject.Find("MagicBox_Top");
                                    if (null != _go)
                                    {
                                        _go.SetActive(false);
                                    }

                                    MagicBoxSurprises.isOpened = true;
                                    MagicBoxSurprises.Instance.SetRandomCurrentSurprise();
                                }
                            }
                        }
                        else
                        {
                            // After 5.1 s the step is closed without touching the box, and the
                            // last else below keeps easing the camera.
                            exitAnimStep = 3;
                        }
                    }
                    else if (Time.time - _finishedTime > 7.1f && exitAnimStep < 3)
                    {
                        // Reached only while an exit animation is still playing after 7.1 s, so a
                        // long animation does not hold back the box opening.
                        exitAnimStep = 3;
                        if (!Hand.IsHandEnabled())
                        {
                            if (!Hand.IsHandEnabled() && 0.7f < Time.time - _finishedTime)
                            {
                                ///< Set camera shot
                                _v3 = Vector3.Lerp(
                                        Grid.instance.carsCameraGameObject.transform.position,
                                        MagicBoxSurprises.magicBoxCamera.transform.position,
                                        Time.deltaTime * 1.17f);
                                Grid.instance.carsCameraGameObject.transform.position = _v3;
                                Grid.instance.carsCameraGameObject.transform.rotation = MagicBoxSurprises.magicBoxCamera.transform.rotation;
                            }

                            if (!MagicBoxSurprises.isOpened)
                            {
                                GameObject _go = GameObject.Find("MagicBox_Base");
                                if (null != _go)
                                {
                                    _go.SetActive(false);
                                }
                                _go = GameObject.Find("MagicBox_Top");
                                if (null != _go)
                                {
                                    _go.SetActive(false);
                                }

                                MagicBoxSurprises.isOpened = true;
                                MagicBoxSurprises.Instance.SetRandomCurrentSurprise();
                            }

                        }
                    }
                    else
                    {
                        // Every other frame, including all frames after the step reaches 3, only
                        // keeps easing the camera toward the box camera.
                        if (!Hand.IsHandEnabled() && 0.7f < Time.time - _finishedTime)
                        {
                            ///< Set camera shot
                            _v3 = Vector3.Lerp(
                                    Grid.instance.carsCameraGameObject.transform.position,
                                    MagicBoxSurprises.magicBoxCamera.transform.position,
                                    Time.deltaTime * 1.17f);
                            Grid.instance.carsCameraGameObject.transform.position = _v3;
                            Grid.instance.carsCameraGameObject.transform.rotation = MagicBoxSurprises.magicBoxCamera.transform.rotation;
                        }
                    }

                }
                else
                {
                    // Without an animated baby, the block itself drives right at 8.23 units per
                    // second for half a second, about 4.1 units.
                    if (Time.time - _finishedTime < 0.5f)
                    {
                        transform.position += Time.deltaTime * Vector3.right * 8.23f;
                    }
                    else
                    {
                        // Each later frame repeats this; the first call, near 0.5 s, removes the
                        // object around 1.2 s, which leaves frames for the 1.1 s check below. A
                        // Destroy delay under about 0.6 s would end Update before
                        // Grid.LevelCompleted could be called.
                        GameObject.Destroy(gameObject, 0.7f);
                        cv.mainBlockEffect.SetActive(true);
                    }

                    if (Time.time - _finishedTime > 1.1f && exitAnimStep < 3)
                    {
                        exitAnimStep = 3;
                        if (null == QualeNix.LevelCompleted.instance && !wasHandTutorial)
                        {
                            Grid.LevelCompleted(true);
                        }
                    }

                }
            }
            else
            {
                // Both rectangles are centred on their objects at 46% of their size, so with an
                // overlap test the centres must come within 0.23 of the summed sizes on each axis.
                // Example: a 2-wide block and a 1-wide exit meet in x only when their centres are
                // within 0.69 units.
                _f = 0.23f;
                if (LibMath.Rect.RectCollideRect(transform.position.x - scaleWidth * _f, transform.position.y - scaleHeight * _f, scaleWidth * _f * 2, scaleHeight * _f * 2, Exit.instance.transform.position.x - Exit.instance.transform.localScale.x * _f, Exit.instance.transform.position.y - Exit.instance.transform.localScale.y * _f, Exit.instance.transform.localScale.x * _f * 2, Exit.instance.transform.localScale.y * _f * 2))
                {
                    if (Grid.instance.state != Grid.STATE.Finished)
                    {
                        Grid.instance.state = Grid.STATE.Finished;
                        // _finishedTime is the zero point for every timed step of the finish
                        // sequence above.
                        _finishedTime = Time.time;
                        // An enabled Constructor or the hand tutorial skips all scoring and record
                        // keeping; exit animations still start.
                        if (!Constructor.instance.isEnabled && !wasHandTutorial)
                        {
                            int _currentGroup = QualeNix.LevelManager.GetCurrentGroup();
                            int _currentLevel = QualeNix.LevelManager.GetCurrentLevelInCurrentGroup();
                            // Hints used is the gap between the solver's starting allowance and
                            // its current counter. Example: an allowance of 3 with 1 left gives 2.
                            int _hintsUsed = Mathf.Abs(SolverButton.instance.limitTopCounterForAnyLevel - SolverButton.instance.limitSolverCounter);

                            ///> Calc stars
                            int _stars = QualeNix.LevelManager.GetStars(_currentGroup, _currentLevel);
                            // The result is 3 stars only within the three-star time with no hints,
                            // 2 within the two-star time, and 1 for any slower time.
                            if (Grid.instance.gameTimeDuration <= Grid.instance.SECONDS_FOR_THREE_STARS
                            && _hintsUsed == 0) //< No hay trampa
                            {
                                _stars = 3;
                            }
                            else if (Grid.instance.gameTimeDuration <= Grid.instance.SECONDS_FOR_TWO_STARS)
                            {
                                _stars = 2;
                            }
                            else if (Grid.instance.gameTimeDuration <= Grid.instance.SECONDS_FOR_ONE_STAR)
                            {
                                _stars = 1;
                            }
                            else
                            {
                                _stars = 1;
                            }

                            ///> Calc points
                            float _floatScore = Mathf.Max(17.23f, Grid.instance.moves.Count * Grid.instance.gameTimeDuration); 
                            // Example: 10 moves in 30 s gives a product of 300; 98765.125 / 300 is
                            // 329.2, plus 357.5432 is 686.8, truncated to 686 and multiplied to
                            // 6860, and one hint drops it to 6760. The 17.23 floor above keeps
                            // zero moves or time from dividing by zero and caps the score before
                            // hints at 60890.
                            _floatScore = (((int)((357.5432f) + 98765.125f / _floatScore)) * 10); 
                            _floatScore -= Mathf.Clamp(_hintsUsed, 0, SolverButton.instance.limitTopCounterForAnyLevel) * 100.0f;

                            // Results are handed over through static fields on
                            // QualeNix.LevelCompleted; hasNewRecord starts false and is raised
                            // below.
                            QualeNix.LevelCompleted.needToCheckNewRecord = false;
                            QualeNix.LevelCompleted.eventListener = Constructor.instance.gameObject;
                            QualeNix.LevelCompleted.secondsCountPoints = 2.7f;
                            QualeNix.LevelCompleted.stars = _stars;
                            QualeNix.LevelCompleted.score = (int)_floatScore;
                            QualeNix.LevelCompleted.backgroundTexture = Seasons.instance.GetLevelCompletedSeasonBackground();
                            QualeNix.LevelCompleted.hasNewRecord = false;

                            int _levelGroup = QualeNix.LevelManager.GetCurrentGroup();
                            // A hidden best-score panel is taken to mean no record exists yet, so
                            // this finish is stored as the first best and the panel and clock are
                            // shown.
                            if (!Grid.instance.bestScorePanel.GetComponent<Renderer>().enabled)
                            { //> setup new best score
                                QualeNix.LevelCompleted.hasNewRecord = true;
                                Grid.instance.bestScoreMoves = Grid.instance.moves.Count;
                                Grid.instance.bestScoreTimeDuration = Grid.instance.gameTimeDuration;
                                QualeNix.LevelManager.SetInt(
                                    Grid.BEST_SCORE_TAG + "_Group_" + _levelGroup + "_Level_" + _currentLevel + "_MOVES", Grid.instance.moves.Count);
                                QualeNix.LevelManager.SetFloat(
                                    Grid.BEST_SCORE_TAG + "_Group_" + _levelGroup + "_Level_" + _currentLevel + "_TIME", Grid.instance.gameTimeDuration);

                                Grid.instance.bestScorePanel.GetComponent<Renderer>().enabled = true;
                                Grid.instance.bestClock.GetComponent<Renderer>().enabled = true;
                            }
                            else if (Grid.instance.moves.Count * Grid.instance.gameTimeDuration < Grid.instance.bestScoreMoves * Grid.instance.bestScoreTimeDuration)
                            { //> New best score?
                                // Otherwise a record is beaten when moves times seconds is below
                                // the stored pair's product, e.g. 8 moves in 20 s (160) beats 10
                                // moves in 30 s (300). Both branches save under keys built from
                                // the tag, group and level with _MOVES and _TIME suffixes.
                                QualeNix.LevelCompleted.hasNewRecord = true;
                                Grid.instance.bestScoreMoves = Grid.instance.moves.Count;
                                Grid.instance.bestScoreTimeDuration = Grid.instance.gameTimeDuration;
                                QualeNix.LevelManager.SetInt(
                                    Grid.BEST_SCORE_TAG + "_Group_" + _levelGroup + "_Level_" + _currentLevel + "_MOVES", Grid.instance.moves.Count);
                                QualeNix.LevelManager.SetFloat(
                                    Grid.BEST_SCORE_TAG + "_Group_" + _levelGroup + "_Level_" + _currentLevel + "_TIME", Grid.instance.gameTimeDuration);
                            }
                        }

                        // Looked up again so the exit animation plays on the current car view;
                        // exitAnimStep 1 marks the finish sequence as started.
                        cv = Constructor.instance.FindCarByBlock(this);
                        if (null != cv)
                        {
                            cv.PlayRandomAnim(cv.exitAnims);
                        }
                        exitAnimStep = 1;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Order matters: selection first, then input for the selected block, then UpdateInputUp. A
        /// release read by CheckMouseInput or CheckTouchInput clears wasTouch, so OnUp must be
        /// handled in this same frame; the next frame returns before reaching it.
        /// </summary>
        void UpdateInput()
        {
            if (!Hand.IsHandEnabled())
            {
                CheckSelection();
            }

            if (this != lastTouchedBlock || !wasTouch)
            {
                return;
            }

            if (!Hand.IsHandEnabled())
            {
                if (Input.touchCount > 0)
                {
                    CheckTouchInput();
                }
                else
                {
                    CheckMouseInput();
                }
            }

            // Runs even while the hand is enabled, so a block driven through SetInputSelection,
            // SetInputDrag and SetInputUp still moves and records its move.
            UpdateInputUp();
        }

        /// <summary>
        /// On release it silences start, move and horn sounds, stops the baby's move animation,
        /// snaps the block to cells and appends a Move if it moved; while dragging it applies the
        /// current drag step.
        /// </summary>
        public void UpdateInputUp()
        {
            if (touchMode == TOUCH_MODE.OnUp)
            {
                if (null == cv)
                {
                    cv = Constructor.instance.FindCarByBlock(this);
                }

                ///< Audio ---------------------------
                ActivateHornSound(false);
                ActivateStartSound(false);
                ActivateMoveSound(false);
                // Random.value above 0.75 plays the stop sound on roughly one release in four.
                if (UnityEngine.Random.value > 0.75f)
                { ///< Randomly Play Sound
                    ActivateStopSound(true);
                }

                if (null != cv && null != cv.baby && cv.IsPlayingAnims(cv.moveAnims))
                {
                    cv.baby.GetComponent<Animation>().Stop();
                }

                touchMode = TOUCH_MODE.Init;
                // Snapping happens before the distance test, so the recorded vector is the
                // cell-aligned displacement, and a drag that lands back on its start cell is
                // dropped by the 0.1 check.
                SetIJ();

                if (Vector3.Distance(startedPos, transform.position) <= 0.1f)
                {
                    return;
                }

                // The vector is the signed displacement along the block's axis: a horizontal block
                // slid one 1.5-wide cell left records -1.5. Recording a move also switches the
                // grid to Running if it was not already.
                move = new Move();
                move.block = this;
                if (move.block.direction == DIRECTION.Horizontal)
                {
                    move.vector = transform.position.x - startedPos.x;
                }
                else
                {
                    move.vector = transform.position.y - startedPos.y;
                }

                Grid.instance.moves.Add(move);
                SolverButton.instance.needToSolve = true;
                if (Grid.instance.state != Grid.STATE.Running)
                {
                    Grid.instance.state = Grid.STATE.Running;
                }

            }
            else if (touchMode == TOUCH_MODE.OnDrag)
            {
                // During a drag this runs every frame, applying only the step between the last two
                // touch positions.
                MoveBlock(true);
            }
        }

        public void SetCurrTouchPos(Vector3 touchPos)
        {
            currTouchPos = touchPos;
        }

        public void SetStartedTouchPos(Vector3 touchPos)
        {
            startedPos = touchPos;
        }

        /// <summary>
        /// With canMoveTransform true it moves the block by the latest drag step, clamped to its
        /// range; false leaves the transform alone and only starts the 0.77 s splash window. Both
        /// then pick a facing from where the touch lies relative to startedPos, undo the step on
        /// overlap with a horn, and drive move sound and animation.
        /// </summary>
        public void MoveBlock(bool canMoveTransform)
        {
            if (null == cv)
            {
                cv = Constructor.instance.FindCarByBlock(this);
            }

            if (null == cv)
            {
                return;
            }

            bool _orientPositive = true; // == true if positive
            if (!canMoveTransform)
            { ///< Solver button or tutorial
                StartCoroutine(MovementSplashAquaScooterEffect(0.77f));
            }

            ///< -----------------------------------------------
            _v3 = transform.position;
            // The position saved just above is restored if the step overlaps another block;
            // CheckRectIntersect only writes _f, so the saved value survives it.
            if (direction == DIRECTION.Horizontal)
            {
                if (canMoveTransform)
                {
                    // Example: a touch that moved 0.4 units right since the last drag frame moves
                    // the centre 0.4 right, unless that passes max.
                    transform.position = new Vector3(
                        Mathf.Clamp(transform.position.x + (currTouchPos.x - lastTouchPos.x), min, max),
                        transform.position.y,
                        transform.position.z);
                }

                // Direction is judged from the touch against the start position, not against the
                // last frame, and stays positive when the two are equal.
                if (currTouchPos.x - startedPos.x > 0)
                {   //> derecha +++
                    _orientPositive = true;
                }
                else if (currTouchPos.x - startedPos.x < 0)
                {   //> izquierda ----
                    _orientPositive = false;
                }
            }
            else
            {
                if (canMoveTransform)
                {
                    transform.position = new Vector3(
                        transform.position.x,
                        Mathf.Clamp(transform.position.y + (currTouchPos.y - lastTouchPos.y), min, max),
                        transform.position.z);
                }

                if (currTouchPos.y - startedPos.y > 0)
                {   //> arriba +++
                    _orientPositive = true;
                } 
                else if (currTouchPos.y - startedPos.y < 0)
                {   //> abajo ---
                    _orientPositive = false;
                }
            }
            // A step that would overlap any block is undone whole, so a fast drag can stop short
            // of a neighbour until a smaller step fits.
            if (CheckRectIntersect())
            { ///< Play sound crash (horn sound)
                if(null != cv && null != cv.hornPrefab && null != cv.hornPrefab.GetComponent<AudioSource>()
                 && null != cv.hornPrefab.GetComponent<AudioSource>().clip) {
                    // Started by name so this by-name StopCoroutine can cancel a running horn
                    // timer; the horn then restarts for the full clip length.
                    StopCoroutine("WaitHornSound");
                    StartCoroutine("WaitHornSound", cv.hornPrefab.GetComponent<AudioSource>().clip.length);
                }
                transform.position = _v3;
            }

            // Move sound follows canMoveTransform every frame; _ActivateSound acts only on a
            // change, so its one-shot plays when dragging starts, not on each frame.
            ActivateMoveSound(canMoveTransform);

            // Cars without an orientation play any move animation; oriented cars pick the forward
            // animation when moving the way they face (Up or Right with positive motion, Down or
            // Left with negative) and the back one otherwise, each only when its name is
            // non-empty. Nothing new starts while IsPlayingAnims reports one of cv.moveAnims.
            if (cv.orientype == CarView.Orientype.None)
            {
                if (!cv.IsPlayingAnims(cv.moveAnims))
                {
                    cv.CrossFadeRandomAnim(cv.moveAnims);
                }
            }
            else
            { //> is oriented and needs rotate going to the directions
                string _sAnimToPlay = string.Empty;

                if ((cv.orientype == CarView.Orientype.Up && _orientPositive && string.Empty != cv.moveFrontAnimName)
                  || (cv.orientype == CarView.Orientype.Right && _orientPositive && string.Empty != cv.moveFrontAnimName)
                  || (cv.orientype == CarView.Orientype.Down && !_orientPositive && string.Empty != cv.moveFrontAnimName)
                  || (cv.orientype == CarView.Orientype.Left && !_orientPositive && string.Empty != cv.moveFrontAnimName))
                { //> moving forward
                    _sAnimToPlay = cv.moveFrontAnimName;
                }
                else if ((cv.orientype == CarView.Orientype.Up && !_orientPositive && string.Empty != cv.moveBackAnimName)
                  || (cv.orientype == CarView.Orientype.Right && !_orientPositive && string.Empty != cv.moveBackAnimName)
                  || (cv.orientype == CarView.Orientype.Down && _orientPositive && string.Empty != cv.moveBackAnimName)
                  || (cv.orientype == CarView.Orientype.Left && _orientPositive && string.Empty != cv.moveBackAnimName))
                { //> moving backward
                    _sAnimToPlay = cv.moveBackAnimName;
                }
                if (!cv.IsPlayingAnims(cv.moveAnims) && string.Empty != _sAnimToPlay)
                {
                    List<string> _list = new List<string>();
                    _list.Add(_sAnimToPlay);
                    cv.CrossFadeRandomAnim(_list);
                }
            }

        }

        /// <summary>
        /// Keeps the horn prefab active for hornSeconds, the clip length, then turns it off.
        /// </summary>
        IEnumerator WaitHornSound(float hornSeconds)
        {
            ActivateHornSound(true);
            yield return new WaitForSeconds(hornSeconds);
            ActivateHornSound(false);
        }

        /// <summary>
        /// Turns off each active sound prefab of the car directly, bypassing _ActivateSound and the
        /// SoundsActive preference.
        /// </summary>
        public void DisableAllSounds()
        {
            if (null != cv)
            {
                if (null != cv.startPrefab && cv.startPrefab.activeSelf)
                {
                    cv.startPrefab.SetActive(false);
                }
                if (null != cv.movePrefab && cv.movePrefab.activeSelf)
                {
                    cv.movePrefab.SetActive(false);
                }
                if (null != cv.stopPrefab && cv.stopPrefab.activeSelf)
                {
                    cv.stopPrefab.SetActive(false);
                }
                if (null != cv.hornPrefab && cv.hornPrefab.activeSelf)
                {
                    cv.hornPrefab.SetActive(false);
                }
            }
        }
        public void ActivateStartSound(bool enableSound)
        {
            _ActivateSound(_SoundType.StartSound, enableSound);
        }
        public void ActivateMoveSound(bool enableSound)
        {
            _ActivateSound(_SoundType.MoveSound, enableSound);
        }
        public void ActivateStopSound(bool enableSound)
        {
            _ActivateSound(_SoundType.StopSound, enableSound);
        }
        public void ActivateHornSound(bool enableSound)
        {
            _ActivateSound(_SoundType.HornSound, enableSound);
        }

        /// <summary>
        /// Each sound is an object on the car view that is switched on or off; only a change of
        /// state is applied, which keeps repeated per-frame calls from re-triggering anything.
        /// </summary>
        void _ActivateSound(_SoundType _soundType, bool enableSound)
        {
            // Only turning on is blocked by the preference; turning off always goes through so
            // sounds already active can still stop.
            if (PlayerPrefs.GetInt("SoundsActive", 1) != 1 && enableSound) {
                enableSound = false; ///< Turn off sound if "SoundsActive" pref is turned off.
            }

            if (null != cv)
            {
                switch (_soundType)
                {
                    case _SoundType.StartSound:
                        if (null != cv.startPrefab && enableSound != cv.startPrefab.activeSelf)
                        {
                            cv.startPrefab.SetActive(enableSound);
                        }
                        break;
                    case _SoundType.MoveSound:
                        // The move sound also needs cv.moveSound, whose AudioSource plays its clip
                        // once each time movePrefab goes from off to on.
                        if (null != cv.moveSound && null != cv.movePrefab && enableSound != cv.movePrefab.activeSelf)
                        {
                            cv.movePrefab.SetActive(enableSound);
                            if (enableSound) {
                                cv.moveSound.GetComponent<AudioSource>().PlayOneShot(cv.moveSound.GetComponent<AudioSource>().clip);
                            }
                        }
                        break;
                    case _SoundType.StopSound:
                        if (null != cv.stopPrefab && enableSound != cv.stopPrefab.activeSelf)
                        {
                            cv.stopPrefab.SetActive(enableSound);
                        }
                        break;
                    case _SoundType.HornSound:
                        if (null != cv.hornPrefab && enableSound != cv.hornPrefab.activeSelf)
                        {
                            cv.hornPrefab.SetActive(enableSound);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Raises playSplashAquaEffect for the given number of seconds, long enough for
        /// UpdateSplashAquaScooterEffect to show the splash during a move made without dragging.
        /// </summary>
        IEnumerator MovementSplashAquaScooterEffect(float _secondsToPause)
        {
            playSplashAquaEffect = true;
            yield return new WaitForSeconds(_secondsToPause);
            playSplashAquaEffect = false;
        }

        /// <summary>
        /// True when this block overlaps any other block in Grid.instance.blocks; itself and null
        /// entries are skipped, and the first hit ends the loop.
        /// </summary>
        public bool CheckRectIntersect()
        {

            foreach (Block b in Grid.instance.blocks)
            {
                if (this == b || null == b)
                {
                }
                else
                {
                    if (CheckRectIntersect(b))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Both rectangles are centred on their blocks at 98% of full size, so blocks in
        /// neighbouring cells that only share an edge do not count. Example with cellWidth 1: a
        /// 2-wide and a 1-wide block side by side have centres 1.5 apart, while their shrunk
        /// half-widths sum to 1.47.
        /// </summary>
        public bool CheckRectIntersect(Block b)
        {
            _f = 0.49f;

            if (LibMath.Rect.RectCollideRect(transform.position.x - scaleWidth * _f, transform.position.y - scaleHeight * _f, scaleWidth * _f * 2, scaleHeight * _f * 2, b.transform.position.x - b.scaleWidth * _f, b.transform.position.y - b.scaleHeight * _f, b.scaleWidth * _f * 2, b.scaleHeight * _f * 2))
            {
                return true;
            }

            return false;
        }

        void CheckSelection()
        { //> Maneja el cambio de seleccion de los blocks.
            if (null == Grid.instance || wasTouch)
            ///< Si es null no hace nada
            ///< Si wasTouch es true, ya hubo seleccion, si no hay seleccion entonces se chequea.
            {
                return;
            }

            // Without a car view there is no plane to hit, so the block cannot be selected.
            if (null == cv)
            {
                cv = Constructor.instance.FindCarByBlock(this);
            }

            if (null == cv)
            {
                return;
            }

            ///< Si no hay seleccion y hay input (un toque/un click)
            if (Input.touchCount > 0)
            { ///< asume la cordenada para mobile
                // Only the first touch, in the frame it begins, can select; currTouchPos comes
                // from the main camera, while the ray is cast from the cars camera.
                if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
                {
                    currTouchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    ray = new Ray(Vector3.zero, Vector3.zero);
                    if (null != Grid.instance.carsCameraGameObject.GetComponent<Camera>())
                    {
                        ray = Grid.instance.carsCameraGameObject.GetComponent<Camera>().ScreenPointToRay(Input.GetTouch(0).position);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            { ///< asume la coordenada para la computadora
                currTouchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                ray = new Ray(Vector3.zero, Vector3.zero);
                if (null != Grid.instance.carsCameraGameObject.GetComponent<Camera>())
                {
                    ray = Grid.instance.carsCameraGameObject.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                }
            }
            else
            {
                return;
            }

            ///< Verificando que haya area sombreada
            ///< Buscar este toque en la zona del carro (parte sombreada) y no en un area vacia.
            ///< Si no continua la iteracion.
            _isCarHit = false;
            // The 1000-unit raycast must hit this block's own car plane; every block runs this
            // test on the same press, and only the one whose plane was hit selects itself.
            if (Physics.Raycast(ray, out hit, 1000))
            {
                if (hit.collider.gameObject == cv.planeView.gameObject)
                {
                    _isCarHit = true;
                }
            }
            if (!_isCarHit)
            {
                return;
            }
            ///< Ya asegurado que hay area tocada (el click o el touch)
            ///< Seleccionar.
            touchMode = TOUCH_MODE.OnDown;
            // startedPos is the block's position, not the touch point; UpdateInputUp measures the
            // move from it and MoveBlock compares the touch against it. The press position in
            // currTouchPos becomes the first lastTouchPos, so the first drag step starts from the
            // press point.
            startedPos = transform.position;
            wasTouch = true;
            lastTouchedBlock = this;
            isMovingBlock = true;

            ///< Sound at start
            ActivateStopSound(false);
            ActivateStartSound(true);
        }

        /// <summary>
        /// Used only when no touches are present; a held button is a drag step each frame, and
        /// release ends the drag.
        /// </summary>
        void CheckMouseInput()
        {
            if (Input.GetMouseButtonUp(0))
            {
                SetInputUp();
            }
            else if (Input.GetMouseButton(0))
            {
                SetInputDrag(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            }
        }

        void CheckTouchInput()
        {
            // Only the first touch is followed; a Stationary touch is a drag step of zero, as a
            // held mouse button is, and other phases such as Canceled are ignored.
            if (Input.GetTouch(0).phase.Equals(TouchPhase.Ended))
            {
                SetInputUp();
            }
            else if (Input.GetTouch(0).phase.Equals(TouchPhase.Moved) || Input.GetTouch(0).phase.Equals(TouchPhase.Stationary))
            {
                SetInputDrag(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
            }
        }

        /// <summary>
        /// Selects the block without a raycast, setting touch and start positions to its centre so
        /// later SetInputDrag calls measure steps from there; no start sound is played here.
        /// </summary>
        public void SetInputSelection()
        {
            touchMode = TOUCH_MODE.OnDown;
            currTouchPos = startedPos = transform.position;
            wasTouch = true;
            lastTouchedBlock = this;
            isMovingBlock = true;
        }

        /// <summary>
        /// Shifts currTouchPos into lastTouchPos so MoveBlock moves by their difference; calling it
        /// twice with the same position makes the next step zero.
        /// </summary>
        public void SetInputDrag(Vector3 newTouchPos)
        {
            touchMode = TOUCH_MODE.OnDrag;
            lastTouchPos = currTouchPos;
            currTouchPos = newTouchPos;
        }

        /// <summary>
        /// Only marks the release; UpdateInputUp does the snapping and move recording. Clearing
        /// wasTouch lets CheckSelection accept a new press.
        /// </summary>
        public void SetInputUp()
        {
            touchMode = TOUCH_MODE.OnUp;
            wasTouch = false;
            isMovingBlock = false;
        }
    }
}
