/*
 * Loads the scene named by the message's string argument.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {
	
	public void DoLoadSceneName(string sceneName) {
		Application.LoadLevel(sceneName);
	}
}
