/*
 * Holds one solution step from Solver: the block and its signed world-space shift.
 */
using UnityEngine;

namespace Qualatra {
    [System.Serializable]

    public class Move {

        public Block block;
        public float vector;

    }
    
}
