/*
 * Keeps the most recently enabled loader in a static field so cars can reach it through Instance.
 * LoadMods fills a car's front, middle and back mod slots by matching the names stored in player
 * prefs against the loadedMods array.
 */
using UnityEngine;

public class RacePlayerModLoader : MonoBehaviour {
    private static RacePlayerModLoader instance;

    public CarModPrefab[] loadedMods;
    public PodToResearchData podToResearchData;
    
    public static RacePlayerModLoader Instance {
        get { return instance; }
    }
    
    public void OnEnable() {
        instance = this;
    }
    
    public void LoadMods(CarSetupBehaviour car) {
        car.mods.frontMod = GetMod(PlayerPrefs.GetString("PlayerCar_FrontMod"));
        car.mods.middleMod = GetMod(PlayerPrefs.GetString("PlayerCar_MiddleMod"));
        car.mods.backMod = GetMod(PlayerPrefs.GetString("PlayerCar_RearMod"));
    }
    
    /// <summary>
    /// Searches loadedMods in order for an exact name match. A name with no match returns null,
    /// which clears that slot on the car.
    /// </summary>
    private CarModPrefab GetMod(string name) {
        foreach (var mod in loadedMods) {
            if (mod.name == name) return mod;
        }
        return null;
    }
}
