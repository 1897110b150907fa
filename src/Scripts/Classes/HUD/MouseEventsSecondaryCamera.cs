/*
 * Raycasts from the cursor through this camera each frame, against layerMask and up to maxDist. It
 * sends OnMouseEnter, Exit, Over, Down, Drag and Up to the collider hit. lastCollider holds the
 * previous frame's hit, so enter and exit fire only when the hit changes.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class MouseEventsSecondaryCamera : MonoBehaviour{
	public LayerMask layerMask;
	public float maxDist = 100.0f;
	private Collider lastCollider;

    public void Update()
    {
        RaycastHit hit;
		Collider col = null;
		if(Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, maxDist, layerMask)){
			col = hit.collider;
		}
		
		if(col != lastCollider){
			if(lastCollider != null){
				lastCollider.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
			}
			if(col != null){
				col.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(col != null){
			col.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			// On the press frame Down is sent before Drag. Drag then repeats on every frame the
			// button is held.
			if(Input.GetMouseButton(0)){
				if(Input.GetMouseButtonDown(0))
					col.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				col.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			}
			// Up goes to whichever collider is under the cursor on release, which need not be the
			// one pressed.
			if(Input.GetMouseButtonUp(0))
				col.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		}
		
		lastCollider = col;
    }
}
