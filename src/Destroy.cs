/*
 * Removes its game object once time seconds have passed after Start.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Destroy : MonoBehaviour
{
    public float time;

    void Start()
    {
        Destroy(gameObject, time);
    }
}
