/*
 * Each frame copies the current map and race from PlayerPrefs into flag keys numbered from 1. Only
 * the matching Map and Race keys are set to 1; all others in range are deleted.
 */
using UnityEngine;

public class SparkyHubPrefKeyController : MonoBehaviour
{
	
	public void Update()
	{
		// The race index gets one added to match the keys, but the map index does not. With no
		// keys saved, GetInt gives 0, so Race1 is selected and no map is.
		int raceId = PlayerPrefs.GetInt("CurrentRace") + 1;
		int mapId = PlayerPrefs.GetInt("CurrentMap");
		for(int i = 1; i <= EconomyManager.NumMaps; ++i)
		{	
			string key = "Map" + i + "_Selected";
			if(mapId == i)
			{	
				PlayerPrefs.SetInt(key, 1);
			}
			else
			{
				PlayerPrefs.DeleteKey(key);
			}
		}
		
		for(int i = 1; i <= EconomyManager.NumRaces; ++i)
		{	
			string key = "Race" + i + "_Selected";
			if(raceId == i)
			{	
				PlayerPrefs.SetInt(key, 1);
			}
			else
			{
				PlayerPrefs.DeleteKey(key);
			}
		}
	}
}
