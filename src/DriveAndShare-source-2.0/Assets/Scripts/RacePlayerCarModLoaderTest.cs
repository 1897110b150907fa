/*
 * When enabled, writes the names of the three assigned mod prefabs into player prefs under the
 * keys RacePlayerModLoader reads, storing an empty string for any unassigned slot.
 */
using UnityEngine;

public class RacePlayerCarModLoaderTest : MonoBehaviour {
    public CarModPrefab front;
    public CarModPrefab middle;
    public CarModPrefab rear;
    
    public void OnEnable() {
        PlayerPrefs.SetString("PlayerCar_FrontMod", (front != null)? front.name : string.Empty);
        PlayerPrefs.SetString("PlayerCar_MiddleMod", (middle != null)? middle.name : string.Empty);
        PlayerPrefs.SetString("PlayerCar_RearMod", (rear != null)? rear.name : string.Empty);
    }
}
