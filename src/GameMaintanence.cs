/*
 * Empty single-instance component that Unity also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
[DisallowMultipleComponent()]
public class GameMaintanence : MonoBehaviour
{
}
