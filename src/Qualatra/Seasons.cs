/*
 * Applies the visual theme of the current level group. GetCurrentSeason reads the group's season
 * name from LevelManager, keeps it in the static CURRENT_SEASON_STRING and saves it under
 * CurrentSeason. The plane-view color getters and the level-completed background both read that
 * string. SetCurrentSeason first clears the car views and resets the grid's completed state. It
 * then switches the seasonal scenery, copies the season's car view arrays into Constructor and
 * rebuilds each block's view from them. Last, it refreshes the plane views, the solver limit and
 * the hand tutorial state. Autumn, winter and spring fall back to the summer arrays when their
 * mainCar array is null or empty.
 */
using UnityEngine;
using QualeNix;

namespace Qualatra {
    public class Seasons : MonoBehaviour {

        public const string SUMMER = "SUMMER";
        public const string WINTER = "WINTER";
        public const string AUTUMN = "AUTUMN";
        public const string SPRING = "SPRING";
        public const string CURRENT_SEASON_TAG = "CurrentSeason";
        /// <summary>
        /// Written only by GetCurrentSeason; until that runs it is null, and every color getter
        /// then falls through to its summer value.
        /// </summary>
        public static string CURRENT_SEASON_STRING;

        public static Seasons instance;

        public Texture2D summerLevelCompletedTex2D, autumnLevelCompletedTex2D, winterLevelCompletedTex2D, springLevelCompletedTex2D;
        public Season summer, autumn, winter, spring;
        /// <summary>
        /// Scenery roots that SetCurrentSeason switches so that only the current season's one is
        /// active.
        /// </summary>
        public GameObject poolSummer, railingsAutumn, railingsWinter, railingsSpring;
        public float crossFadeAnimation = 0.57f;

        /// <summary>
        /// Default tints are 0–1 RGBA at half alpha (185/255 is about 0.725), and inspector values
        /// replace them. Spring and autumn share the same defaults, as do summer and winter.
        /// </summary>
        public Color springBabyMainPlaneViewColor = new Color (1f,0f,0f,0.5f);
        public Color springBaby3CellsPlaneViewColor = new Color (1f,0.43529f,0f,0.5f);
        public Color springBaby2CellsPlaneViewColor = new Color (1f,185f/255f,0f,0.5f);

        public Color autumnBabyMainPlaneViewColor = new Color (1f,0f,0f,0.5f);
        public Color autumnBaby3CellsPlaneViewColor = new Color (1f,0.43529f,0f,0.5f);
        public Color autumnBaby2CellsPlaneViewColor = new Color (1f,185f/255f,0f,0.5f);

        public Color summerBabyMainPlaneViewColor = new Color (1f,0f,0f,0.5f);
        public Color summerBaby3CellsPlaneViewColor = new Color (0f,0f,1f,0.5f);
        public Color summerBaby2CellsPlaneViewColor = new Color (69f/255f,132f/255f,1f,0.5f);

        public Color winterBabyMainPlaneViewColor = new Color (1f,0f,0f,0.5f);
        public Color winterBaby3CellsPlaneViewColor = new Color (0f,0f,1f,0.5f);
        public Color winterBaby2CellsPlaneViewColor = new Color (69f/255f,132f/255f,1f,0.5f);

        /// <summary>
        /// The last season read by SetCurrentSeason or GetLevelCompletedSeasonBackground.
        /// </summary>
        private string _currentSeason;
        private GameObject _currentSeasonGridGameObj;

        void Awake () {

            instance = this;

        }

        /// <summary>
        /// Any string that is not SPRING, AUTUMN or WINTER, null included, yields the summer color;
        /// the two getters below use the same chain.
        /// </summary>
        public Color GetMainPlaneViewColor () {

            if (SPRING == CURRENT_SEASON_STRING) {
                return springBabyMainPlaneViewColor;
            } else if (AUTUMN == CURRENT_SEASON_STRING) {
                return autumnBabyMainPlaneViewColor;
            } else if (WINTER == CURRENT_SEASON_STRING) {
                return winterBabyMainPlaneViewColor;
            } else {
                return summerBabyMainPlaneViewColor;
            }

        }

