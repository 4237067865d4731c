/*
 * Plays a scripted tutorial on global level 1 when the grid holds exactly two non-null blocks and
 * exactly one of them is main: the hand drags the other block down, then the main block right,
 * then the current level reloads. CheckHand decides whether the tutorial runs, picks the two
 * blocks, derives the speeds and records the start time. Update uses that state to show the
 * renderer after a delay and to step both the hand and the active block each frame. The static
 * wasStarted flag stops a second run unless isDebugMode is set, and IsHandEnabled lets the buttons
 * ignore input while the tutorial plays.
 */
using UnityEngine;
using System.Collections;

namespace Qualatra {

	[RequireComponent(typeof(Renderer))]
	public class Hand : MonoBehaviour {

        /// <summary>
        /// Set in Awake so the static IsHandEnabled can reach the latest Hand; before any Awake it
        /// is null and IsHandEnabled reports false.
        /// </summary>
        public static Hand instance = null;

        /// <summary>
        /// Being static, this outlives the component, so after one start CheckHand refuses to run
        /// the tutorial again unless isDebugMode is on.
        /// </summary>
        public static bool wasStarted = false;

		public bool isEnabledHand;

        public bool isDebugMode;

	    public enum HandState {
		    FirstMovement, SecondMovement
	    }

	    public HandState handState;

		public Vector2 verticalStart;
	    public Vector2 verticalEnd;
	    public Vector2 horizStart;
	    public Vector2 horizEnd;

		public Block verticalBlock;
	    public Block mainHorizBlock;

	    float _speedVert;
	    float _speedHoriz;

	    /// <summary>
	    /// Total animation time, split 39% to the vertical drag and 61% to the horizontal drag;
	    /// with 2.3 that is about 0.897s and 1.403s.
	    /// </summary>
	    public float seconds = 2.3f;

        /// <summary>
        /// Delay before the hand appears when Constructor.wasCameraCarsZoomAnimation is false;
        /// otherwise the delay is 0.29s.
        /// </summary>
        public float secondsToWait = 5.50f;

        float _timeStart;

		Vector3 _vec3;

		/// <summary>
		/// How close the hand must get to verticalEnd.y or horizEnd.x before its phase counts as
		/// finished.
		/// </summary>
		public float distanceRange = 0.5f;

        void Awake() {
            instance = this;
        }

		public bool CheckHand() {

            // Once the tutorial has started, later calls disable the hand and return false.
            if(wasStarted && !isDebugMode) {
                isEnabledHand = false;
                return false;
            }

            if((QualeNix.LevelManager.GetGlobalLevelNumber(QualeNix.LevelManager.GetCurrentGroup(), QualeNix.LevelManager.GetCurrentLevelInCurrentGroup()
                )) != 1
                ) 
            {
				isEnabledHand = false;
			} else {
				isEnabledHand = true;
			}

			// The tutorial needs exactly two blocks on the grid.
			if (null == Grid.instance) {
				isEnabledHand = false;
			} else if (Grid.instance.blocks.Count != 2) {
				isEnabledHand = false;
			}

			if (!isEnabledHand) { return false; }

			foreach (Block b in Grid.instance.blocks) {
				if (null == b) {
					isEnabledHand = false;
					return false;
				}
			}

		    // Exactly one block may be main: the main block is dragged horizontally and the other
		    // vertically; two main blocks or none disable the tutorial.
		    if (Grid.instance.blocks[0].isMain) {
                if (Grid.instance.blocks[1].isMain)
                {
                    isEnabledHand = false;
                    return false;
                }
			    verticalBlock = Grid.instance.blocks[1];
			    mainHorizBlock = Grid.instance.blocks[0];
		    } else if(Grid.instance.blocks[1].isMain){
                if (Grid.instance.blocks[0].isMain)
                {
                    isEnabledHand = false;
                    return false;
                }
                verticalBlock = Grid.instance.blocks[0];
			    mainHorizBlock = Grid.instance.blocks[1];
            }else {
                isEnabledHand = false;
                return false;
            }

		    handState = HandState.FirstMovement;

            // Speed is distance over phase time, e.g. a vertical gap of 3 over 0.897s gives about
            // 3.34 units per second.
            _speedVert = Mathf.Abs(verticalStart.y - verticalEnd.y) / (seconds * 0.39f);
            _speedHoriz = Mathf.Abs(horizStart.x - horizEnd.x) / (seconds * 0.61f);
		    // The hand starts at verticalStart and keeps its own z.
		    transform.position = new Vector3(verticalStart.x, verticalStart.y, transform.position.z);
		    verticalBlock.SetInputSelection();
            wasStarted = true;
            // Update measures the show delay from this time.
            _timeStart = Time.time;
			return true;
		}

