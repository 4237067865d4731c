/*
 * Empty component that Unity allows only once per GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent()]
public class ShapeCreator : MonoBehaviour
{
}
