/*
 * Keeps a static reference to the last instance that ran Awake. StartLoadScene begins a coroutine
 * that waits ten seconds and then loads the scene. In the meantime it turns on the skip button,
 * pointing its LevelLoader at the same scene, and shows a loading child chosen from the saved map
 * and race.
 */
using UnityEngine;
using System.Collections;

// used for displaying specialized loading animations.
public class HubLoadingGUI : MonoBehaviour {
    
	public GameObject loadGUIRoot;
	public GameObject defaultLoadChild;

	public GameObject skipButton;
	
	static HubLoadingGUI instance;
	
	public void Awake() {
		instance = this;
	}
	
	public static HubLoadingGUI Instance {
		get {
			return instance;
		}
	}
	
	public void StartLoadScene(string levelName) {
		StartCoroutine(LoadCoroutine(levelName));
		
		// The skip button gets the same scene name, so it can load the scene before the ten-second
		// wait ends.
		SkipBillboard(levelName);
		ShowLoader();
	}
	
	IEnumerator LoadCoroutine(string levelName) {
		Debug.Log("in LoadCoroutine " + levelName);
		yield return new WaitForSeconds(10);
		Application.LoadLevel(levelName);
		Debug.Log("made it " + levelName);
	}
	
	void SkipBillboard(string levelName) {
		Debug.Log("in SkipBillboard " + levelName);
		
		if(skipButton != null) {
			skipButton.SetActiveRecursively(true);
			LevelLoader loader = skipButton.GetComponent<LevelLoader>();
			loader.sceneName = levelName;
		}
	}
	
	void ShowLoader() {
		if(loadGUIRoot) {
			loadGUIRoot.SetActiveRecursively(true);
		}

        // CurrentRace is stored zero-based, so map 1 with race 0 gives "m1r1"; missing keys read
        // as 0.
        int race = PlayerPrefs.GetInt("CurrentRace")+1; // 1 index
        int map = PlayerPrefs.GetInt("CurrentMap");
		string mapAndRace = string.Format("m{0}r{1}", map, race);
		GameObject childToActivate = defaultLoadChild;

		// While pod 0 on m1r1 has not been found, the pod tutorial loader is used instead of the
		// normal m1r1 loader.
		if(mapAndRace.Equals("m1r1") && PlayerPrefs.GetInt("m1r1_foundPod0")==0) {
			mapAndRace = "podtute_m1r1";
		}
		
		// Searches only direct children of this object for a name matching the key, and falls back
		// to defaultLoadChild if there is no match.
		for(int i = 0; i<transform.GetChildCount(); i++) {
			GameObject child = transform.GetChild(i).gameObject;
			
			if (child.name == mapAndRace) {
				childToActivate = child;
				break;
			}
		}
		
		if(childToActivate != null) {
			childToActivate.SetActiveRecursively(true);
		}
	}
}
