/*
 * A trigger volume that sends ResetCompeditor to the rigidbody of any collider entering it,
 * leaving it, or both, as the two flags select. Colliders without a rigidbody are ignored, and
 * receivers are optional.
 */
using UnityEngine;

public class RaceResetRegion : MonoBehaviour {
    public bool resetOnEnter = true;
    public bool resetOnExit = false;
    
	public void OnTriggerEnter (Collider other) {
        if (!resetOnEnter) return;
        if (other.attachedRigidbody != null) {
            other.attachedRigidbody.SendMessage("ResetCompeditor", SendMessageOptions.DontRequireReceiver);
        }
	}
    
	public void OnTriggerExit(Collider other) {
        if (!resetOnExit) return;
        if (other.attachedRigidbody != null) {
            other.attachedRigidbody.SendMessage("ResetCompeditor", SendMessageOptions.DontRequireReceiver);
        }
    }
}