        public Color Get2CellsPlaneViewColor () {

            if (SPRING == CURRENT_SEASON_STRING) {
                return springBaby2CellsPlaneViewColor;
            } else if (AUTUMN == CURRENT_SEASON_STRING) {
                return autumnBaby2CellsPlaneViewColor;
            } else if (WINTER == CURRENT_SEASON_STRING) {
                return winterBaby2CellsPlaneViewColor;
            } else {
                return summerBaby2CellsPlaneViewColor;
            }

        }

        public Color Get3CellsPlaneViewColor () {

            if (SPRING == CURRENT_SEASON_STRING) {
                return springBaby3CellsPlaneViewColor;
            } else if (AUTUMN == CURRENT_SEASON_STRING) {
                return autumnBaby3CellsPlaneViewColor;
            } else if (WINTER == CURRENT_SEASON_STRING) {
                return winterBaby3CellsPlaneViewColor;
            } else {
                return summerBaby3CellsPlaneViewColor;
            }

        }

        /// <summary>
        /// Static entry point that does nothing when no Seasons component has run Awake.
        /// </summary>
        public static void SetSeason () {
            if (null == instance) return;
            instance.SetCurrentSeason ();
        }

        public void SetCurrentSeason () {

            // Reading the season also stores it in the static string and saves it under
            // CurrentSeason.
            _currentSeason = GetCurrentSeason ();

            // Existing car views are cleared and the grid's completed state is reset before the
            // prefab arrays change.
            Constructor.instance.ClearCarsView ();
            Grid.LevelCompleted (false);

            // A string matching no constant leaves the scenery and Constructor's arrays as they
            // were, yet the block loop below still rebuilds views from those arrays.
            if (_currentSeason == SUMMER) {
                poolSummer.SetActive (true);
                railingsAutumn.SetActive (false);
                railingsWinter.SetActive (false);
                railingsSpring.SetActive (false);
                SetSummerPrefabs ();
            } else if (_currentSeason == WINTER) {
                poolSummer.SetActive (false);
                railingsAutumn.SetActive (false);
                railingsWinter.SetActive (true);
                railingsSpring.SetActive (false);
                SetWinterPrefabs ();
            } else if (_currentSeason == AUTUMN) {
                poolSummer.SetActive (false);
                railingsAutumn.SetActive (true);
                railingsWinter.SetActive (false);
                railingsSpring.SetActive (false);
                SetAutumnPrefabs ();
            } else if (_currentSeason == SPRING) {
                poolSummer.SetActive (false);
                railingsAutumn.SetActive (false);
                railingsWinter.SetActive (false);
                railingsSpring.SetActive (true);
                SetSpringPrefabs ();
            }

            //(Object) instantiate new car objs from car prefabs
            foreach (Block block in Grid.instance.blocks) {
                //3:// check if block not null
                if (null == block) continue;

                // Builds the block's car view from the arrays just copied into Constructor.
                Constructor.instance.SetCarViewSeason (block);

                //set ij correctly
                if (null != block.cv) block.cv.SetOffsetView ();
            }

            // Both calls run Constructor.EnableDisableCarPlanes; the second happens only when the
            // first returns true.
            if (PlaneViewButton.ButtonAlreadyPressed ()) PlaneViewButton.ButtonAlreadyPressed ();
            // The solver button's limit is set up again after the rebuild.
            SolverButton.instance.InitSolverLimit ();

            if (null != Hand.instance) {
                // Block.wasHandTutorial takes CheckHand's result. handStateMode moves from 0 to 1
                // only when that result is true, so other modes, such as the 3 set by MenuButton,
                // stay as they are.
                Block.wasHandTutorial = Hand.instance.CheckHand ();
                if (Constructor.handStateMode == 0 && Block.wasHandTutorial) Constructor.handStateMode = 1;
            }

        }

