using UnityEngine;


/// <summary>
/// SnapToTerrain.cs - snaps an object onto the active terrain while editing
/// </summary>
[ExecuteInEditMode]
public class SnapToTerrain : MonoBehaviour {
	public void Update() {
		
		// Cut out if we're in play mode
		if(!Application.isEditor || Application.isPlaying) return;
		if(Terrain.activeTerrain == null) return;
		
		// Calculate the new position
		float newX = transform.position.x;
		// SampleHeight is relative to the terrain's origin, so the terrain's own y is added to get
		// a world height.
		float newY = Terrain.activeTerrain.SampleHeight(transform.position)+Terrain.activeTerrain.transform.position.y;
		float newZ = transform.position.z;
		Vector3 newPos = new Vector3(newX, newY, newZ);
		
		// Apply if necessary
		if((newPos-transform.position).sqrMagnitude>0) {
			transform.position = newPos;
		}
	}
}
