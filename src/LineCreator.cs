/*
 * Empty single-instance component; it imports DOTween but declares no members.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[DisallowMultipleComponent()]
public class LineCreator : MonoBehaviour
{
}
