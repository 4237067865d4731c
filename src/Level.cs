/*
 * Builds the tuning for one level of a rotating-circle game from its level number alone. The
 * constructor sets the dot counts, the radius scale, the rotation delay, the loop type and the
 * easing curve, using modulo arithmetic so the values cycle as the level rises. The rotateVector
 * property turns the rotateRight flag into a rotation axis, and ToString dumps every setting on
 * one line.
 */
using UnityEngine;
using System;
using DG.Tweening;

[Serializable]
public class Level
{
    public int levelNumber;
    public int numberDotsToCreate;
    public int numberDotsOnCircle;

    public bool rotateRight;
    [RangeAttribute(0.7f, 1.0f)]
    public float sizeRayonRation = 1.0f;
    public float rotateDelay = 8;
    public Ease rotateEase = Ease.InCirc;
    public LoopType rotateLoopType = LoopType.Incremental;
    /// <summary>
    /// Shared cap on levels. Its half, 600, is where the loop type switches and the ease bands
    /// below shift.
    /// </summary>
    static int maxLevel = 1200;

  

    [HideInInspector]
    public Vector3 rotateVector
    {
        get
        {
            // Gives a unit vector on the Z axis: +1 when rotateRight is set, -1 otherwise.
            if (rotateRight)
                return new Vector3(0, 0, 1);
            else
                return new Vector3(0, 0, -1);
        }
    }


