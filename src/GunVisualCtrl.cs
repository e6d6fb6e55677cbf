/*
 * Turns a gun's upgrade level into a star rating from 0 to MAX_STARS_COUNT.
 */
using SolleTia.BackEnd;
using Shared.Models;
using UnityEngine;

public class GunVisualCtrl : MonoBehaviour
{

	public const int MAX_STARS_COUNT = 4;
   
    public static int CalculateStars(InGameGunModel gunSpecification)
    {
        var gun = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(gunSpecification.Prototype);
        // The current level is shifted by 2 before mapping. For example, level 3 becomes 5, which
        // gives 1 star.
        return CalculateStarsLevel(gun.GetCurrentLevel() + 2);
    }

    public static int CalculateStarsLevel(int level)
    {
        // Levels 1-3 give 0 stars, 4-6 give one, 7-11 two, 12-14 three and 15-18 four. Anything
        // else, including 0 and values above 18, gives 0.
        switch (level)
        {
            case 2:
            case 3:
            case 1:
                return 0;
            case 4:
            case 5:
            case 6:
                return 1;
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                return 2;
            case 12:
            case 13:
            case 14:
                return 3;
            case 15:
            case 16:
            case 17:
            case 18:
                return 4;
            default:
                return 0;
        }
    }
}
