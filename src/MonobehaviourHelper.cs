using UnityEngine;

/// <summary>
/// The base class of the game's behaviours; it adds nothing to MonoBehaviour.
/// </summary>
public class MonobehaviourHelper : MonoBehaviour
{
}
