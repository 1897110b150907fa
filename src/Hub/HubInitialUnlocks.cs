/*
 * Writes the configured unlock flags for the hub, three maps and three races per map into
 * PlayerPrefs when the object awakes. Each flag goes through SetKey, which only writes a 1 or
 * removes a key. A false flag therefore leaves existing saved progress untouched, except during
 * editor testing.
 */
using UnityEngine;


public class HubInitialUnlocks : MonoBehaviour {
	
	// Are we testing the menus and must restore our unlock states to reasonable values after playing?
	public bool testingMode = false;
	
	public bool hub = true;
	
	public bool map1 = false;
	public bool map2 = false;
	public bool map3 = false;
	
	public bool m1r1 = false;
	public bool m1r2 = false;
	public bool m1r3 = false;
	
	public bool m2r1 = false;
	public bool m2r2 = false;
	public bool m2r3 = false;
	
	public bool m3r1 = false;
	public bool m3r2 = false;
	public bool m3r3 = false;
	
	public void Awake() {
		SetKey("hub_Unlocked", hub);
		
		SetKey(EconomyManager.GetMapUnlockedKey(1), map1);
		SetKey(EconomyManager.GetMapUnlockedKey(2), map2);
		SetKey(EconomyManager.GetMapUnlockedKey(3), map3);
		
		SetKey(EconomyManager.GetRaceUnlockedKey(1, 1), m1r1);
		SetKey(EconomyManager.GetRaceUnlockedKey(1, 2), m1r2);
		SetKey(EconomyManager.GetRaceUnlockedKey(1, 3), m1r3);
		
		SetKey(EconomyManager.GetRaceUnlockedKey(2, 1), m2r1);
		SetKey(EconomyManager.GetRaceUnlockedKey(2, 2), m2r2);
		SetKey(EconomyManager.GetRaceUnlockedKey(2, 3), m2r3);
		
		SetKey(EconomyManager.GetRaceUnlockedKey(3, 1), m3r1);
		SetKey(EconomyManager.GetRaceUnlockedKey(3, 2), m3r2);
		SetKey(EconomyManager.GetRaceUnlockedKey(3, 3), m3r3);
		
	}
	
	/// <summary>
	/// An unlocked flag stores 1 under the key. A false flag deletes the key only in testing mode
	/// inside the editor; otherwise the stored value is left as is.
	/// </summary>
	public void SetKey(string key, bool unlocked) {
		if(unlocked) {
			PlayerPrefs.SetInt(key, 1);
		}
		else if(testingMode&&Application.isEditor) {
			PlayerPrefs.DeleteKey(key);
		}
	}
}
