// Stand-in for the Unity engine: colliders, which scripts add to objects. Nothing collides.
namespace UnityEngine
{
	public class Collider : Component { }

	public sealed class BoxCollider : Collider { }
}
