/*
 * Stores the most recently awoken HubMainCamera in a static instance.
 */
using UnityEngine;

public class HubMainCamera : MonoBehaviour {
	
	public static HubMainCamera instance;
	
	public void Awake() {
		instance = this;
	}
}
