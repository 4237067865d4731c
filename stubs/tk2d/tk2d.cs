// Stand-in for 2D Toolkit (tk2d): sprites picked by name from their sprite collection, text meshes,
// the scrollable area and the 2D camera. Nothing is drawn; each keeps the state that scripts set,
// and the renderer beside a sprite is what the host shows.
using System;
using UnityEngine;

// The names of the sprites in one atlas; a sprite's id is its index here.
public sealed class tk2dSpriteCollectionData : UnityEngine.Object
{
	public string[] spriteNames = new string[0];
}

[RequireComponent(typeof(Renderer))]
public class tk2dSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;

	public int spriteId { get; set; }
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;

	// Like tk2d's, a name that the collection does not hold gives sprite 0.
	public int GetSpriteIdByName(string name)
	{
		int id = Array.IndexOf(Collection.spriteNames, name);
		return id < 0 ? 0 : id;
	}

	public string CurrentSpriteName { get { return Collection.spriteNames[spriteId]; } }
}

public class tk2dTextMesh : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
}

// Scrolls its content sideways: at percent p the content sits p of the way along the length that
// does not fit in the visible area.
public class tk2dUIScrollableArea : MonoBehaviour
{
	public Transform contentContainer;
	const float VisibleAreaLength = 640f;

	public float ContentLength { get; set; }

	public void SetScrollPercentWithoutEvent(float percent)
	{
		Vector3 p = contentContainer.localPosition;
		contentContainer.localPosition = new Vector3(-percent * Math.Max(0f, ContentLength - VisibleAreaLength), p.y, p.z);
	}
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour { }
