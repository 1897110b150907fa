/*
 * Tells every component under target which car slot is current by broadcasting OnSlotSelected with
 * slotPrefKey. This happens on every trigger, and on activation or focus gain when the matching
 * flag is set. HudModButton receives it and later stores its mod under that key.
 */
using UnityEngine;

public class HudPickCurrentSlot : MonoBehaviour {

	public	HubScreen	target;
	
	public	bool	runOnActivate;
	public	bool	runOnGainFocus;
	
	public	string		slotPrefKey = string.Empty;
	
	
	public void OnTrigger() {
		if (target != null) {
			target.BroadcastMessage("OnSlotSelected", slotPrefKey);
		}
	}
 	public void OnActivate() {
		if (runOnActivate && target != null) {
			target.BroadcastMessage("OnSlotSelected", slotPrefKey);
		}
	}
	public void OnGainFocus() {
		if (runOnGainFocus && target != null) {
			target.BroadcastMessage("OnSlotSelected", slotPrefKey);
		}
	}
}
