/*
 * In Awake, asks the loader singleton to apply the stored mods to this object's CarSetupBehaviour;
 * does nothing if either is missing. ReloadMods can be called again later.
 */
using UnityEngine;

public class RacePlayerMods : MonoBehaviour {
    
	public void Awake() {
        ReloadMods();
	}
    
    public void ReloadMods() {
        var setup = GetComponent<CarSetupBehaviour>();
        if (RacePlayerModLoader.Instance != null && setup != null) {
            RacePlayerModLoader.Instance.LoadMods(setup);
        }
    }
}
