using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Resource Prefab - holds information on the opponents used in this particular race.
/// 
/// Also used keys to determine if we unlock a new race
/// </summary>
public class RaceConfigPrefab : MonoBehaviour
{
    // Opponents for this race
    public List<GameObject> opponentPrefabs;
    public string unlockRaceKey;
    public string unlockCutsceneScene;
    public string fullSupportersCutsceneScene;
    public int mainPrize = 50000;
    public int maxGridCash = 25000;

    public int GetPrizeMoney(int place)
    {
        Debug.Log(string.Format("checking prize money for place {0} from main prize {1}", place, mainPrize));

        switch (place)
        {
            case 0:
                // Place is zero-based. With a mainPrize of 50000, places 0 to 3 pay 50000, 37500,
                // 25000 and 12500. The float result is truncated, and any other place, including a
                // negative one, pays 0.
                return mainPrize;
            case 1:
                return (int)(mainPrize * 0.75f);
            case 2:
                return (int)(mainPrize * 0.5f);
            case 3:
                return (int)(mainPrize * 0.25f);
        }

        return 0;
    }
}
