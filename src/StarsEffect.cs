/*
 * Spawns the stars effect prefab at this object's position and parents it here, so it follows this
 * object afterwards.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class StarsEffect : MonoBehaviour
{
    public GameObject starsEffectPrefab;

    public void CreateStarsEffect()
    {
        GameObject myStars = Instantiate(starsEffectPrefab, transform.position, Quaternion.identity) as GameObject;
        myStars.transform.parent = transform;
    }
}
