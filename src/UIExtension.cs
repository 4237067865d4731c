/*
 * Static helper resizes a RectTransform by moving its edge offsets around the fixed pivot.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent()]
public class UIExtension : MonoBehaviour
{
		public static void SetSize (RectTransform trans, Vector2 newSize)
		{
				Vector2 oldSize = trans.rect.size;
				Vector2 deltaSize = newSize - oldSize;
				// For example, with width 100 to 140 and pivot.x 0.25, the left edge moves 10 left
				// and the right edge 30 right.
				trans.offsetMin = trans.offsetMin - new Vector2 (deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
				trans.offsetMax = trans.offsetMax + new Vector2 (deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
		}
}
