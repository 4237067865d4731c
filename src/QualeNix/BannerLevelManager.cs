/*
 * Draws a title label each frame through TextTool's shared lists. Update clears them, and
 * LateUpdate, which runs after it, appends one blue, centred entry at this object's x and y.
 */
using UnityEngine;

namespace QualeNix
{
    public class BannerLevelManager : MonoBehaviour
    {
        public static BannerLevelManager instance;
        public string text = "Title";

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            TextTool.Clear();
        }

        void LateUpdate()
        {
            TextTool.instance.alignments.Add(TextAnchor.MiddleCenter);
            // The size is truncated, so a fontSize of 40 gives (int)36.4 = 36.
            TextTool.instance.fontSizes.Add((int) (TextTool.instance.fontSize * 0.91f));
            TextTool.instance.colors.Add(Color.blue);
            TextTool.instance.labels.Add(text);
            TextTool.instance.positions.Add(new Vector2(transform.position.x, transform.position.y));
        }
    }
}
