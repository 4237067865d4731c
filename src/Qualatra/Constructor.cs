using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QualeNix;
using Vectrosity;

using DG.Tweening;

namespace Qualatra {
	public class Constructor : MonoBehaviour {
		public enum TOUCH_MODE {
			Init,
			OnDown,
			OnDrag,
			OnUp
		}

		public const string XML_LEVEL_NAME					= "SAVED_LEVELS";
		
		public bool isEnabled 								= true;

		public float timeDuration							= 1.7f;

        public static int handStateMode                     = 0;
        public static bool wasCameraCarsZoomAnimation       = false;

		public TOUCH_MODE touchMode;

		public List<int> indexes;

		public Transform blocksRoot;													// the blocks parent transform

		public Camera cam;																// main camera

		public List<CarView> cars;														// list of cars

		public TextAsset xmlLevelsFile;													// levels xml file

		public string actionString;

		public float startTime;

		public Block mainBlockCell;
		public Block blockCellV;
		public Block blockCellH;
		
		public CarView [] mainCar;
		public CarView [] car2cellsRight;
		public CarView [] car2cellsLeft;
		public CarView [] car2cellsUp;
		public CarView [] car2cellsDown;
		public CarView [] car3cellsRight;
		public CarView [] car3cellsLeft;
		public CarView [] car3cellsUp;
		public CarView [] car3cellsDown;
		
		public bool isMain;
		public bool isHorizontal;
		
		public bool isCameraViewUp;																	// camera view flag
		public bool isCameraViewRight 						= true;									// camera view flag
		public bool isCameraViewDown;																// camera view flag
		public bool isCameraViewLeft;																// camera view flag

		public bool lastIsCameraViewUp;																// last camera view flag
		public bool lastIsCameraViewRight 					= true;									// last camera view flag
		public bool lastIsCameraViewDown;															// last camera view flag
		public bool lastIsCameraViewLeft;															// last camera view flag

		public string countCellsString;																// used for the GUI drawing
		public string ijString;																		// used for the GUI drawing
		
		public string levelNumberString;															// used for the GUI drawing
		public string carViewIndexString;															// used for the GUI drawing
		
		public int countCells;																		// used for the GUI drawing
		public int ij;
		
		public int levelNumber;																		// used for the GUI drawing
		
		public int carViewIndex;																	// used for the GUI drawing
		
		public int cameraOrientationIndex;

		private int _parsedNumber;																	// used for the GUI drawing
		
		private int _viewIndex;
		
		private bool _succeeded;

		private Rect rect;
		
		private Vector3 currTouchPos;

		private VectorLine vectorLine;
		
		private ModelView _modelView;
		
		private Rect windowRect = new Rect(0, 0, 333, 40);											// used for the GUI drawing
		
		public static Constructor instance = null;													// instance 

		private void Awake() {
			instance = this;
			
			// create cars list
			cars = new List<CarView>();
			// create indexes list for line input
			indexes = new List<int>();
		}

		private void Start() {
			LibXML.GameStateData.instance.LoadData ();												// load data to detect Target Constructor Pairs for Solver

			if (!isEnabled) {
				LoadLevel (LevelManager.GetGlobalLevelNumber(LevelManager.GetCurrentGroup(), LevelManager.GetCurrentLevelInCurrentGroup()));
			} else {
				LoadLevel (1);
			}
			
			startTime = -1f;
		}
		
		private bool SetCameraViewFlags() {
			isCameraViewUp = isCameraViewRight = isCameraViewDown = isCameraViewLeft = false;
			return true;
		}

		private void Update() {
			if (isEnabled)
				ProcessConstructorLineInput();
		}

		// see if touch or mouse input
		private void ProcessConstructorLineInput() {
			if (Input.touchCount > 0) {
				CheckTouchInput();
        	} else {
				CheckMouseInput();
			}
		}
		
		// iterate the indexes and render the constructor line
		private void RenderLineInput(Vector3 point) {
			DestroyVectorLine ();
			
			// A single cell draws no line; the old line is still removed first.
			if (indexes.Count < 2)
				return;
				
			Vector3 [] points = new Vector3 [indexes.Count];
			int count = 0;
				
			foreach(int i in indexes)
				points[count++] = Grid.instance.cells[i];															// get cells

			VectorLine.SetCamera(Camera.main, true);
			vectorLine = new VectorLine ("LINE_CONSTRUCTOR_DRAW", points, Grid.instance.lineMaterial, 5.5f, LineType.Continuous);	// draw lines by points
			
			GameObject vectorCameraGameObject = GameObject.Find("VectorCam");											// drawn by this camera
			if (null != vectorCameraGameObject)
				vectorCameraGameObject.GetComponent<Camera>().depth = 17f;												// draw on top
				
			vectorLine.Draw();
		}

		public void DestroyVectorLine() {
			if (vectorLine != null) {
				VectorLine.Destroy (ref vectorLine);
				vectorLine = null;
			}
		}

