/*
 * Stops any tween on the hub's main camera, then tweens it to the destination's world position and
 * rotation, with speed as the tween time and no delay.
 */
using UnityEngine;

public class HubMoveCamera : MonoBehaviour {
	public Transform destination;
	public float speed = 0.5f;
	
	public void DoMoveCamera() {
		if (HubMainCamera.instance != null && destination != null) {
			iTween.stop(HubMainCamera.instance.gameObject);
			iTween.moveToWorld(HubMainCamera.instance.gameObject, speed, 0.0f, destination.position);
			iTween.RotateToWorld(HubMainCamera.instance.gameObject, speed, 0.0f, destination.rotation.eulerAngles);
		}
	}
}
