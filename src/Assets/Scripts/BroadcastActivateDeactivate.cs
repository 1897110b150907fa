/*
 * Sends OnActivate or OnDeactivate to a target object and all its children, without requiring any
 * receiver.
 */
using UnityEngine;

public class BroadcastActivateDeactivate : MonoBehaviour {
	
	public void BroadcastActivate(GameObject to)  {
		// A null target is skipped silently rather than raising an error.
		if (to != null) {
			to.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void BroadcastDeactivate(GameObject to) {
		if (to != null) {
			to.BroadcastMessage("OnDeactivate", SendMessageOptions.DontRequireReceiver);
		}
	}
}
