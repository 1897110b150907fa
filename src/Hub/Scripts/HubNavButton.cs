/*
 * When triggered, asks its enclosing HubScreen to switch to activateScreen, or back to that
 * screen's parent when none is set.
 */
using UnityEngine;

public class HubNavButton : MonoBehaviour {
	
	public	HubScreen	activateScreen;
	
	HubScreen			target;
	
	public void Awake() {
		// Walks upward from this object, including it, until the first HubScreen is found.
		for (Transform t = transform; t != null && target == null; t = t.parent) {
			target = t.GetComponent<HubScreen>();
		}
	}
	
	public void OnLateTrigger() {
		if (target != null) {
			if (activateScreen != null) {
				target.ActivateChild(activateScreen);
			}
			else {
				target.ActivateChild(target.parent);
			}
		}
	}
}