        /// <summary>
        /// Summer is the base set, so its arrays are copied with no fallback check.
        /// </summary>
        private void SetSummerPrefabs() {
            Constructor.instance.mainCar = summer.mainCar;
            Constructor.instance.car2cellsUp = summer.car2cellsUp;
            Constructor.instance.car2cellsRight = summer.car2cellsRight;
            Constructor.instance.car2cellsLeft = summer.car2cellsLeft;
            Constructor.instance.car2cellsDown = summer.car2cellsDown;
            Constructor.instance.car3cellsUp = summer.car3cellsUp;
            Constructor.instance.car3cellsRight = summer.car3cellsRight;
            Constructor.instance.car3cellsLeft = summer.car3cellsLeft;
            Constructor.instance.car3cellsDown = summer.car3cellsDown;
        }
        private void SetAutumnPrefabs() {
            // Only mainCar decides the fallback: with at least one autumn main car, every autumn
            // array is used, even empty direction arrays.
            Season season = summer;
            if (null == autumn.mainCar || autumn.mainCar.Length == 0) {
                season = summer;
            } else {
                season = autumn;
            }
            Constructor.instance.mainCar = season.mainCar;
            Constructor.instance.car2cellsUp = season.car2cellsUp;
            Constructor.instance.car2cellsRight = season.car2cellsRight;
            Constructor.instance.car2cellsLeft = season.car2cellsLeft;
            Constructor.instance.car2cellsDown = season.car2cellsDown;
            Constructor.instance.car3cellsUp = season.car3cellsUp;
            Constructor.instance.car3cellsRight = season.car3cellsRight;
            Constructor.instance.car3cellsLeft = season.car3cellsLeft;
            Constructor.instance.car3cellsDown = season.car3cellsDown;
        }
        private void SetWinterPrefabs() {
            Season season = summer;
            // Same rule as autumn: a null or empty winter mainCar makes all nine arrays come from
            // summer.
            if (null == winter.mainCar || winter.mainCar.Length == 0) {
                season = summer;
            } else {
                season = winter;
            }
            Constructor.instance.mainCar = season.mainCar;
            Constructor.instance.car2cellsUp = season.car2cellsUp;
            Constructor.instance.car2cellsRight = season.car2cellsRight;
            Constructor.instance.car2cellsLeft = season.car2cellsLeft;
            Constructor.instance.car2cellsDown = season.car2cellsDown;
            Constructor.instance.car3cellsUp = season.car3cellsUp;
            Constructor.instance.car3cellsRight = season.car3cellsRight;
            Constructor.instance.car3cellsLeft = season.car3cellsLeft;
            Constructor.instance.car3cellsDown = season.car3cellsDown;
        }
        private void SetSpringPrefabs() {
            Season season = summer;
            // Spring uses the same mainCar test and falls back to the whole summer set.
            if (null == spring.mainCar || spring.mainCar.Length == 0) {
                season = summer;
            } else {
                season = spring;
            }
            Constructor.instance.mainCar = season.mainCar;
            Constructor.instance.car2cellsUp = season.car2cellsUp;
            Constructor.instance.car2cellsRight = season.car2cellsRight;
            Constructor.instance.car2cellsLeft = season.car2cellsLeft;
            Constructor.instance.car2cellsDown = season.car2cellsDown;
            Constructor.instance.car3cellsUp = season.car3cellsUp;
            Constructor.instance.car3cellsRight = season.car3cellsRight;
            Constructor.instance.car3cellsLeft = season.car3cellsLeft;
            Constructor.instance.car3cellsDown = season.car3cellsDown;
        }

        /// <summary>
        /// Maps LevelManager's current group to its season name, then caches it statically and
        /// saves it under CurrentSeason; every call has both side effects.
        /// </summary>
        public static string GetCurrentSeason () {
            CURRENT_SEASON_STRING = LevelManager.GetSeasonGroup (LevelManager.GetCurrentGroup ());
            LevelManager.SetString (CURRENT_SEASON_TAG, CURRENT_SEASON_STRING);
            return CURRENT_SEASON_STRING;
        }

        /// <summary>
        /// Calls GetCurrentSeason, so this also saves the season as a side effect.
        /// </summary>
        public Texture2D GetLevelCompletedSeasonBackground () {

            _currentSeason = GetCurrentSeason ();

            if (_currentSeason == SUMMER) {
                return summerLevelCompletedTex2D;
            } else if (_currentSeason == AUTUMN) {
                return autumnLevelCompletedTex2D;
            } else if (_currentSeason == WINTER) {
                return winterLevelCompletedTex2D;
            } else if (_currentSeason == SPRING) {
                return springLevelCompletedTex2D;
            }

            // Reached when the season string matches none of the four constants.
            return null;
        }

    }

}
