using UnityEngine;
using System.Collections;

public class LoadHelper : MonoBehaviour {
	
	public string levelName = string.Empty;
	
	// This static method allows usage of the load helper.
	// This static method creates a GameObject, attaches a component,
	// and gives it the name of the level we want to load,
	// which can now be loaded as a Unity stream.
	public static void LoadLevel(string levelName) {
		// The host object isn't kept across loads, so it goes away with the old level once
		// LoadLevel runs.
		GameObject go = new GameObject();
		LoadHelper helper = go.AddComponent<LoadHelper>();
		helper.levelName = levelName;
	}
	
	// Use this for initialization
	public void Start () {
		StartCoroutine(LoadCoroutine());
	}
	
	private IEnumerator LoadCoroutine() {
		while(Application.GetStreamProgressForLevel(levelName)<1.0f) {
			yield return null;
		}
		Application.LoadLevel(levelName);
	}
	
	// Onscreen percentage to let the player know stuff is happening
	public void OnGUI () {
		float progress = Application.GetStreamProgressForLevel(levelName);
		Rect progressRect = new Rect(4, Screen.height-24, 20, 20);
		// Bar width is inset 4 px per side but kept at least 8: progress 0 gives 8, progress 1
		// gives 12.
		Rect boxRect = new Rect(progressRect.xMin+4, progressRect.yMin+4, Mathf.Max((progressRect.width-8)*progress, 8), progressRect.height-8);
		
		GUI.Box(progressRect, string.Empty);
		GUI.Box(boxRect, (progress<1.0f)?"Downloading":"Loading");
	}
}
