/*
 * Refreshes the car model after a mod change by broadcasting ReloadMods to it and rebuilding its
 * mod visuals.
 */
using UnityEngine;

public class HudAssignMod : MonoBehaviour {

	public	CarSetupBehaviour	carVisual;
	
	public void DoAssignMod() {
		if (carVisual != null) {
			carVisual.BroadcastMessage("ReloadMods");
			carVisual.RebuildModVisuals();
		}
	}
}