		// process mouse input
		private void CheckMouseInput() {
			if (Input.GetMouseButtonDown (0)) {
				touchMode = TOUCH_MODE.OnDown;
				indexes.Clear ();																					// clear drawed indexes
				NearestCell (Camera.main.ScreenToWorldPoint (Input.mousePosition));
			} else if (Input.GetMouseButtonUp (0)) {
				touchMode = TOUCH_MODE.OnUp;
				NearestCell (Camera.main.ScreenToWorldPoint (Input.mousePosition));
				CreateBlockFromLineIndexes ();
			} else if (Input.GetMouseButton (0)) {
				touchMode = TOUCH_MODE.OnDrag;
				NearestCell (Camera.main.ScreenToWorldPoint (Input.mousePosition));
			}	
		}

		// process touch input
		private void CheckTouchInput() {
			if (Input.GetTouch (0).phase.Equals (TouchPhase.Began)) {
				touchMode = TOUCH_MODE.OnDown;
				indexes.Clear ();																					// clear drawed indexes
				NearestCell (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position));
			} else if (Input.GetTouch (0).phase.Equals (TouchPhase.Ended)) {
				touchMode = TOUCH_MODE.OnUp;
				NearestCell (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position));
				CreateBlockFromLineIndexes ();
			} else if (Input.GetTouch (0).phase.Equals (TouchPhase.Moved)) {
				touchMode = TOUCH_MODE.OnDrag;
				NearestCell (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position));
			}	
		}

		// create block from user input
		private void CreateBlockFromLineIndexes() {
			// Only a two- or three-cell line makes a block; any other count is discarded when the
			// touch ends.
			if (indexes.Count == 2 || indexes.Count == 3) {
				int rowFirst = indexes [0] / Grid.instance.cols; 
				int rowSeccond = indexes [1] / Grid.instance.cols; 
				indexes.Sort ();
				// Orientation is read from the first two cells in drag order before the sort;
				// after sorting, indexes[0] is the top-left cell, which is the anchor the block is
				// placed at.
				CreateNewObject (isMain, rowFirst == rowSeccond, indexes.Count, indexes[0]);
				actionString = "Success: block created !";
				startTime = Time.time;
			}
			indexes.Clear ();
			DestroyVectorLine ();
		}

		// set nearest cell by position
		private void NearestCell(Vector3 point) {
			// x index first
			int c = (int) ((point.x - Grid.instance.upperLeftPoint.position.x) / Grid.instance.cellWidth);
					// The position is clamped to the grid, so a drag past the edge snaps to the
					// border cell and does not go out of range.
					c = Mathf.Clamp (c, 0, Grid.instance.cols - 1);
			// now y index
			int r = (int) ((Grid.instance.upperLeftPoint.position.y - point.y) / Grid.instance.cellHeight);
					r = Mathf.Clamp (r, 0, Grid.instance.rows - 1);
					
			// cell index 
			AddNewIndex(r * Grid.instance.cols + c);
			
			// render drawn line
			RenderLineInput(point);
		}
		
		// add new index on drag enter cell
		private void AddNewIndex(int index) {
			// Cells taken by a block or already in the line are refused, and nothing is added
			// while a block is being dragged.
			if (!IsEmptyIndexGrid(index) || Block.isMovingBlock)
				return;
				
			if (indexes.Count == 0) {															// first init
				indexes.Add (index);
			} else {
				// max 2 or 3
				if (indexes.Count > 2)
					return;
					
				// get last added index value
				int rowLast = indexes [indexes.Count - 1] / Grid.instance.cols;						// count of rows is the same at all levels
				// curr index
				int rowCurr = index / Grid.instance.cols;

				// get last added index value
				int colLast = indexes [indexes.Count - 1] % Grid.instance.cols;						// count of columns is the same at all levels
				// curr index
				int colCurr = index % Grid.instance.cols;
				
				if (indexes.Count == 1) {
					// firts drag move index
					if (rowLast != rowCurr && colLast != colCurr)					// must be in the same row or column with first
						return;
					if (Mathf.Abs(rowLast - rowCurr) != 1 && Mathf.Abs(colLast - colCurr) != 1)	// must be position next to the first index
						return;
				} 
					
				if (indexes.Count > 1) {
					// second drag move	index												// the Block must be horizontal or vertical
					int i1 = indexes [0] / Grid.instance.cols;				// row start index
					int i2 = indexes [1] / Grid.instance.cols;				// row second index
					
					int j1 = indexes [0] % Grid.instance.cols;				// column start index
					int j2 = indexes [1] % Grid.instance.cols;				// column second index
				
					// With two cells set, the orientation is fixed: a horizontal line only takes
					// the next column in the same row, a vertical line only the next row in the
					// same column.
					if ((i1 == i2 && (rowLast != rowCurr || Mathf.Abs(colLast - colCurr) != 1)) ||	// horizontal Block, stop if not on next position
						(j1 == j2 && (colLast != colCurr || Mathf.Abs(rowLast - rowCurr) != 1))  ) { // vertical Block, stop if not on next position
							return;															
					}
				}

				indexes.Add (index);
			}
		}

		// check if Cell is empty
		private bool IsEmptyIndexGrid(int index) {
			// check added blocks first
			foreach(Block block in Grid.instance.blocks)
				foreach(int i in block.ij)
					if (index == i)
						return false;
			
			// check in indexes
			foreach(int i in indexes)
				if (index == i)
					return false;
						
			return true;
		}

		private void LateUpdate() {
			// TextGui takes parallel lists; each label adds one entry to every list, in this
			// order, so the lists stay aligned by index.
			LibTools.TextGui.instance.cameras.Add(null);												// add TextGui element
			LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleLeft);
			LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.65f));
			LibTools.TextGui.instance.colors.Add(Color.white);
			
			// While the level-completed screen exists the entry's label is empty, so the lists stay
			// aligned.
			if (isEnabled)
				LibTools.TextGui.instance.labels.Add(levelNumber.ToString());
			else if (null == LevelCompleted.instance)
				LibTools.TextGui.instance.labels.Add(LevelManager.GetCurrentLevelInCurrentGroup().ToString());
			else
				LibTools.TextGui.instance.labels.Add(string.Empty);
			
			LibTools.TextGui.instance.positions.Add(new Vector2(Grid.instance.levelNumber.position.x, Grid.instance.levelNumber.position.y));
			
			// The action message shows for timeDuration seconds after startTime; startTime -1
			// means there is none to show.
			if (isEnabled && startTime > 0f && ((Time.time - startTime) <= timeDuration)) {
				LibTools.TextGui.instance.cameras.Add(null);
				LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
				LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.73f));
				LibTools.TextGui.instance.colors.Add(Color.blue);
				LibTools.TextGui.instance.labels.Add(actionString);
				LibTools.TextGui.instance.positions.Add(new Vector2(0f, Grid.instance.upperLeftPoint.position.y + Grid.instance.cellHeight * 0.5f));
			} else {
				startTime = -1f;
			}
		}

		// draws cell indexes
		private void DrawDebugCellNumbers () {
			for (int row = 0; row < Grid.instance.rows; row++) {
				// The offset is row times rows, not cols, so it is a row's first cell only while
				// the grid is square.
				var c = row * Grid.instance.rows;
				LibTools.TextGui.instance.cameras.Add(null);											// add TextGui element
				LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
				LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.33f));
				LibTools.TextGui.instance.colors.Add(Color.blue);
				LibTools.TextGui.instance.labels.Add((row + 1).ToString());
				LibTools.TextGui.instance.positions.Add(new Vector2(Grid.instance.upperLeftPoint.position.x - Grid.instance.cellWidth * 0.15f, Grid.instance.cells[c].y));
			}
			
			for (int col = 0; col < Grid.instance.cols; col++) {
				LibTools.TextGui.instance.cameras.Add(null);											// add TextGui element
				LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
				LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.33f));
				LibTools.TextGui.instance.colors.Add(Color.blue);
				LibTools.TextGui.instance.labels.Add((col + 1).ToString());
				LibTools.TextGui.instance.positions.Add(new Vector2(Grid.instance.cells[col].x, Grid.instance.upperLeftPoint.position.y + Grid.instance.cellHeight * 0.15f));
			}
		}

		// draw the constructor tool text fields
		private void OnGUI() {
			if (isEnabled)
				DrawConstructorTool();
		}

		private void DrawConstructorTool() {
			windowRect = GUILayout.Window(1, windowRect, DoControlsWindow, "CONSTRUCTOR LEVEL");
		}
		
		private void DoControlsWindow(int windowID) {
			if (GUILayout.Button ("DELETE ALL BLOCKS", GUILayout.Width(255f), GUILayout.Height(35f))) {
				DeleteAllBlocks(true);
			} 
			if (GUILayout.Button ("DELETE LAST TOUCHED BLOCK", GUILayout.Width(255f), GUILayout.Height(35f))) {
				DeleteLastTouchedBlock();
			} 

			isMain = GUILayout.Toggle (isMain, "Is Main");
			
			isCameraViewUp = GUILayout.Toggle (isCameraViewUp, "Camera UP");
			// Each toggle compares with its last state so SetCameraView runs once per change.
			// SetCameraViewFlags clears all four flags and returns true, so only the clicked view
			// stays set.
			if (isCameraViewUp != lastIsCameraViewUp) {
					lastIsCameraViewUp = isCameraViewUp;
					if (isCameraViewUp) {
						isCameraViewUp = SetCameraViewFlags();
						SetCameraView();
					}						
			} 
			isCameraViewRight = GUILayout.Toggle (isCameraViewRight, "Camera RIGHT");		
			if (isCameraViewRight != lastIsCameraViewRight) {
					lastIsCameraViewRight = isCameraViewRight;
					if (isCameraViewRight) {
						isCameraViewRight = SetCameraViewFlags();
						SetCameraView();		
					}					
			} 
			isCameraViewDown = GUILayout.Toggle (isCameraViewDown, "Camera DOWN");
			if (isCameraViewDown != lastIsCameraViewDown) {
					lastIsCameraViewDown = isCameraViewDown;
					if (isCameraViewDown) {
						isCameraViewDown = SetCameraViewFlags();
						SetCameraView();
					}
			} 
			isCameraViewLeft = GUILayout.Toggle (isCameraViewLeft, "Camera LEFT");
			if (isCameraViewLeft != lastIsCameraViewLeft) {
					lastIsCameraViewLeft = isCameraViewLeft;
					if (isCameraViewLeft) {
						isCameraViewLeft = SetCameraViewFlags();
						SetCameraView();
					}
			} 
			
			levelNumberString = levelNumber.ToString();
			GUILayout.Label ("Level Number: ");		
			levelNumberString = GUILayout.TextField(levelNumberString);
			// Unparsable text keeps the old number; the result is clamped to at least 1.
			levelNumber = int.TryParse(levelNumberString, out _parsedNumber) ? _parsedNumber : levelNumber;
			levelNumber = Mathf.Clamp(levelNumber, 1, int.MaxValue);
			
			carViewIndexString = carViewIndex.ToString();
			GUILayout.Label ("Car View Index: ");		
			carViewIndexString = GUILayout.TextField(carViewIndexString);
			carViewIndex = int.TryParse(carViewIndexString, out _parsedNumber) ? _parsedNumber : carViewIndex;
			carViewIndex = Mathf.Clamp(carViewIndex, 0, int.MaxValue);
			
			if (GUILayout.Button ("GENERATE BLOCKS", GUILayout.Width(255f), GUILayout.Height(35f))) {
				LevelGenerator.GenerateBlocks(true);
			} 
			if (GUILayout.Button ("SHUFFLE BLOCKS", GUILayout.Width(255f), GUILayout.Height(35f))) {
				LevelGenerator.ShuffleBlocks();
			} 
			
			// save xml level button
			if (GUILayout.Button ("SAVE LEVEL", GUILayout.Width(125f), GUILayout.Height(35f))) {
				SaveLevel();
			} 
			// delete xml level button
			if (GUILayout.Button ("DELETE LEVEL", GUILayout.Width(125f), GUILayout.Height(35f))) {
				DeleteLevel();
			} 
			// load xml level button
			if (GUILayout.Button ("LOAD LEVEL", GUILayout.Width(125f), GUILayout.Height(35f))) {
				LoadLevel();
			} 
			
			// prev/next level buttons
			GUILayout.BeginHorizontal ();
			// prev button
			if (GUILayout.Button ("PREV LEVEL", GUILayout.Width(125f), GUILayout.Height(35f))) {
				levelNumber--;
				levelNumber = Mathf.Clamp(levelNumber, 1, int.MaxValue);
				LoadLevel ();
			} 
			// next button
			if (GUILayout.Button ("NEXT LEVEL", GUILayout.Width(125f), GUILayout.Height(35f))) {
				levelNumber++;
				levelNumber = Mathf.Clamp(levelNumber, 1, int.MaxValue);
				LoadLevel ();
			} 
			GUILayout.EndHorizontal ();
			
			// save target xml level button for Solver Target Constructor Pairs
			if (GUILayout.Button ("SAVE TARGET for SOLVER", GUILayout.Width(250f), GUILayout.Height(35f)) ) {
				SaveTargetLevel();
			}
			
			// clear targets for the current level
			foreach (LibXML.MD.LD t in LibXML.GameStateData.instance.myData.ls)
				if (t.lN == levelNumber) {
						if (GUILayout.Button("CLEAR TARGETs for SOLVER", GUILayout.Width(250f), GUILayout.Height(35f))) {
							// Targets are cleared in memory and written at once with SaveData.
							t.tBS.Clear();
							LibXML.GameStateData.instance.SaveData ();
						}
						break;
				}
				
			// display targets count
			foreach (LibXML.MD.LD t in LibXML.GameStateData.instance.myData.ls)
				if (t.lN == levelNumber) {
					if (null != t.tBS)
						GUILayout.Label ("Count Solver Targets: " + t.tBS.Count.ToString());		
					break;
				}
				
			GUI.DragWindow();		
		}
		
		private void DeleteAllBlocks(bool showActionString = false) {
			foreach(Block b in Grid.instance.blocks) {
				if (null == b)
					continue;
				Destroy (b.gameObject);
				if (showActionString) {
					actionString = "Success: blockS deleted !";
					startTime = Time.time;
				}
			}
			Grid.instance.blocks.Clear ();
			// An empty board numbers its blocks from 0 again, as a load does, so a main car drawn
			// first gets id 0, which the solver takes for the main car, and the ids that a target
			// stores are the ids that the saved level loads with.
			Block.lastID = 0;
			ClearCarsView();
		}
		
		private void DeleteLastTouchedBlock() {
			if (null != Block.lastTouchedBlock) {
				// The block and its CarView leave their lists before they are destroyed, so no
				// destroyed reference stays in Grid.instance.blocks or cars.
				Grid.instance.blocks.Remove(Block.lastTouchedBlock);
				CarView cv = FindCarByBlock(Block.lastTouchedBlock);
				if (null != cv) {
					cars.Remove(cv);
					Destroy (cv.gameObject);
				}
				Destroy (Block.lastTouchedBlock.gameObject);
				Block.lastTouchedBlock = null;
				actionString = "Success: block deleted !";
				startTime = Time.time;
			}
		}
		
		private void SaveTargetLevel() {
			// SaveData runs whatever the result; false means there was nothing on the board to
			// store as a target.
			_succeeded = LibXML.GameStateData.instance.SaveTargetBoardsSolver(levelNumber);
			LibXML.GameStateData.instance.SaveData ();
			if (_succeeded) {
				actionString = "Success: Target Saved !";
				startTime = Time.time;
			} else {
				actionString = "Level empty !";
				startTime = Time.time;
			}
		}

		private void SaveLevel() {
			_succeeded = LibXML.GameStateData.instance.ManageData(levelNumber);
			LibXML.GameStateData.instance.SaveData ();
			if (_succeeded) {
				actionString = "Success: Level Saved !";
				startTime = Time.time;
			}	else {
				actionString = "Level empty !";
				startTime = Time.time;
			}
		}

		private void DeleteLevel() {
			// The second argument makes ManageData delete; false means no level with this number
			// was found. The board is cleared either way.
			_succeeded = LibXML.GameStateData.instance.ManageData(levelNumber, true);
			LibXML.GameStateData.instance.SaveData ();
			if (_succeeded) {
				actionString = "Success: Level Deleted !";
				startTime = Time.time;
			}	else {
				actionString = "Level not found !";
				startTime = Time.time;
			}
			DeleteAllBlocks();
		}

		public void ClearCarsView() {
			if (null == cars || cars.Count == 0)
				return;
			
			foreach(CarView cv in cars) {
				if (null == cv)
					continue;
				// DestroyImmediate removes the cars in the same frame, before new ones are made
				// during a reload.
				DestroyImmediate(cv.gameObject);
			}
			cars.Clear ();
		}
		
		public CarView FindCarByBlock(Block b) {
			if (null != cars && (cars.Count > 0) && (null != b)) {
				foreach(CarView cv in cars) {
					if (null == cv || null == cv.block || cv.block != b)
						continue;
					return cv;
				}
			}
			return null;
		}

		public bool EnableDisableCarPlanes() {
			bool planesOn = false;
			bool firstFound = false;
			if (null != cars && cars.Count > 0) {
				foreach(CarView cv in cars) {
					if (null == cv || null == cv.planeView)
						continue;
					if (!firstFound) {
						firstFound = true;

						// get first MainCarView planeView state
						planesOn = !cv.planeView.enabled;	// disable if already enabled
					}

					// disable all others planes
					cv.planeView.enabled = planesOn;
					if (planesOn) {	// enabled, set plane colors to current season color
						if (cv.block.isMain) 
							cv.planeView.material.SetColor("_Color", Seasons.instance.GetMainPlaneViewColor());
						else if (2 == cv.block.countCells)
							cv.planeView.material.SetColor("_Color", Seasons.instance.Get2CellsPlaneViewColor());
						else
							cv.planeView.material.SetColor("_Color", Seasons.instance.Get3CellsPlaneViewColor());
					}
				}
			}
			return planesOn;
		}

		public void EnableCarView(CarView cv, bool enable) {
			// cv is used before its null check, so a null argument still fails here.
			cv.isCarEnabled = enable;
			if (null != cv && null != cv.GetComponent<Renderer>())
				cv.GetComponent<Renderer>().enabled = enable;
			for (int i = 0; i < cv.transform.childCount; i++)
				cv.transform.GetChild(i).gameObject.SetActive(enable);
		}

		// load the current level of the current group
		public void LoadLevelEvent() {
			levelNumber = LevelManager.GetGlobalLevelNumber(LevelManager.GetCurrentGroup(), LevelManager.GetCurrentLevelInCurrentGroup());
			LoadLevel();
		}
		
		public void LoadLevel(int number) {
			levelNumber = number;
			LoadLevel();
		}
		
		// load level by number
		private bool LoadLevel() {		
			// Block ids restart from 0 on every load, so the CarView names that use b.id repeat
			// from level to level.
			Block.lastID = 0;

            if (handStateMode != 2)
                DisableMusic();
			
			if (null != LevelCompleted.instance)
				DestroyImmediate (LevelCompleted.instance.gameObject);

			ClearCarsView();

			// reset carsPlane position and rotation
			Grid.instance.carsPlane.position = new Vector3(0f, 0f, 0f);
			// carsPlane is reset before new cars are parented to it, so a transform left by an
			// earlier level or animation does not carry over.
			Grid.instance.carsPlane.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			Grid.instance.carsPlane.localScale = new Vector3(1f, 1f, 1f);
			
			// Only the first stored entry with this level number is used; without one, the method
			// falls through to "Level not found" and the board is cleared.
			foreach (LibXML.MD.LD level in LibXML.GameStateData.instance.myData.ls) {
				if (level.lN != levelNumber)
					continue;
				
				// set grid data
				Grid.instance.Init ();
				// set camera to correct position
				SetCameraView();
				
				// create Blocks
				Block b = _InstantiateNewObject (true, level.mB.iH, level.mB.c, level.mB.sI);
				       b.Init ();
					
				foreach(LibXML.BT t in level.bs) {
					b = _InstantiateNewObject (false, t.iH, t.c, t.sI);
					b.Init ();
				}
				
				Seasons.SetSeason();
				
				EnableDisableMusic();
				
				// set action
				actionString = "Success: Level Loaded !";
				startTime = Time.time;

				// clear
				Solver.instance.solutionMoves.Clear ();

				// set best score panel status 
				SetBestScorePanelStatus();
				
				// if start animation, start
                if (null != Grid.instance && null != Grid.instance.carsCameraGameObject && null != Grid.instance.carsCameraGameObject.GetComponent<Camera>() &&
                        null != Grid.instance.carsCameraGameObject.GetComponent<Animation>() && !wasCameraCarsZoomAnimation) {

                    // The zoom plays only while wasCameraCarsZoomAnimation is false; this
                    // coroutine sets it true after a delay, so later loads in the session skip the
                    // animation.
                    StartCoroutine(WasCameraZoom());

                    Animation anim = Grid.instance.carsCameraGameObject.GetComponent<Animation>();
                    // Clip name is built from _viewIndex and the main block's sI minus 11, e.g. view
                    // 2 with sI 13 plays "CameraCarsAnimation_2_2"; SetCameraView must run first
                    // so _viewIndex matches this level.
                    anim.CrossFade("CameraCarsAnimation_" + _viewIndex + "_" + ((level.mB.sI - 11)), 0.1f);
				}
				
				// Blocks are pushed to z 125 after every successful load, whatever z they had
				// before.
				blocksRoot.transform.position = new Vector3(blocksRoot.transform.position.x, blocksRoot.transform.position.y, 125f);
				
				// A level loaded from data gets no CarViews here; cars are only made through
				// CreateNewObject / SetCarViewSeason.
				return true;
			}
			
			// not found
			actionString = "Level not found !";
			startTime = Time.time;
			
			// on Level Not Found, remove the existing Blocks
			DeleteAllBlocks();
			
			return false;
		}

		public int ViewIndex { get { return _viewIndex; }}
		
		private void SetCameraView() {
			// Camera will rotate 90 degrees
			
			_viewIndex = 1;
			if (null != Grid.instance && null != Grid.instance.carsCameraGameObject && null != Grid.instance.blocksCameraGameObject) {
				if (!isEnabled) {
					// In play the view cycles with the level number: level 1 gives 0 (Right), 2
					// gives 1 (Down), 5 gives 0 again.
					_viewIndex = (levelNumber - 1) % 4;		// count of view
				} else {
					if (isCameraViewUp) 
						_viewIndex = 3;
					else if (isCameraViewRight)
						_viewIndex = 0;
					else if (isCameraViewDown)
						_viewIndex = 1;
					else if (isCameraViewLeft)
						_viewIndex = 2;
				}

				// set camera position rotation and postion 
				Vector3 rot = new Vector3(330f, 0f, 0f);
				Vector3 pos = Grid.instance.carsCameraGameObject.transform.position;
				float z = 0f;
				
				cameraOrientationIndex = _viewIndex;
				
				// Each case sets the cars camera pose and the matching z roll for the blocks
				// camera; the two must agree so blocks and car models line up. Any other value
				// keeps the Right pose defaults.
				switch(_viewIndex) {	
					case 0: Grid.instance.cameraOrientation = ModelView.VIEW_TYPE.Right; rot = new Vector3(330f, 0f, 0f); z =   0f; pos = new Vector3( .35f, -10f, 6f); break;
					case 1: Grid.instance.cameraOrientation = ModelView.VIEW_TYPE.Down; rot = new Vector3(0f, 330f, 090f); z =  90f; pos = new Vector3(9.40f,  -1f, 5f); break;
					case 2: Grid.instance.cameraOrientation = ModelView.VIEW_TYPE.Left; rot = new Vector3(30f,  0f, 180f); z = 180f; pos = new Vector3( .40f, 8.5f, 5f); break;
					case 3: Grid.instance.cameraOrientation = ModelView.VIEW_TYPE.Up;   rot = new Vector3(0f, 30f, 270f);  z = 270f; pos = new Vector3(-9.0f,  -1f, 5f); break;
				}
				
				Grid.instance.carsCameraGameObject.transform.position = pos;
				Grid.instance.carsCameraGameObject.transform.rotation = Quaternion.Euler(rot);
				
				// rotate Texture in correct position
				rot = Grid.instance.blocksCameraGameObject.transform.eulerAngles;
				// Only the z roll of the blocks camera changes; its x and y angles are kept.
				rot.z = z;		// set camera rotation
				Grid.instance.blocksCameraGameObject.transform.rotation = Quaternion.Euler(rot);
			}
		}
		
		private IEnumerator WasCameraZoom() {
			float sec;
			if (Hand.IsHandEnabled())
				sec = Hand.instance.secondsToWait + 0.17f;
			else
				sec = 0.1f;
			yield return new WaitForSeconds(sec);

			wasCameraCarsZoomAnimation = true;
		}

		// set music controller values
		public static void EnableDisableMusic() {

            // In mode 2 the clip and the music enable flags are left as they are, so audio playing
            // from the previous state carries on.
            if (handStateMode != 2) {

                if (Seasons.SUMMER == Seasons.GetCurrentSeason()) {
                    // set random sound
                    if (Grid.instance.summerAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.summerAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.summerAudioClipsRandom.Length)];
                    else if (Grid.instance.mainAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.mainAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.mainAudioClipsRandom.Length)];
                } else if (Seasons.AUTUMN == Seasons.GetCurrentSeason()) {
                    // set random sound
                    if (Grid.instance.autumnAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.autumnAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.autumnAudioClipsRandom.Length)];
                    else if (Grid.instance.mainAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.mainAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.mainAudioClipsRandom.Length)];
                } else if (Seasons.WINTER == Seasons.GetCurrentSeason()) {
                    // set random sound
                    if (Grid.instance.winterAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.winterAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.winterAudioClipsRandom.Length)];
                    else if (Grid.instance.mainAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.mainAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.mainAudioClipsRandom.Length)];
                } else if (Seasons.SPRING == Seasons.GetCurrentSeason()) {
                    // set random sound
                    if (Grid.instance.springAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.springAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.springAudioClipsRandom.Length)];
                    else if (Grid.instance.mainAudioClipsRandom.Length > 0)
                        Grid.instance.mainAudioSource.clip = Grid.instance.mainAudioClipsRandom[UnityEngine.Random.Range(0, Grid.instance.mainAudioClipsRandom.Length)];
                }

                // MusicActive defaults to 1, so music plays unless the preference was stored as
                // another value; the baby track is turned off on both branches.
                if (UnityEngine.PlayerPrefs.GetInt("MusicActive", 1) == 1) {
                    Grid.instance.EnableBgAudio(true);
                    Grid.instance.EnableBabyBgAudio(false);
                } else {
                    Grid.instance.EnableBgAudio(false);
                    Grid.instance.EnableBabyBgAudio(false);
                }
            }

            // handStateMode steps 1 to 2 to 3 on successive calls and then stays; while it is 2,
            // music selection is skipped here and LoadLevel does not silence the music.
            if (handStateMode == 1) 
                handStateMode++;
            else if (handStateMode == 2) 
                handStateMode++;
		}
		
		public static void DisableMusic() {
			Grid.instance.EnableBgAudio(false);
			Grid.instance.EnableBabyBgAudio(false);
		}
		
		public void SetBestScorePanelStatus() {
			if (!isEnabled) { // not editor, set best score panel status
				int group = LevelManager.GetCurrentGroup();
				int level = LevelManager.GetCurrentLevelInCurrentGroup();
				int bestMoves = LevelManager.GetInt (Grid.BEST_SCORE_TAG + "_Group_" + group.ToString () + "_Level_" + level.ToString () + "_MOVES", -1);
				float bestTime = LevelManager.GetFloat (Grid.BEST_SCORE_TAG + "_Group_" + group.ToString () + "_Level_" + level.ToString () + "_TIME", -1f);

				// The panel appears only when both a move count and a time above zero are saved
				// for the current group and level.
				if (bestMoves <= 0 || bestTime <= 0)	{ // no value saved, disable components
					Grid.instance.bestScorePanel.GetComponent<Renderer>().enabled = false;
					Grid.instance.bestClock.GetComponent<Renderer>().enabled = false;
				} else {									// saved value, enable panel and set score values to textures
					Grid.instance.bestScorePanel.GetComponent<Renderer>().enabled = true;
					Grid.instance.bestClock.GetComponent<Renderer>().enabled = true;
					Grid.instance.bestScoreMoves = bestMoves;
					Grid.instance.bestScoreTimeDuration = bestTime;
				}
			} else { // editor
				Grid.instance.bestScorePanel.GetComponent<Renderer>().enabled = false;
				Grid.instance.bestClock.GetComponent<Renderer>().enabled = false;
			}
		}

		// create block method
		private Block _InstantiateNewObject(bool main, bool horizontal, int count, int ijk) {
			Block b;
			
			// instantiate Block object
			if (main) {
				// main and horizontal block are the same
				b = Instantiate(mainBlockCell);
				b.isMain = true;
			} else {
				if (horizontal)
					b = Instantiate(blockCellH);
				else
					b = Instantiate(blockCellV);
				b.isMain = false;
			}
			
			if (horizontal) {
				// set the block local scale size
				b.transform.localScale = new Vector3(Grid.instance.cellWidth * count, Grid.instance.cellHeight * 0.95f, transform.localScale.z);
				
				// set collider size
				b.scaleWidth  = b.transform.localScale.x;
				b.scaleHeight = b.transform.localScale.y;
				
				// A negative ijk means an editor-placed block: ij picks a 1-based row (horizontal)
				// or column (vertical), and the loop tries each slot until CheckRectIntersect
				// finds no overlap. If every slot overlaps, the block stays at the last one tried.
				if (ijk < 0) {		// new Block created with this method
					ij = Mathf.Clamp(ij, 1, Grid.instance.rows);																	// force row in bounds
					for (int i = 0; i < Grid.instance.cols; i++) {
						b.transform.localPosition = new Vector3(Grid.instance.cells[(ij - 1) * Grid.instance.cols + i].x - (Grid.instance.cellWidth * 0.5f) + (b.transform.localScale.x * 0.5f), 
																Grid.instance.cells[(ij - 1) * Grid.instance.cols].y, 
																b.transform.localPosition.z);
						if (!b.CheckRectIntersect()) { // stop at the first position free of existing Block objects
							break;
						}
					}
				} else {			// Block loaded from xml file, no control
					// A cell index from saved data is used as it is, with no bounds or overlap
					// check.
					b.transform.localPosition = new Vector3(Grid.instance.cells[ijk].x - (Grid.instance.cellWidth * 0.5f) + (b.transform.localScale.x * 0.5f), 
															Grid.instance.cells[ijk].y, 
															b.transform.localPosition.z);
				}
			} else {
				// set the block local scale size
				b.transform.localScale = new Vector3(Grid.instance.cellWidth * 0.95f, Grid.instance.cellHeight * count, transform.localScale.z);
				
				// set collider size
				b.scaleWidth  = b.transform.localScale.x;
				b.scaleHeight = b.transform.localScale.y;
				
				if (ijk < 0) {		// new Block created with this method
					ij = Mathf.Clamp(ij, 1, Grid.instance.cols);																	// force col in bounds
					for (int i = 0; i < Grid.instance.rows; i++) {
						b.transform.localPosition = new Vector3(Grid.instance.cells[ij - 1].x, 
																Grid.instance.cells[i * Grid.instance.cols + (ij - 1)].y + (Grid.instance.cellHeight * 0.5f) - (b.transform.localScale.y * 0.5f), 
																b.transform.localPosition.z);
						if (!b.CheckRectIntersect()) { // stop at the first position free of existing Block objects
							break;
						}
					}
				} else {			// Block loaded from xml file, no control
					b.transform.localPosition = new Vector3(Grid.instance.cells[ijk].x, 
															Grid.instance.cells[ijk].y + (Grid.instance.cellHeight * 0.5f) - (b.transform.localScale.y * 0.5f), 
															b.transform.localPosition.z);
				}

			}

			b.transform.parent = blocksRoot;							// make child of blocksRoot
			// The clone is named by the block count before it is added, so the first block gets
			// suffix 0.
			b.name = b.name.Replace("Prefab(Clone)", Grid.instance.blocks.Count.ToString());
			
			// set car and the other values
			b.Init();
			
			// add to list, if not exists
			if (!Grid.instance.blocks.Contains(b))
				Grid.instance.blocks.Add(b);
			
			return b;
		}
		
		// new Block object is created
		public Block CreateNewObject(bool main, bool horizontal, int count, int ijk) {
			Block b = _InstantiateNewObject(main, horizontal, count, ijk);
			SetCarViewSeason (b);
			return b;
		}
		
		// create CarView also
		public void SetCarViewSeason(Block b) {
			CarView cb = FindCarByBlock (b);
			
			if (null != cb) {
				DestroyImmediate(cb.gameObject);
				cb = null;
			}
			
			if (b.isMain) {
				cb = Instantiate(mainCar[Random.Range(0, mainCar.Length)]);
			} else if (b.countCells == 2) {
				if (b.direction == Block.DIRECTION.Horizontal) {
					// Random.Range over 0 to 1233 with % 2 gives a roughly even choice of facing.
					if (Random.Range(0, 1234) % 2 == 0)
						cb = Instantiate(car2cellsLeft[Random.Range(0, car2cellsLeft.Length)]);
					else
						cb = Instantiate(car2cellsRight[Random.Range(0, car2cellsRight.Length)]);
				} else {
					if (Random.Range(0, 1234) % 2 == 0)
						cb = Instantiate(car2cellsUp[Random.Range(0, car2cellsUp.Length)]);
					else
						cb = Instantiate(car2cellsDown[Random.Range(0, car2cellsDown.Length)]);
				}
			} else if (b.countCells == 3) {
				if (b.direction == Block.DIRECTION.Horizontal) {
					if (Random.Range(0, 1234) % 2 == 0)
						cb = Instantiate(car3cellsLeft[Random.Range(0, car3cellsLeft.Length)]);
					else
						cb = Instantiate(car3cellsRight[Random.Range(0, car3cellsRight.Length)]);
				} else {
					if (Random.Range(0, 1234) % 2 == 0)
						cb = Instantiate(car3cellsUp[Random.Range(0, car3cellsUp.Length)]);
					else
						cb = Instantiate(car3cellsDown[Random.Range(0, car3cellsDown.Length)]);
				}
			}
			
			// A non-main block whose cell count is neither 2 nor 3 gets no car, and b.cv is set to
			// null.
			if (null != cb) {
				cb.block = b;
				cb.name = cb.name.Replace("(Clone)", b.id.ToString());
				cb.transform.parent = Grid.instance.carsPlane;
				cb.planeView.enabled = false;

				// remove prefab audio on instantiate, for random enable / disable cars sounds
				if (null != cb.GetComponent<AudioSource>()) {
					cb.GetComponent<AudioSource>().Stop();
					cb.GetComponent<AudioSource>().enabled = false;
				}

				_modelView = cb.GetComponentInChildren<ModelView>();
				// The model needs Grid.instance.cameraOrientation already set by SetCameraView to
				// pick its view type.
				_modelView.Init();			// set the correct view type for the Model
				
				cars.Add(cb);
			}
			
			// set Block to car initial
			b.cv = cb;

			// disable audio for moving effect
			b.DisableAllSounds();
		}
		
		public void OnApplicationQuit() {
			QualeNix.PlayerPrefs.Save ();
		}
	}
}
