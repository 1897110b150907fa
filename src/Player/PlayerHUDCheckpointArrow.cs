using UnityEngine;

// Points an arrow on the HUD towards the player's next race checkpoint.
public class PlayerHUDCheckpointArrow : MonoBehaviour {
	
	// This is the maximum that we allow the player to stray from the track
	// before the arrow points directly at the checkpoint.
	private const float maxTrackDist = 30.0f;
	
	public GameObject arrowPrefab;
	private GameObject arrowInstance;
	private GameObject lastCheckpoint;
	public float blend = 2.0f;

	// Start is called before the first frame update
	public void Start () {
		arrowInstance = (GameObject)Instantiate(arrowPrefab);
		if(arrowInstance==null) return;
		
		// Handle attaching the arrow
		arrowInstance.transform.parent = transform;
		arrowInstance.transform.localPosition = Vector3.zero;
		arrowInstance.transform.localRotation = Quaternion.identity;
		arrowInstance.transform.localScale = Vector3.one;
		
		// Set the layers
		Renderer[] rs = arrowInstance.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs) {
			// Arrow renderers take this object's layer so they fall under the same camera culling
			// as the HUD.
			r.gameObject.layer = gameObject.layer;
		}
		
		SetVisible(false);
	}

	// Update is called once per frame
	public void Update () {
		
		Camera camera = Camera.mainCamera;
		if(camera==null) {
			SetVisible(false);
			return;
		}
		
		if(PlayerStats.Instance==null) {
			SetVisible(false);
			return;
		}
		
		GameObject playerCar = PlayerStats.Instance.playerCar;
		if(playerCar==null) {
			SetVisible(false);
			return;
		}
		
		RaceCompeditor raceCompeditor = playerCar.GetComponent<RaceCompeditor>();
		if(raceCompeditor==null) {
			SetVisible(false);
			return;
		}
		
		RaceCheckpoint raceCheckpoint = raceCompeditor.NextCheckpoint;
		if(raceCheckpoint==null) {
			SetVisible(false);
			return;
		}
		
		// Animate on checkpoint change
		if(raceCompeditor.HasMissedCheckpoint) {
			// The warning is replayed every frame while a checkpoint is missed; the pulse plays
			// only when the next checkpoint changes.
			arrowInstance.animation.Play("ArrowWarning");
		}
		else if(lastCheckpoint != raceCheckpoint.gameObject && arrowInstance.animation != null) {
			arrowInstance.animation.Play("ArrowPulse");
		}
		lastCheckpoint = raceCheckpoint.gameObject;
		
		Vector3 newPos = GetArrowTargetPos();
		// Dropping camera-space y keeps the arrow from tilting up or down.
		newPos.y = 0;
		// Eases toward the target; blend 2 at 60 fps covers about 3% of the remaining angle per
		// frame.
		arrowInstance.transform.localRotation = Quaternion.Slerp(arrowInstance.transform.localRotation, Quaternion.LookRotation(newPos, Vector3.up), Time.deltaTime*blend);
		
		// Always make it visible
		SetVisible(true);
	}
	
	private Vector3 GetArrowTargetPos() {
		
		Camera camera = Camera.mainCamera;
		if(camera==null) {
			SetVisible(false);
			return arrowInstance.transform.position + arrowInstance.transform.forward;
		}
		
		if(PlayerStats.Instance==null) {
			SetVisible(false);
			return arrowInstance.transform.position + arrowInstance.transform.forward;
		}
		
		GameObject playerCar = PlayerStats.Instance.playerCar;
		if(playerCar==null) {
			SetVisible(false);
			return arrowInstance.transform.position + arrowInstance.transform.forward;
		}
		
		RaceCompeditor raceCompeditor = playerCar.GetComponent<RaceCompeditor>();
		if(raceCompeditor==null) {
			SetVisible(false);
			return arrowInstance.transform.position + arrowInstance.transform.forward;
		}
		
		RaceCheckpoint raceCheckpoint = raceCompeditor.NextCheckpoint;
		if(raceCheckpoint==null) {
			SetVisible(false);
			return arrowInstance.transform.position + arrowInstance.transform.forward;
		}
		
		// Find our position on the spline
		Vector3 playerPosition = raceCompeditor.Controller.spline.GetPoint(raceCompeditor.LapProgress);
		// Using the car's height makes trackDist a horizontal offset from the track centre.
		playerPosition.y = playerCar.transform.position.y;
		
		// Find the distance from us to the center of the track
		float trackDist = Vector3.Distance(playerPosition, playerCar.transform.position);
		
		// Limit the amount that we can indicate a direction to the player
		Vector3 newPos;
		// Past the track width plus 30 units, e.g. beyond 40 for width 10, or after a missed
		// checkpoint, the arrow aims straight at the checkpoint.
		if(raceCompeditor.HasMissedCheckpoint || trackDist > raceCompeditor.Controller.spline.width+maxTrackDist) {
			
			// Show the position of the checkpoint directly if we have missed it
			newPos = raceCheckpoint.transform.position;
		}
		else {
			
			// Move point forward slightly
			float progress = (raceCompeditor.LapProgress+0.05f)%1.0f;
			// Aims a twentieth of a lap ahead, wrapping at the finish: progress 0.98 becomes 0.03.
			newPos = raceCompeditor.Controller.spline.GetPoint(progress);
		}
		
		// Convert to local space
		return camera.transform.InverseTransformPoint(newPos);
	}
	
	public void SetVisible(bool visible) {
		if(arrowInstance==null) {
			return;
		}
		
		Renderer[] rs = arrowInstance.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs) {
			r.enabled = visible;
		}
	}
}
