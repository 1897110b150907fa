/*
 * Builds and starts a race scene and settles its results. In the editor, Init keeps the checkpoint
 * children sorted along the race spline. At play start, Start spawns the opponents and the player,
 * creates a RaceController and feeds it the laps, spline, sorted checkpoints and competitors. When
 * the player finishes, the competitor order gives a 0-based place, which drives supporters, prize
 * cash, race, map and finale unlocks, a Sparky line and a social record. Other scripts reach the
 * active instance through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes Update run outside play mode, so the Init call in Update keeps the checkpoint order
/// current while the scene is edited.
/// </summary>
[ExecuteInEditMode]
public class RaceData : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable only by the same object, so a second RaceData being
    /// disabled does not clear the live one.
    /// </summary>
    private static RaceData instance;

    // Prefix (2 char) for map, (1 char) follow by race number out of 3 (1 char)
    // Examples: "m0_R0_Reset", "m0_R1_AngryWorkerBeats", "m1_R3_GreenIsPower"
    public string raceKeyPrefix;

    // Link to our checkpoints
    public Transform checkpointRoot;

    public RaceSpline raceSpline;

    public RaceConfigPrefab raceConfigPrefab;

    /// <summary>
    /// Copied to RaceController.laps in Start before any checkpoints or competitors are added.
    /// </summary>
    public int laps = 3;

    public GameObject playerCarPrefab;
    public GameObject compeditorSpawnRoot;
    public GameObject startLocationsRoot;

    /// <summary>
    /// Holds whether the unlock race key was already unlocked before this finish, because it is
    /// read just before UnlockRace is called.
    /// </summary>
    public bool hasUnlockedNextRace = false;

    public SocialManager socialManagerPrefab;

    public SocialManager socialManager;

    /// <summary>
    /// Checkpoint objects from checkpointRoot's children, sorted by their nearest spline position
    /// and handed to the controller in that order.
    /// </summary>
    private List<GameObject> orderedCheckpoints = new List<GameObject>();

    private RaceStartPositionRoot startPositions;

    private bool shouldPlayUnlockCutscene;
    private bool shouldPlayFullSupportersCutscene;

    public static RaceData Instance
    {
        get { return instance; }
    }

    // Sorter function for checkpoints. Orders checkpoints along the detected spline
    public int CompareCheckpoints(GameObject a, GameObject b)
    {
        // Both objects are projected onto the spline, so checkpoints end up sorted by track
        // position, not by hierarchy order; raceSpline must be set.
        float t0 = raceSpline.GetNearestT(a.transform.position);
        float t1 = raceSpline.GetNearestT(b.transform.position);

        return t0.CompareTo(t1);
    }

    public int RaceNumber
    {
        // Reads the single digit at index 3 of the prefix; for "m1_R3_GreenIsPower" this is "3",
        // giving 3, while MapNumber reads index 1 and gives 1. int.Parse throws if that character
        // is not a digit.
        get { return int.Parse(raceKeyPrefix.Substring(3, 1)); }
    }

    public int MapNumber
    {
        get { return int.Parse(raceKeyPrefix.Substring(1, 1)); }
    }

    public bool ShouldPlayUnlockCutscene
    {
        get { return shouldPlayUnlockCutscene; }
    }

    public bool ShouldPlayFullSupportersCutscene
    {
        get { return shouldPlayFullSupportersCutscene; }
    }

    public void OnEnable()
    {
        instance = this;
    }

    public void OnDisable()
    {
        if (instance == this)
            instance = null;
    }

    private void Init()
    {
        // Verify we have a start point populator
        if (startPositions == null && startLocationsRoot != null)
        {
            // Reuses a RaceStartPositionRoot already on the start locations object, or adds one,
            // then gives it the race config, player prefab and spawn root it needs to spawn cars.
            startPositions = startLocationsRoot.GetComponent<RaceStartPositionRoot>();

            if (startPositions == null)
            {
                startPositions = startLocationsRoot.gameObject.AddComponent<RaceStartPositionRoot>();
            }

            // Setup start positions with this information
            startPositions.raceConfig = raceConfigPrefab;
            startPositions.playerDataPrefab = playerCarPrefab;
            startPositions.compeditorRoot = compeditorSpawnRoot.transform;
        }

        // Verify sorted checkpoint list has been populated
        if (checkpointRoot != null)
        {
            // The list is rebuilt only when its size no longer matches the child count, so
            // checkpoints that are only reordered or moved keep the same list and are just
            // re-sorted below.
            if (orderedCheckpoints == null || 
                orderedCheckpoints.Count != checkpointRoot.transform.GetChildCount())
            {
                orderedCheckpoints = new List<GameObject>();
                for (int i = 0; i < checkpointRoot.GetChildCount(); i++)
                {
                    orderedCheckpoints.Add(checkpointRoot.GetChild(i).gameObject);
                }
            }
            
            // Re-sorts on every call because moving a checkpoint in the editor changes its spline
            // position without changing the child count.
            if(orderedCheckpoints != null)
                orderedCheckpoints.Sort(CompareCheckpoints);
        }
    }

    public void Update()
    {

        // Play-mode shortcuts in the editor only: keys 1 to 4 finish the race at places 0 to 3,
        // which index straight into the competitor array.
        if (Application.isEditor && Application.isPlaying)
        {
            // DEBUG QUICK QUIT
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                DoPlayerFinished(0);
                PlayerStats.Instance.OnRaceFinished();
                return;
            }

            if(Input.GetKeyDown(KeyCode.Alpha2))
            {
                DoPlayerFinished(1);
                PlayerStats.Instance.OnRaceFinished();
                return;
            }

            if(Input.GetKeyDown(KeyCode.Alpha3))
            {
                DoPlayerFinished(2);
                PlayerStats.Instance.OnRaceFinished();
                return;
            }

            if(Input.GetKeyDown(KeyCode.Alpha4))
            {
                DoPlayerFinished(3);
                PlayerStats.Instance.OnRaceFinished();
                return;
            }
        }

        // Outside play mode, Update only keeps the start positions and checkpoint order set up.
        if (Application.isEditor && !Application.isPlaying)
        {
            Init();
        }
    }

    public void Start()
    {
        // Start also runs in edit mode because of ExecuteInEditMode, so spawning is skipped unless
        // the game is playing.
        if (!Application.isPlaying)
            return; 

        Init();

        // Verify we have spawn points to drop our cars
        GameObject[] opponents = null;
        if (startPositions != null)
        {
            // Drop opponents into their spawn points
            opponents = startPositions.SpawnOpponents();

            foreach (var opponent in opponents)
            {
                // Each spawned opponent is driven along the same spline that orders the
                // checkpoints.
                var steer = opponent.AddComponent<AISteerSpline>();
                steer.spline = raceSpline;
            }
        }

        // Spawn the player into their spawn point
        GameObject playerObj = startPositions != null ? startPositions.SpawnPlayer() : null;

        // Initialize the race controller (if we don't have one, add it automatically)
        RaceController raceCtrler = gameObject.AddComponent<RaceController>();

        // Apply the laps required for this race
        if (raceCtrler != null)
        {
            // Order matters: the spline must be set before AddCheckpoints, which uses it for each
            // checkpoint's lapProgress. Laps and checkpoints must be set before AddCompeditors,
            // because Register computes the next-next checkpoint only when laps are above zero and
            // checkpoints exist.
            raceCtrler.laps = laps;
            raceCtrler.spline = raceSpline;
            raceCtrler.AddCheckpoints(orderedCheckpoints.ToArray());

            raceCtrler.AddCompeditors(opponents);
            // The player is added after the opponents; the controller sorts the list when it
            // starts and then once a second.
            raceCtrler.AddCompeditors(new GameObject[] { playerObj });

            if (playerObj != null)
            {
                raceCtrler.playerCar = playerObj.GetComponentInChildren<RacePlayerCar>();
            }
        }
	
        #region [SOCIAL MANAGER]

        // Reuses the existing SocialManager singleton, or instantiates the prefab when none
        // exists.
        if(SocialManager.Instance == null)
        {
            socialManager = Instantiate(socialManagerPrefab) as SocialManager;
        }else
        {
            socialManager = SocialManager.Instance;
        }

        #endregion
    }

    #region Handling race content config

    public void PlayerFinished()
    {
        // Stays int.MaxValue if no competitor carries a RacePlayerCar; otherwise it is the 0-based
        // index in the controller's place-sorted array.
        int playerPlace = int.MaxValue;
        var raceController = GetComponent<RaceController>();
        for (int i = 0; i < raceController.Compeditors.Length; i++)
        {
            if (raceController.Compeditors[i].gameObject.GetComponent<RacePlayerCar>() != null)
            {
                playerPlace = i;
                break;
            }
        }

        DoPlayerFinished(playerPlace);
    }

    // Called when the player has finished (we need to do saving things)
    private void DoPlayerFinished(int playerPlace)
    {
        RaceController raceCtrler = GetComponent<RaceController>();
        // The competitor is read before the place is remapped below, so the finish time always
        // belongs to the real array slot.
        RaceCompeditor playerCar = raceCtrler.Compeditors[playerPlace];

        // Get the map id
        int mapId = EconomyManager.GetMapIdForScene(Application.loadedLevelName);
        // Captured before supporters are assigned for this race, so the full-supporters cutscene
        // check at the end can tell whether this race took the map up to the maximum.
        int supportCap = EconomyManager.GetSupportersForMap(mapId);

        // If the player place is dead last-ish, just assign him 3rd
        if (playerPlace == raceCtrler.Compeditors.Length - 1)
        {
            // Last place becomes 3, the fourth prize tier. With six cars, index 5 becomes 3 and
            // earns a quarter of mainPrize instead of nothing.
            playerPlace = 3;
        }

        Debug.Log(string.Format("Racedata: updating best place {0} for race {1}", playerPlace, raceKeyPrefix));
        EconomyManager.AssignSupportersForPlace(raceKeyPrefix, playerPlace);

        // Places 0 to 3 pay 100, 75, 50 and 25 percent of mainPrize; any other place pays 0. The
        // grid cash is added on top either way.
        int prizeMoney = Instance.raceConfigPrefab.GetPrizeMoney(playerPlace);
        Debug.Log(string.Format("Racedata: applying prize money {0} for place {1}", prizeMoney, playerPlace));

        EconomyManager.Cash += prizeMoney + PlayerStats.Instance.GetGridCash();

        // Assign any unlocks if necessary
        if (Instance.raceConfigPrefab.unlockRaceKey.Length > 0 && playerPlace < 2)
        {
            // The unlock only applies for first or second place (0 or 1) and only when the config
            // names a race to unlock.
            hasUnlockedNextRace = EconomyManager.IsRaceUnlocked(Instance.raceConfigPrefab.unlockRaceKey);

            Debug.Log(string.Format("Racedata: unlocking race {0}", Instance.raceConfigPrefab.unlockRaceKey));
            EconomyManager.UnlockRace(Instance.raceConfigPrefab.unlockRaceKey);
        }

        // verify we've unlocked the next map
        bool unlockNextMap = true;

        // Maps below 3 may unlock the next map once every checked race on this map has a best
        // place of 0 or 1.
        if (mapId < 3)
        {
            for (int i = 1; i < EconomyManager.NumRaces; i++)
            {
                // i starts at 1 and the key uses i + 1, so races 2 through NumRaces are checked
                // and race 1 is not.
                string raceKey = EconomyManager.GetKeyForRace(mapId, i + 1);
                int bestPlace = EconomyManager.GetBestPlace(raceKey);
                if (bestPlace >= 2)
                {
                    Debug.Log(string.Format("Haven't placed over 3rd in race {0}, current place {1}. Not unlocking next map yet", raceKey, bestPlace));
                    unlockNextMap = false;
                    break;
                }
            }

            if (!unlockNextMap)
            {
                Debug.Log(string.Format("Racedata: current supporters {0} need {1} to unlock next map",
                    EconomyManager.GetSupportersForMap(mapId),
                    EconomyManager.SupportersToUnlockNextMap));
            }

            if (unlockNextMap)
            {
                string mapKey = EconomyManager.GetKeyForMap(mapId + 1);
                Debug.Log(string.Format("Racedata: unlocking map {0}", mapKey));

                if (!EconomyManager.IsMapUnlocked(mapKey))
                {
                    // The unlock cutscene plays only the first time the map is unlocked; UnlockMap
                    // is still called afterwards.
                    shouldPlayUnlockCutscene = true;
                }

                EconomyManager.UnlockMap(mapKey);
            }
        }

        // Count up all the supporters
        bool hasAllSupporters = true;
        // Maps 1 to NumMaps - 1 must each hold MaxSupportersPerMap before map 4, the finale, is
        // unlocked.
        for (int i = 1; i < EconomyManager.NumMaps; i++)
        {
            int map = EconomyManager.GetSupportersForMap(i);
            Debug.Log(string.Format("Map {0} supporters : {1}/{2}", i, map, EconomyManager.MaxSupportersPerMap));

            if (map < EconomyManager.MaxSupportersPerMap)
            {
                Debug.Log(string.Format("Map {0} doesn't have full supporters, can't unlock finale", i));
                hasAllSupporters = false;
                break;
            }
        }

        // Finale unlock!
        if (hasAllSupporters)
        {
            string mapKey = EconomyManager.GetKeyForMap(4);
            Debug.Log(string.Format("Racedata: unlocking finale"));
            
            EconomyManager.UnlockMap(mapKey);
        }

        // Announce sparky!
        const string STR_SparkyPlaceFirst = "Sparky_Race_PlaceFirst";
        const string STR_SparkyPlaceSecond = "Sparky_Race_PlaceSecond";
        const string STR_SparkyPlaceThird = "Sparky_Race_PlaceThird";
        const string STR_SparkyPlaceFourth = "Sparky_Race_PlaceFourth";

        string[] sparkyString = new string[4];
        sparkyString[0] = STR_SparkyPlaceFirst;
        sparkyString[1] = STR_SparkyPlaceSecond;
        sparkyString[2] = STR_SparkyPlaceThird;
        sparkyString[3] = STR_SparkyPlaceFourth;

        // Sparky speaks only on maps 1 to 3 and only for places 0 to 3, which index the four
        // string table keys above.
        if (mapId > 0 && mapId < 4 && playerPlace < sparkyString.Length)
        {
            SparkyWidget.StopSparkyText();

            string speakWords;
            StringTable.Lookup(sparkyString[playerPlace], "text", out speakWords);
            speakWords = StringOps.ReplaceNewlines(speakWords, "~p2~~c~") + "~p2~";
            SparkyWidget.ShowSparkyText(speakWords);
        }

        #region [SOCIAL SAVE]
        if(mapId > 0)
        {
            // Gives a flat level index across maps; with NumRaces of 3, map 2 race 1 gives (2 - 1)
            // * 3 + 1 = 4.
            int index = ((mapId - 1) * EconomyManager.NumRaces) + this.RaceNumber;
            LevelRecord lvlRecord = new LevelRecord(index, playerCar.FinishTime, playerPlace,
                                                            EconomyManager.GetNumPodsForRace(mapId,RaceNumber),
                                                            EconomyManager.GetSupportersForRace(mapId,RaceNumber));
            // Falls back to the singleton here in case Start's reference was lost; if there is
            // still none, the record is not sent.
            if(socialManager == null)
            {
                socialManager = SocialManager.Instance;
            }
            if(socialManager != null)
            {
                bool updatedOnline = socialManager.UpdateLevelRecord(lvlRecord);
                if (updatedOnline)
                {
                    Debug.Log("well we sent some info out to the void");
                }
                else
                {
                    Debug.Log("looks like we aren't logged in");
                }

            }

        }
        #endregion
        // Set cutscenes
        shouldPlayFullSupportersCutscene = supportCap < EconomyManager.MaxSupportersPerMap
            && EconomyManager.GetSupportersForMap(mapId) >= EconomyManager.MaxSupportersPerMap;

        // Final race exception
        if (mapId == 4 && playerPlace == 0)
            shouldPlayFullSupportersCutscene = true;
    }


    #endregion
}
