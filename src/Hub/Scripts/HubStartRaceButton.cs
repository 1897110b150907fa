/*
 * Button for one race of the selected map. Before activation it sets its UI object's unlock key.
 * On focus it stores the race in player prefs. On trigger it loads the selected map's scene.
 */
using UnityEngine;

public class HubStartRaceButton : MonoBehaviour {
	
	public	int	raceNumber;
	
	
	public void OnPreActivate() {
		Debug.Log("HubStartRaceButton:OnPreActivate " + name);
		UIObjectBehaviour uiObject = GetComponent<UIObjectBehaviour>();
		if (uiObject == null) {
			return;	
		}
		int mapId = HubSelectMapButton.currentMapId;
		
		// The key uses raceNumber + 1, so a button with raceNumber 2 uses the key for race 3 of
		// the current map.
		uiObject.unlockKey = EconomyManager.GetRaceUnlockedKey(mapId, raceNumber+1);
		Debug.Log( name + " Setting unlock key to " + uiObject.unlockKey);
	}
	
	public void OnGainFocus() {
		PlayerPrefs.SetInt("CurrentRace", raceNumber);
	}
	
	public void OnTrigger() {
		string loadingLevel = HubSelectMapButton.currentMapName;
		Debug.Log("Sending load message for " + loadingLevel);
		// An empty map name loads nothing.
		if (loadingLevel.Length > 0) {
			HubLoadingGUI.Instance.StartLoadScene(loadingLevel);
   		}
	}
}
