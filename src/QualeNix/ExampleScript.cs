/*
 * Ends a level when a collider enters this trigger. Update counts the seconds since the scene
 * began, Start raises the star thresholds on later scene indexes and caches the group and level
 * state from LevelManager, and the trigger turns the elapsed time into 1 to 3 stars. It then moves
 * the player forward: it unlocks the next level, or the next group after a group's last level, and
 * shows the next-level button or the congratulations texture. Stars are saved only if they beat
 * the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QualeNix
{
    public class ExampleScript : MonoBehaviour
    {
        public GameObject nextlevel;  
        /// <summary>
        /// Only congratulations is switched on here, when the next group is marked as coming soon.
        /// </summary>
        public GUITexture congratulations, failed;
        public int starsNumber;  

        public bool showNextLevelButton = true;

        /// <summary>
        /// The thresholds are compared, with a strict less-than, against the elapsed time rounded
        /// down to whole seconds.
        /// </summary>
        public float secondsToWaitScore3Stars = 5f;
        public float secondsToWaitScore2Stars = 10f;

        /// <summary>
        /// These starting values are overwritten in Start.
        /// </summary>
        private int currentGroup = 3, lastUnlocked = 1, levelsCount = 5, currentLevel = 1;
        private float reactionTime;
        private float roundedRT;

        private int sumAllLevelsToActualGroup = 0;

        void Start()
        {
            //make levels in higher levels slightly easier
            if (Application.loadedLevel - 3 >= 5)
            {
                // The offsets add up: if the scene index minus 3 is 42, both thresholds rise by
                // 2+1+1, giving 9 and 14 with the defaults.
                secondsToWaitScore3Stars = secondsToWaitScore3Stars + 2f;
                secondsToWaitScore2Stars = secondsToWaitScore2Stars + 2f;
                if (Application.loadedLevel - 3 >= 20)
                {
                    secondsToWaitScore3Stars = secondsToWaitScore3Stars + 1f;
                    secondsToWaitScore2Stars = secondsToWaitScore2Stars + 1f;
                }
                if (Application.loadedLevel - 3 >= 40)
                {
                    secondsToWaitScore3Stars = secondsToWaitScore3Stars + 1f;
                    secondsToWaitScore2Stars = secondsToWaitScore2Stars + 1f;
                }
            }

            // Read once. Later completion logic uses these cached values even after it changes
            // LevelManager's state.
            currentGroup = LevelManager.GetCurrentGroup();
            lastUnlocked = LevelManager.GetLastUnlockedLevelInGroup(currentGroup);
            levelsCount = LevelManager.GetLevelsCountInGroup(currentGroup);
            currentLevel = LevelManager.GetCurrentLevelInCurrentGroup();       
        }

        void OnTriggerEnter(Collider fellDownObject)
        {
            // Each collider that enters runs the whole unlock and star-saving step again.
            CheckAndUnlockNextLevelInGroup(showNextLevelButton);
   
            //this object: red ball to test in Test scene
            Destroy(fellDownObject.gameObject);
         
        }

        void Update()
        {
            // Starts from 0 on the first Update. Floor drops the fraction, so 4.9 s counts as 4.
            reactionTime += Time.deltaTime;
            roundedRT = Mathf.Floor(reactionTime);
        }


        void CheckAndUnlockNextLevelInGroup(bool showNextLevelButton)
        {
            //Punkteanzahl berechnen!
            calculateStarsNumbers();

            //Das überzählige Level in der Gruppe erreignen!
            for (int j = 1; j <= currentGroup; j++)
            {
                sumAllLevelsToActualGroup = sumAllLevelsToActualGroup + LevelManager.GetLevelsCountInGroup(j);
            }
            
            // Only when playing the newest unlocked level that is not the last. Replaying an older
            // level falls through to the final branch, which moves the current level forward
            // without unlocking anything.
            if (currentLevel < levelsCount && lastUnlocked == currentLevel)
            {
                

                LevelManager.UnlockNextLevelInGroup(currentGroup, currentLevel + 1);
                LevelManager.SetCurrentLevelInCurrentGroup(currentLevel + 1);
            
                if (showNextLevelButton)
                {
                    nextlevel.SetActive(true);
                }
            }
            else if (currentLevel == levelsCount)
            {


                //Es müssen alle Levels geschafft werden um das letzte zu beenden!
                LevelManager.UnlockNextLevelInGroup(currentGroup, currentLevel + 1);
                    // group is finished
                    if (!LevelManager.IsGroupCoomingSoon(currentGroup + 1))
                    {
                        //The next level in the next group is not behind the coming Soon point
                        if (!LevelManager.IsUnlockedGroup(currentGroup + 1))
                        {
                            // The next group and its first level are unlocked only once, but the
                            // current group and level below are set every time.
                            LevelManager.UnlockGroup(currentGroup + 1);
                            LevelManager.UnlockNextLevelInGroup(currentGroup + 1, 1);
                        }
                        // Written straight to PlayerPrefs under LevelManager's tag, not through a
                        // setter.
                        PlayerPrefs.SetInt(LevelManager.CURRENT_GROUP_LEVEL_TAG, (currentGroup+1));
                        LevelManager.SetCurrentLevelInCurrentGroup(1);

                        if (showNextLevelButton)
                        {
                            nextlevel.SetActive(true);
                        }

                    }
                    else
                    {
                        //Eine Stufe WIRD ALS LETZTE Level angesehen!
                        //Sollte das letzte Level dieser Gruppe sein ==> Abspann!
                        //CONGRATULATION FIRST!!!
                        //Wenn ein  Level abgeschlossen wurde"!:

                    
                        congratulations.enabled = true;//---Glückwunsch sagen ==> Danach Möglichkeit den Abspann zu erhalten...
                }

            }
            else
            {
                // Also reached when the cached level is beyond the group's count.
                LevelManager.SetCurrentLevelInCurrentGroup(currentLevel + 1);
                if (showNextLevelButton)
                {
                    nextlevel.SetActive(true);
                }
            }

            //Punkteabspeicherung ab hier...
            setScoredStarsNumbers(currentGroup, currentLevel);

        }
    
        void calculateStarsNumbers()
        {
            // With the defaults 5 and 10: 4 s gives 3 stars, 7 s gives 2, and 10 s or more gives
            // 1.
            if (roundedRT < secondsToWaitScore3Stars)
            {
                starsNumber = 3;
            }
            else if (roundedRT < secondsToWaitScore2Stars)
            {
                starsNumber = 2;
            }
            else
            {
                starsNumber = 1;
            }

        }

        void setScoredStarsNumbers(int groupNumber, int levelNumber)
        {
            int gameScore = LevelManager.GetStars(groupNumber, levelNumber);
            // Keeps the best result: an equal or lower new score leaves the stored value
            // unchanged.
            if (gameScore < starsNumber)
            {
                LevelManager.SetStars(groupNumber, levelNumber, starsNumber);
            }
        }
    }
}
