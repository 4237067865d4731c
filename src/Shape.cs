/*
 * Holds a shape's ID, its star time thresholds (0–500 in the Inspector) and a counter reset at
 * Start.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Shape : MonoBehaviour 
{
    public int ID;
    [HideInInspector]public int counter;
	[Range(0, 500)] public int threeStarsTimePeriod = 10;
	[Range(0, 500)] public int twoStarsTimePeriod = 20;
	public bool useNumbers;

    void Start()
    {
        counter = 0;
    }
}