		void Update () {

		    // The hand shows only while enabled and past its delay; otherwise it is hidden and the
		    // method returns, so nothing moves while hidden.
		    if (
			    isEnabledHand && 
			    ((Time.time - _timeStart >= 0.29f && Constructor.wasCameraCarsZoomAnimation) || 
                 (Time.time - _timeStart >= secondsToWait && !Constructor.wasCameraCarsZoomAnimation))) 
		    { if (!GetComponent<Renderer>().enabled) { GetComponent<Renderer>().enabled = true; } } else { if (GetComponent<Renderer>().enabled) {
				    GetComponent<Renderer>().enabled = false;
			    } return; }

			if (HandState.FirstMovement == handState) {
				// Reaching verticalEnd releases the vertical block, jumps the hand to horizStart
				// and selects the main block for the second phase.
				if(Mathf.Abs(transform.position.y - verticalEnd.y) < distanceRange ) {
					handState = HandState.SecondMovement;
					transform.position = new Vector3(horizStart.x, horizStart.y, transform.position.z);
					verticalBlock.SetInputUp();
					verticalBlock.UpdateInputUp();
					mainHorizBlock.SetInputSelection();

				} else {
					// The block is dragged down by the same step as the hand, with z forced to 0.
					_vec3 = verticalBlock.transform.position;
					Vector3 step = new Vector3(0, _speedVert * Time.deltaTime , 0);
					_vec3 = _vec3 - step;
					_vec3.z = 0;
					verticalBlock.SetInputDrag(_vec3);

					_vec3 = transform.position;
					_vec3.y -= _speedVert * Time.deltaTime;
					// Movement is always downward because the speed is absolute, so the clamp
					// takes verticalEnd.y as the low bound and verticalStart.y as the high bound.
					_vec3.y = Mathf.Clamp(_vec3.y, verticalEnd.y, verticalStart.y);
					transform.position = _vec3;
				} 
			} else {
				// Clearing isEnabledHand here stops this branch from running again, so the reload
				// coroutine starts only once; the same flag hides the renderer next frame and
				// unblocks the buttons.
				if(Mathf.Abs(transform.position.x - horizEnd.x) < distanceRange ) {
					isEnabledHand = false;
					mainHorizBlock.SetInputUp();
					StartCoroutine(LoadLevelAfterSeconds(1.17f));
				} else {
					_vec3 = mainHorizBlock.transform.position;
					Vector3 step = new Vector3(_speedHoriz * Time.deltaTime, 0 , 0);
					_vec3 = _vec3 + step;
					_vec3.z = 0;
					mainHorizBlock.SetInputDrag(_vec3);

					_vec3 = transform.position;
					_vec3.x += _speedHoriz * Time.deltaTime;
					// The hand only moves right, so horizStart.x is the left bound and horizEnd.x
					// the right bound.
					_vec3.x = Mathf.Clamp(_vec3.x, horizStart.x, horizEnd.x);
					transform.position = _vec3;
				}
			}
		}
    
        /// <summary>
        /// The parameter shadows the seconds field; the caller passes 1.17.
        /// </summary>
        IEnumerator  LoadLevelAfterSeconds(float seconds) {
            yield return new WaitForSeconds(seconds);
            Constructor.instance.LoadLevel(Constructor.instance.levelNumber);
        }

        /// <summary>
        /// Returns false when no Hand has woken, so callers need no null check.
        /// </summary>
        public static bool IsHandEnabled()
        {
            if(null == instance) {
                return false;
            }

            return instance.isEnabledHand;
        }
    }

}
