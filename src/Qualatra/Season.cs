/*
 * Groups one season's car view arrays: the main car, plus 2- and 3-cell cars for each direction.
 */
using UnityEngine;

namespace Qualatra {
    [System.Serializable]

    public class Season {

        public CarView[] mainCar;
        public CarView[] car2cellsRight, car2cellsLeft, car2cellsUp, car2cellsDown, car3cellsRight, car3cellsLeft, car3cellsUp, car3cellsDown;

    }
}
