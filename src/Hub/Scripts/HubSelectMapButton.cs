/*
 * Focusing stores mapId as CurrentMap. SetMapKeys also resets CurrentRace to 0 and publishes the
 * id and name through the static fields.
 */
using UnityEngine;

public class HubSelectMapButton : MonoBehaviour {
	
	public string mapString;
	public int	mapId;
	
	public static int currentMapId;
	public static string currentMapName;
	
	public void OnGainFocus() {
		PlayerPrefs.SetInt("CurrentMap", mapId);
		Debug.Log("CurrentMap " + mapId);
	}
	
	public void SetMapKeys() {
		PlayerPrefs.SetInt("CurrentMap", mapId);
		PlayerPrefs.SetInt("CurrentRace", 0);
		currentMapId = mapId;
		currentMapName = mapString;
	}
}
