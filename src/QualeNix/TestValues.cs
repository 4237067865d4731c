/*
 * A debug window with two buttons that spawn the level-completed prefab in its success or failure
 * state. Create clamps the inspector values, writes them into LevelCompleted's static fields and
 * then instantiates the prefab. Delete removes the previously spawned object first, so at most one
 * exists.
 */
using UnityEngine;

namespace QualeNix
{
    public class TestValues : MonoBehaviour
    {
        public GameObject levelCompletedPrefab;
        public Texture2D backgroundTex2D;
        public int stars = 2;
        public int score = 387;
        public float secondsCountPoints = 3f;
        public bool hasNewRecord = false;

        private Rect windowRect = new Rect(0f, 0f, 170f, 100f);
        private GameObject levelCompletedGameObj;
        private string _cmdName;

        void Start()
        {
            levelCompletedGameObj = null;
        }

        private void Create(bool success)
        {
            // Replaces any earlier spawned copy instead of stacking them.
            if (null != levelCompletedGameObj)
            {
                Delete();
            }

            // Out-of-range inspector values are corrected and kept: stars 5 becomes 3, and 0
            // seconds becomes 0.1.
            stars = Mathf.Clamp(stars, 0, 3);
            score = Mathf.Clamp(score, 0, int.MaxValue);
            secondsCountPoints = Mathf.Clamp(secondsCountPoints, 0.1f, 25f);

            // The statics are set before Instantiate.
            LevelCompleted.backgroundTexture = backgroundTex2D;
            LevelCompleted.stars = stars;
            LevelCompleted.score = score;
            LevelCompleted.secondsCountPoints = secondsCountPoints;
            LevelCompleted.hasNewRecord = hasNewRecord;
            LevelCompleted.success = success;

            levelCompletedGameObj = Instantiate(levelCompletedPrefab);
        }

        private void Delete()
        {
            if (null == levelCompletedGameObj) return;

            // The immediate variant removes the old object within this call, before the new prefab
            // is created.
            DestroyImmediate(levelCompletedGameObj);
            levelCompletedGameObj = null;
        }

        void OnGUI()
        {
            // Storing the returned rectangle keeps the window where the user dragged it.
            windowRect = GUILayout.Window(0, windowRect, DebugWindow, "Level Completed");
        }

        private void DebugWindow(int windowId)
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Create Level Success", GUILayout.Width(155f), GUILayout.Height(55f)))
            {
                Create(true);
            }

            if (GUILayout.Button("Create Level Fail", GUILayout.Width(155f), GUILayout.Height(55f)))
            {
                Create(false);
            }

            GUILayout.EndHorizontal();

            // Makes the whole window area a drag handle.
            GUI.DragWindow();
        }
    }
}
