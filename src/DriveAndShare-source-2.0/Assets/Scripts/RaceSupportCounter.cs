/*
 * Exposes static fractions for the current map's and race's support through the instance
 * registered in Start, returning 0 before any instance exists. In the editor with debugMode set,
 * it returns the inspector debug values. Otherwise it divides the supporter counts from
 * EconomyManager by the per-map or per-race maximum.
 */
using System;
using UnityEngine;

public class RaceSupportCounter : MonoBehaviour {
    public bool debugMode = true;
    public float debugMapProgress;
    public float debugRaceProgress;

    private static RaceSupportCounter instance;
    
    public static float MapProgress {
        get {
            return instance == null ? 0.0f : instance.CalcMapProgress();
        }
    }
    
    public static float RaceProgress {
        get {
            return instance == null ? 0.0f : instance.CalcRaceProgress();
        }
    }
    
    public void Start() {
        instance = this;

        // The fractions are logged as percentages, so 0.25 prints as 25%.
        Debug.Log(String.Format("Map Support is at {0}%", MapProgress*100));
        Debug.Log(String.Format("Race Support is at {0}%", RaceProgress*100));
    }
    
    private float CalcRaceProgress() {
        if (debugMode && Application.isEditor) {
            return debugRaceProgress;
        }
        else {
            // The float cast makes the division fractional; for example, 30 of 120 supporters
            // gives 0.25.
            return EconomyManager.GetSupportersForRace(RaceData.Instance.raceKeyPrefix) / (float)EconomyManager.MaxSupportersPerRace;
        }
    }
    
    private float CalcMapProgress() {
        if (debugMode && Application.isEditor) {
            return debugMapProgress;
        }
        else {
            return EconomyManager.GetSupportersForMap(EconomyManager.GetMapIdForScene(Application.loadedLevelName)) / (float)EconomyManager.MaxSupportersPerMap;
        }
    }
}
