// Stand-in for the Unity engine: the UnityEngine.UI namespace. Nothing is drawn; a graphic keeps
// the colour that scripts give it.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Image : Graphic { }

	public class Text : Graphic { }
}
