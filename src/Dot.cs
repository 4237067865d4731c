using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class Dot : MonoBehaviour
{
    public int ID;
    public Shape shape;
    public List<Dot> dAdjacent = new List<Dot>();

    //Search and check if there is the dot passed as parameter
    public bool AdjacentOf(Dot dot)
    {
        for (int i = 0; i < dAdjacent.Count; i++)
        {
            // Matching is by ID, not by reference, and null neighbours are skipped; a null
            // argument throws once a non-null neighbour is checked.
            if (dAdjacent[i] != null && dAdjacent[i].ID == dot.ID)
                return true;
        }

        return false;
    }

    //Search and return if there is dot having the id passed as parameter
    public Dot GetDotAdjacent(int id)
    {
        foreach (Dot dot in dAdjacent)
        {
            if (dot != null && dot.ID == id)
                return dot;
        }

        // Null means no neighbour has that ID; with repeated IDs the first match wins.
        return null;
    }
}
