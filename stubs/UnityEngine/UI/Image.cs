// Stand-in for the Unity engine: the UnityEngine.UI namespace, which scripts import.
namespace UnityEngine.UI
{
	public class Image : Behaviour { }
}
