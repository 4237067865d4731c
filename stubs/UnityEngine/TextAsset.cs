// Stand-in for the Unity engine: a text file that ships with the game, as the inspector hands it over.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}
}
