/*
 * Message receivers that switch a given object and all its children on or off.
 */
using UnityEngine;

public class ActivateObject : MonoBehaviour {
	
	public void DoActivateObject(GameObject target) {
		target.SetActiveRecursively(true);
	}
	
	public void DoDeactivateObject(GameObject target) {
		target.SetActiveRecursively(false);
	}
}
