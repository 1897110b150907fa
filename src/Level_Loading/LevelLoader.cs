using UnityEngine;

/// <summary>
/// LevelLoader.cs - loads its scene when its button is triggered
/// </summary>
public class LevelLoader : MonoBehaviour {
	public string sceneName = string.Empty;
	
	public void OnTrigger() {
		Application.LoadLevel(sceneName);
	}
}
