/*
 * Makes the same camera move as HubMoveCamera, triggered by the OnActivate message that HubScreen
 * broadcasts when a screen becomes active.
 */
using UnityEngine;

public class HubMoveCameraOnAwake : MonoBehaviour {
	public Transform destination;
	public float speed = 0.5f;
	
	public void OnActivate() {
		if (HubMainCamera.instance != null && destination != null) {
			iTween.stop(HubMainCamera.instance.gameObject);
			iTween.moveToWorld(HubMainCamera.instance.gameObject, speed, 0.0f, destination.position);
			iTween.RotateToWorld(HubMainCamera.instance.gameObject, speed, 0.0f, destination.rotation.eulerAngles);
		}
	}
}
