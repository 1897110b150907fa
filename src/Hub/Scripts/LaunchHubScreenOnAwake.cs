/*
 * Enables the starting screen on load and calls its OnActivate directly, running the same setup
 * that ActivateChild's broadcast would.
 */
using UnityEngine;

public class LaunchHubScreenOnAwake : MonoBehaviour {
	
	public HubScreen screen;
	
	public void Awake() {
		if (screen != null) {
			screen.gameObject.SetActiveRecursively(true);
			screen.OnActivate();
		}
	}
}