    public Level(int level)
    {
        this.levelNumber = level;


        /// Generation des levels de list 
        #region Level Initialisation
        if (level == 1)
        {
            numberDotsToCreate = 3;
            numberDotsOnCircle = 0;
        }
        else if (level == 2)
        {
            numberDotsToCreate = 4;
            numberDotsOnCircle = 2;
        }
        else if (level == 3)
        {
            numberDotsToCreate = 5;
            numberDotsOnCircle = 4;
        }
        else if (level == 4)
        {
            numberDotsToCreate = 6;
            numberDotsOnCircle = 5;
        }
        else
        {
            // Levels from 5 up cycle the created dots through 8 to 17, so the circle count runs
            // from 12 down to 3 and the two always sum to 20. Level 5 gives 13 and 7.
            numberDotsToCreate = 8 + level % 10;
            numberDotsOnCircle = 20 - numberDotsToCreate;
        }



        if (level > 5)
        {
            // Shrinks the radius by a tenth per step of level % 5. Level 7 gives 1 - 2/10 = 0.8,
            // and level 10 keeps 1.0.
            sizeRayonRation = 1.0f - (level % 5 ) / 10.0f;
        }


        if (level > 10 && level % 3 < 1)
        {
            // Replaces the value above on levels past 10 that divide by 3, shrinking one tenth
            // more. Level 12 gives 1 - (2+1)/10 = 0.7.
            sizeRayonRation = 1.0f - (level % 5 +1) / 10.0f;
        }



        if (level > 20 && level < 30)
        {
            if (level % 2 == 1)
            {
                // Levels 21 to 29 centre the delay on 8. Odd levels subtract level % 3 and even
                // levels add it, so level 23 gives 8 - 2 = 6.
                rotateDelay = 8 - level % 3;
            }
            else
            {
                rotateDelay = 8 + level % 3;
            }
        }
        else
        {
            if (level % 2 == 1)
            {
                // All other levels centre the delay on 10. Level 7 gives 10 - 1 = 9.
                rotateDelay = 10 - level % 3;
            }
            else
            {
                rotateDelay = 10 + level % 3;
            }
        }

        int bonus = 0;

        // Levels up to 600 loop incrementally. Later levels use Yoyo and add 600 to every ease
        // band threshold, so level 601 reuses level 1's band.
        if (level <= maxLevel / 2)
        {
            rotateLoopType = LoopType.Incremental;
            bonus = 0;
        }
        else
        {
            rotateLoopType = LoopType.Yoyo;
            bonus = maxLevel / 2;
        }



        // Picks an ease by bands of 20 levels, offset by bonus.
        if (level < 30 + bonus)
        {
            rotateEase = Ease.Linear;
        }
        else if (level < 50 + bonus)
        {
            rotateEase = Ease.Linear;
        }
        else if (level < 70 + bonus)
        {
            rotateEase = Ease.InQuad;
        }
        else if (level < 90 + bonus)
        {
            rotateEase = Ease.OutCirc;
        }
        else if (level < 110 + bonus)
        {
            rotateEase = Ease.InOutQuart;
        }
        else if (level < 130 + bonus)
        {
            rotateEase = Ease.InQuint;
        }
        else if (level < 150 + bonus)
        {
            rotateEase = Ease.OutSine;
        }
        else if (level < 170 + bonus)
        {
            rotateEase = Ease.InOutExpo;
        }
        else if (level < 190 + bonus)
        {
            rotateEase = Ease.InCirc;
        }
        else if (level < 210 + bonus)
        {
            
			rotateEase = Ease.OutBounce;
            
			
        }
        else if (level < 230 + bonus)
        {
            rotateEase = Ease.InOutQuint;
        }
        else if (level < 250 + bonus)
        {
            rotateEase = Ease.InExpo;
        }
        else if (level < 270 + bonus)
        {
            rotateEase = Ease.OutQuart;
        }
        else if (level < 290 + bonus)
        {
            rotateEase = Ease.InOutQuad;
        }
        else if (level < 310 + bonus)
        {
            rotateEase = Ease.InSine;
        }
        else if (level < 330 + bonus)
        {
            rotateEase = Ease.OutExpo;
        }
        else if (level < 350 + bonus)
        {
            rotateEase = Ease.InOutCubic;
        }
        else if (level < 370 + bonus)
        {
            rotateEase = Ease.InBounce;
        }
        else if (level < 390 + bonus)
        {
            rotateEase = Ease.OutQuint;
        }
        else if (level < 410 + bonus)
        {
            rotateEase = Ease.InOutSine;
        }
        else if (level < 430 + bonus)
        {
            rotateEase = Ease.InQuart;
        }
        else if (level < 450 + bonus)
        {
            rotateEase = Ease.OutQuad;
        }
        else if (level < 470 + bonus)
        {
            rotateEase = Ease.InOutCirc;
        }
        else if (level < 490 + bonus)
        {
            rotateEase = Ease.InCubic;
        }
        else if (level < 510 + bonus)
        {
            rotateEase = Ease.OutCubic;
        }
        else if (level < 530 + bonus)
        {
            rotateEase = Ease.InOutBounce;
        }


        int easeCount = System.Enum.GetValues(typeof(Ease)).Length;

        // The ease is reassigned here from level modulo the number of Ease values, replacing the
        // band choice above. Level numbers past that count wrap back to the start.
        int easeNumber = level % easeCount;

        rotateEase = (Ease)easeNumber;


        // Steps forward through the enum, wrapping to index 0 at the end, until the name contains
        // none of the three excluded substrings.
        while (rotateEase.ToString().Contains("Elastic") ||
               rotateEase.ToString().Contains("INTERNAL_Zero") ||
               rotateEase.ToString().Contains("INTERNAL_Custom")
               ) 
        {
            easeNumber++;
            if (easeNumber >= easeCount)
            {
                easeNumber = 0;
            }

            rotateEase = (Ease)easeNumber;
        }


        if (level > maxLevel)
        {
            // Clamps the stored level values to maxLevel when the requested level is higher.
            PlayerPrefs.SetInt("RotatorLEVEL", maxLevel);
            level = maxLevel;
            PlayerPrefs.SetInt("RotatorLEVEL_PLAYED", maxLevel);
        }

        #endregion
    }

    public override string ToString()
    {
        // Builds a single-line dump of every setting, including the derived rotation axis.
        return "levelNumber = " + levelNumber + " - numberDotsToCreate = " + numberDotsToCreate + " - numberDotsOnCircle = " + numberDotsOnCircle + 

            " - sizeRayonRation = " + sizeRayonRation + " - rotateDelay = " + rotateDelay + " - rotateVector = " + rotateVector + 
                
            " - rotateEase " + rotateEase.ToString() + " - rotateLoopType = " + rotateLoopType.ToString();
    }
}
