/*
 * Holds the board's geometry, blocks, move list and play timer, and draws the per-frame HUD
 * labels. Awake measures the board between the two corner transforms and builds a row-major list
 * of cell centres; Start then collects the scene's Block objects and the summer pool. While state
 * is Running, LateUpdate accumulates play time, and each frame it appends move and time labels to
 * LibTools.TextGui's parallel lists after Update has called TextGui.Clear. Other code reaches the
 * board through the static instance, which also owns DrawGrid's Vectrosity line overlay and the
 * plane colour toggle.
 */
using UnityEngine;
using System.Collections.Generic;
using LibXML.MD;
using VectorLine = Vectrosity.VectorLine;
using LineType = Vectrosity.LineType;

namespace Qualatra
{
	public class Grid : MonoBehaviour 
	{
		/// <summary>
		/// Set in Awake; Exit and LevelGenerator read cell sizes, rows, cols and blocks through it.
		/// </summary>
		public static Grid instance;

		public bool isAutoCarViewOffset = true;
		public ModelView.VIEW_TYPE cameraOrientation;
		public AudioSource mainAudioSource;
		public AudioClip mainAudioClip;
		public AudioClip babiesBgAudioClip;
		public AudioClip snowImpactAudioClip;
		public AudioClip splashAudioClip;
		public bool enableBgAudio = true;
		public bool enableBabyBgAudio = true;

		public AudioClip[] mainAudioClipsRandom;
		public AudioClip[] summerAudioClipsRandom;
		public AudioClip[] autumnAudioClipsRandom;
		public AudioClip[] winterAudioClipsRandom;
		public AudioClip[] springAudioClipsRandom;
		public GameObject levelCompletedPrefab;
		public GameObject buttonsGameObject;
		public GameObject topMenuBarsGameObject;
		public GameObject carsCameraGameObject;
		public GameObject blocksCameraGameObject;
		public Material lineMaterial;
		public static string BEST_SCORE_TAG = "LevelManager_BestScore";
		public int bestScoreMoves;
		public float bestScoreTimeDuration;
		public Transform pool;
		public Transform bestClock;
		public Transform actualScore;
		public Transform bestScorePanel;
		public Transform bestScore;

		public Transform levelNumber;
		public Transform carsPlane;

		public Texture2D starTexture;
		public Texture2D emptyStarTexture;
		public Transform firstStar;
		public Transform secondStar;
		public Transform thirdStar;
		public float gameTimeDuration;
		public int minutes;
		public int seconds;
		/// <summary>
		/// Star thresholds in seconds of play time; UpdateStars expects them strictly ascending,
		/// since each band divides by the gap between neighbouring thresholds.
		/// </summary>
		public int SECONDS_FOR_THREE_STARS = 30;
		public int SECONDS_FOR_TWO_STARS = 60;
		public int SECONDS_FOR_ONE_STAR = 90;

		/// <summary>
		/// Only Running advances gameTimeDuration in LateUpdate; Finished stops label drawing once
		/// a LevelCompleted instance exists.
		/// </summary>
		public STATE state;
		/// <summary>
		/// Clamped to 6 to 8 in Awake, before the cell sizes are derived from them.
		/// </summary>
		public int rows = 6;
		public int cols = 6;
		public Transform upperLeftPoint;
		public Transform lowerRightPoint;
		public Transform cornerTopLeft;
		public Transform cornerBottomRight;
		public Transform movesCounterTransform;
		public Transform movesCounterTransform2;
		public Transform congratsTransform;
		public Transform timeTransform;
		public Transform timeTransform2;
		public Transform prevLevelTransform;

		/// <summary>
		/// Cell centres in row-major order: row i, column j sits at index i × cols + j, the same
		/// scheme LevelGenerator uses for block ij values.
		/// </summary>
		public List<Vector3> cells;
		public List<Block> blocks;
		/// <summary>
		/// Its Count is drawn as the move counter every frame.
		/// </summary>
		public List<Move> moves;

		public float width;
		public float height;
		public float cellWidth;
		public float cellHeight;

		/// <summary>
		/// Scratch vectors reused by Awake and DrawGrid.
		/// </summary>
		Vector3 _v31;
		Vector3 _v32;
		
		/// <summary>
		/// The Vectrosity grid overlay; DestroyVectorLine releases it and sets it back to null.
		/// </summary>
		private VectorLine vectorLine;
		
