/*
 * In Awake, deactivates every race object, then reactivates only the one at the CurrentRace index
 * from player prefs (default 0), provided that index is in range and the entry is assigned.
 */
using UnityEngine;

public class RaceSelector : MonoBehaviour {

    public GameObject[] races;
    
	public void Awake () {
        for(int i = 0; i < races.Length; i++) {
            races[i].SetActiveRecursively(false);
        }
        
        int raceIndex = PlayerPrefs.GetInt("CurrentRace", 0);
        if (raceIndex >= 0 && raceIndex < races.Length && races[raceIndex] != null) {
            races[raceIndex].SetActiveRecursively(true);
        }
	}
}
