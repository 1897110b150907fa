/*
 * Registers its object as the shared tutorial backdrop and hides it at start, for HubScreen to
 * show and hide.
 */
using UnityEngine;

public class HubTutorialBackground : MonoBehaviour {
	
	public static GameObject instance;
	
	public void Awake() {
		instance = gameObject;
		gameObject.SetActiveRecursively(false);
	}
}
