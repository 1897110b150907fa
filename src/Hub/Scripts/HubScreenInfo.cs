/*
 * Gathers display data for the current map and race from PlayerPrefs and EconomyManager into
 * public fields, then raises onChanged so bound UI can read them.
 */
using UnityEngine;

public class HubScreenInfo : MonoBehaviour {

	public	PKEvent		onChanged;
	
	public	int		raceSupportersCount;
	public	int		mapSupportersCount;
	public	string	raceKey;
	public	string	mapKey;
	
	public	int		mapPodsCount;
	public	int		racePodsCount;

	public	int		racePlace;

    public	int		racePlaceRace1;
    public	int		racePlaceRace2;
    public	int		racePlaceRace3;
		
	
	public void ChangeScreenInfo() {
		// The stored race index is offset by one for the lookups, so a stored 0, as set when a map
		// is chosen, queries race 1.
		int raceId = PlayerPrefs.GetInt("CurrentRace") + 1;
		int mapId = PlayerPrefs.GetInt("CurrentMap");
				
		raceKey = EconomyManager.GetKeyForRace(mapId, raceId);
		mapKey = EconomyManager.GetKeyForMap(mapId);
		
		raceSupportersCount = EconomyManager.GetSupportersForRace(mapId, raceId);
		mapSupportersCount = EconomyManager.GetSupportersForMap(mapId);
		
		racePodsCount = EconomyManager.GetNumPodsForRace(mapId, raceId);
		mapPodsCount = EconomyManager.GetNumPodsForMap(mapId);
		
		racePlace = EconomyManager.GetBestPlace(raceKey);

        // Best places for races 1 to 3 of the map, read whichever race is current.
        racePlaceRace1 = EconomyManager.GetBestPlace(EconomyManager.GetKeyForRace(mapId, 1));
        racePlaceRace2 = EconomyManager.GetBestPlace(EconomyManager.GetKeyForRace(mapId, 2));
        racePlaceRace3 = EconomyManager.GetBestPlace(EconomyManager.GetKeyForRace(mapId, 3));
        
		onChanged.Exec(this);
	}
}