		void Awake()
		{
			instance = this;
			
			blocks = new List<Block>();
			cells = new List<Vector3>();
			moves = new List<Move>();

			// Absolute differences keep the size positive however the corners are placed; the cell
			// centres below still step right and down from upperLeftPoint.
			width = Mathf.Abs(lowerRightPoint.position.x - upperLeftPoint.position.x);
			height = Mathf.Abs(lowerRightPoint.position.y - upperLeftPoint.position.y);

			rows = Mathf.Clamp (rows, 6, 8);
			cols = Mathf.Clamp (cols, 6, 8);

			// Example: a board 6 units wide with 6 columns gives cellWidth 1, so column 0's centre
			// lies 0.5 right of upperLeftPoint.
			cellWidth = width / cols;
			cellHeight = height / rows;
			
			cells.Clear ();
			for (int i = 0; i < rows; i++) 
			{
				for (int j = 0; j < cols; j++) 
				{
					_v31 = new Vector3(upperLeftPoint.position.x + cellWidth * (j + 0.5f),
					                        upperLeftPoint.position.y - cellHeight * (i + 0.5f),
					                        upperLeftPoint.position.z);
					cells.Add (_v31);
				}
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			Init ();
		}

		/// <summary>
		/// Resets state, timer and moves, destroys the listed blocks immediately so the
		/// FindObjectsOfType call below no longer returns them, then fills the list with every
		/// Block left in the scene.
		/// </summary>
		public void Init () 
		{
			state = STATE.Init;
			gameTimeDuration = 0f;
			moves.Clear ();
			foreach (Block b in blocks)
			{
				// Entries whose objects were already destroyed compare equal to null under Unity's
				// comparison and are skipped.
				if (null != b) 
				{
					GameObject.DestroyImmediate(b.gameObject);
				}
			}
			blocks.Clear ();
			blocks.AddRange ((Block[])(UnityEngine.Object.FindObjectsOfType (typeof(Block))));


			// Needs Seasons.instance to exist by the time Init runs.
			pool = Seasons.instance.poolSummer.transform;
		}

		public void EnableBgAudio(bool enable)
		{
		}

		/// <summary>
		/// Starts or stops the AudioSource on every CarView in the scene, skipping CarViews without
		/// one; the source is enabled before Play and stopped before being disabled.
		/// </summary>
		public void EnableBabyBgAudio(bool enable)
		{
			CarView[] cvs = (CarView[])(UnityEngine.Object.FindObjectsOfType (typeof(CarView)));
			foreach (CarView cv in cvs) 
			{
				if (null == cv.GetComponent<AudioSource> ()) 
					continue;

				if (enable) 
				{
					cv.GetComponent<AudioSource> ().enabled = true;
					cv.GetComponent<AudioSource> ().Play ();
				} 
				else 
				{
					cv.GetComponent<AudioSource> ().Stop ();
					cv.GetComponent<AudioSource> ().enabled = false;
				}
			}
		}

		/// <summary>
		/// Same switch for a single CarView; without an AudioSource it does nothing.
		/// </summary>
		public void EnableBabyBgAudio(CarView carView, bool enable)
		{
			if (null == carView.GetComponent<AudioSource> ()) 
				return;
			
			if (enable) 
			{
				carView.GetComponent<AudioSource> ().enabled = true;
				carView.GetComponent<AudioSource> ().Play ();
			} 
			else 
			{
				carView.GetComponent<AudioSource> ().Stop ();
				carView.GetComponent<AudioSource> ().enabled = false;
			}
		}

		// Update is called once per frame
		void Update () 
		{
			// Update runs before LateUpdate within a frame, so this call comes before the labels
			// LateUpdate appends for the same frame.
			LibTools.TextGui.Clear ();
		}

		/// <summary>
		/// Below the three-star threshold two stars are full and the third drains from 100 to 0
		/// percent; each later band drains the next star, and past the one-star threshold all are
		/// empty. Example with the defaults at 45 s: the second band gives up = (45 − 30) / 30 =
		/// 0.5, so the second star shows 50 percent.
		/// </summary>
		void UpdateStars()
		{
			if (gameTimeDuration < SECONDS_FOR_THREE_STARS) 
			{
				float up = gameTimeDuration / SECONDS_FOR_THREE_STARS;
				SetStar (firstStar, starTexture, 100.0f, 0.0f, 0.0f);
				SetStar (secondStar, starTexture, 100.0f, 0.0f, 0.0f);
				SetStar (thirdStar, starTexture, (1.0f - up) * 100, 0.0f, 0.0f);
			}
			else if (gameTimeDuration < SECONDS_FOR_TWO_STARS) 
			{
				float up = (gameTimeDuration - SECONDS_FOR_THREE_STARS) / (SECONDS_FOR_TWO_STARS - SECONDS_FOR_THREE_STARS);
				SetStar (firstStar, starTexture, 100.0f, 0.0f, 0.0f);
				SetStar (secondStar, starTexture, (1.0f - up) * 100, 0.0f, 0.0f);
				SetStar (thirdStar, emptyStarTexture, 0.0f, 0.0f, 0.0f);
			}
			else if (gameTimeDuration < SECONDS_FOR_ONE_STAR) 
			{
				float up = (gameTimeDuration - SECONDS_FOR_TWO_STARS) / (SECONDS_FOR_ONE_STAR - SECONDS_FOR_TWO_STARS);
				SetStar (firstStar, starTexture, (1.0f - up) * 100, 0.0f, 0.0f);
				SetStar (secondStar, emptyStarTexture, 0.0f, 0.0f, 0.0f);
				SetStar (thirdStar, emptyStarTexture, 0.0f, 0.0f, 0.0f);
			}
			else
			{
				SetStar (firstStar, emptyStarTexture, 0.0f, 0.0f, 0.0f);
				SetStar (secondStar, emptyStarTexture, 0.0f, 0.0f, 0.0f);
				SetStar (thirdStar, emptyStarTexture, 0.0f, 0.0f, 0.0f);
			}
		}

		/// <summary>
		/// Writes the texture and fill values into shader properties of the star renderer's
		/// material; every caller here passes 0 for percentsDown and clearAlpha.
		/// </summary>
		void SetStar(Transform star, Texture2D texture, float percentsUp, float percentsDown, float clearAlpha)
		{
			star.GetComponent<Renderer> ().material.SetTexture ("_MainTex", texture);
			star.GetComponent<Renderer> ().material.SetFloat ("_PercentsUp", percentsUp);
			star.GetComponent<Renderer> ().material.SetFloat ("_PercentsDown", percentsDown);
			star.GetComponent<Renderer> ().material.SetFloat ("_ClearAlpha", clearAlpha);
		}

		/// <summary>
		/// On completion hides the buttons and top menu bars and spawns the completion prefab;
		/// passing false shows the bars again and spawns nothing.
		/// </summary>
		public static void LevelCompleted(bool completed)
		{
			instance.buttonsGameObject.SetActive (!completed);
			instance.topMenuBarsGameObject.SetActive (!completed);
			if (completed) 
			{
				GameObject.Instantiate (instance.levelCompletedPrefab);
			}
        }

        void LateUpdate()
        {
            // Once Finished, the early return skips the labels only while a LevelCompleted
            // instance exists; in Init and Paused the timer holds but labels are still drawn.
            if (STATE.Finished == state)
            {
                if (null != QualeNix.LevelCompleted.instance)
                    return;
            }
            else if (STATE.Running == state)
            {
                gameTimeDuration += Time.deltaTime;
            }

            // Each label appends one entry to each of TextGui's six lists in the same order,
            // keeping them index-aligned; adding to one list without the others would misalign
            // every later label.
            if (instance.bestScorePanel.GetComponent<Renderer>().enabled)
            {
                LibTools.TextGui.instance.cameras.Add(null);
                LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
                LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.35f));
                LibTools.TextGui.instance.colors.Add(Color.white);
                LibTools.TextGui.instance.labels.Add(bestScoreMoves.ToString());
                LibTools.TextGui.instance.positions.Add(new Vector2(movesCounterTransform2.position.x, movesCounterTransform2.position.y));

                // Example: 125.7 s gives minutes 2 and seconds 5, shown as 2:05.
                minutes = (int)Mathf.Abs(bestScoreTimeDuration / 60);
                seconds = (int)(bestScoreTimeDuration % 60);
                LibTools.TextGui.instance.cameras.Add(null);
                LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
                LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.25f));
                LibTools.TextGui.instance.colors.Add(Color.white);
                LibTools.TextGui.instance.labels.Add(minutes.ToString("0") + ":" + seconds.ToString("00"));
                LibTools.TextGui.instance.positions.Add(new Vector2(timeTransform2.position.x, timeTransform2.position.y));
            }

            LibTools.TextGui.instance.cameras.Add(null);
            LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
            LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.35f));
            LibTools.TextGui.instance.colors.Add(Color.white);
            LibTools.TextGui.instance.labels.Add(moves.Count.ToString());
            LibTools.TextGui.instance.positions.Add(new Vector2(movesCounterTransform.position.x, movesCounterTransform.position.y));

            minutes = (int)Mathf.Abs(gameTimeDuration / 60);
            seconds = (int)(gameTimeDuration % 60);
            LibTools.TextGui.instance.cameras.Add(null);
            LibTools.TextGui.instance.alignments.Add(TextAnchor.MiddleCenter);
            LibTools.TextGui.instance.fontSizes.Add((int)(LibTools.TextGui.instance.fontSize * 0.25f));
            LibTools.TextGui.instance.colors.Add(Color.white);
            LibTools.TextGui.instance.labels.Add(minutes.ToString("0") + ":" + seconds.ToString("00"));
            LibTools.TextGui.instance.positions.Add(new Vector2(timeTransform.position.x, timeTransform.position.y));
        }
		
		/// <summary>
		/// Builds one Discrete VectorLine from endpoint pairs for the rows + 1 horizontal and cols
		/// + 1 vertical grid lines, placed 35 units lower in z than the corner transforms.
		/// </summary>
		public void DrawGrid()
		{
			DestroyVectorLine();
			if (null != this.vectorLine)
				return;
			
			VectorLine.SetCamera(Camera.main, true);
			// Example: a 6 × 6 board needs 7 + 7 segments, so 28 endpoints.
			Vector3[] lineGrid = new Vector3[(rows + cols + 2) * 2];   //This array holds endpoints where the line will be broken
			
			int k = 0;
			for (int i = 0; i <= rows; i++)
			{
				_v31 = new Vector3(upperLeftPoint.position.x, upperLeftPoint.position.y - cellHeight * i, upperLeftPoint.position.z - 35.0f);
				_v32 = new Vector3(lowerRightPoint.position.x, upperLeftPoint.position.y - cellHeight * i, lowerRightPoint.position.z - 35.0f);
				
				lineGrid[k] = _v31;
				lineGrid[k + 1] = _v32;
				
				k += 2;
			}
			
			for (int j = 0; j <= cols; j++)
			{
				_v31 = new Vector3(upperLeftPoint.position.x + cellWidth * j, upperLeftPoint.position.y, upperLeftPoint.position.z - 35.0f);
				_v32 = new Vector3(upperLeftPoint.position.x + cellWidth * j, lowerRightPoint.position.y, lowerRightPoint.position.z - 35.0f);
				
				lineGrid[k] = _v31;
				lineGrid[k + 1] = _v32;
				
				k += 2;
			}

			vectorLine = new VectorLine("LINE_DRAW", lineGrid, lineMaterial, 3.5f, LineType.Discrete);
			// When a VectorCam object exists its depth is set to 17, so it renders after cameras
			// with lower depth.
			GameObject vectorCamObject = GameObject.Find("VectorCam");
			if (null != vectorCamObject)
				vectorCamObject.GetComponent<Camera>().depth = 17;
			vectorLine.Draw();
		}
		
		/// <summary>
		/// Sets every block's first-child renderer to the opposite of the first block's current
		/// state, so all planes end up matching even if they differed; when showing, main, 2-cell
		/// and other blocks get separate season colours. Returns the new visibility and needs
		/// blocks[0] plus a child on every block.
		/// </summary>
		public static bool EnableDisablePlanes()
		{
			bool res = false;

			res = !instance.blocks[0].transform.GetChild(0).GetComponent<Renderer>().enabled;
			
			foreach (Block b in instance.blocks) 
			{
				Renderer render = b.transform.GetChild(0).GetComponent<Renderer>();
				render.enabled = res;
				if(res)
				{
					if(b.isMain)
					{
						render.material.SetColor("_Color", Seasons.instance.GetMainPlaneViewColor());
					}
					else
					{
						if(2 == b.countCells)
						{
							render.material.SetColor("_Color", Seasons.instance.Get2CellsPlaneViewColor());
						}
						else
						{
							render.material.SetColor("_Color", Seasons.instance.Get3CellsPlaneViewColor());
						}
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Init is set by Grid.Init; Paused neither advances the timer nor stops labels.
		/// </summary>
		public enum STATE
		{
			Init,
			Running,
			Paused,
			Finished
		}
		
		/// <summary>
		/// Repeated calls do nothing once the line is null.
		/// </summary>
		public void DestroyVectorLine()
		{
			if (null != this.vectorLine)
			{
				VectorLine.Destroy(ref this.vectorLine);
				this.vectorLine = null;
			}
		}
		
		void OnApplicationQuit()
		{
			DestroyVectorLine();
		}
	}
}
