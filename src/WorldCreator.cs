/*
 * Empty single-instance component that Unity also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode()]
[DisallowMultipleComponent()]
public class WorldCreator : MonoBehaviour
{
}
