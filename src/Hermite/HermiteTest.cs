using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This component draws a hermite curve between the control points
/// that are placed as children of the transform it is attached to.
/// It is intended as a debugging aid, as the Spline class should 
/// usually be used in this capacity.
/// </summary>
[ExecuteInEditMode]
public class HermiteTest : MonoBehaviour {
	
	public int steps = 10;
	public float width = 1.0f;
	
	public bool closed = true;
	
	private List<Transform> controlPoints = new List<Transform>();

	public void Update () {
		// Rebuilt each frame, edit mode included, so child changes show at once; children are
		// renamed cp0, cp1 and so on.
		controlPoints.Clear();
		
		for(int i=0; i<transform.GetChildCount(); i++){
			controlPoints.Add(transform.GetChild(i));
			transform.GetChild(i).gameObject.name = "cp"+i;
		}
		
		// A closed path repeats the first child so the last segment returns to the start.
		if(closed && transform.GetChildCount()>0){
			controlPoints.Add(transform.GetChild(0));
		}
	}
	
	public bool ControlPointsValid () {
		if(controlPoints.Count<2){
			return false;
		}
		
		foreach(Transform t in controlPoints){
			if(t == null){
				return false;
			}
		}
		return true;
	}
	
	public void OnDrawGizmos(){
		
		if(!ControlPointsValid () || steps < 1) return;
		
		for(int i=0; i<controlPoints.Count-1; i++){
			
			// Points and tangents
			Vector3 p0 = controlPoints[i].position;
			// Tangent length is the point's local z scale, so stretching along z widens the bend.
			Vector3 m0 = controlPoints[i].forward*controlPoints[i].localScale.z;
			Vector3 p1 = controlPoints[i+1].position;
			Vector3 m1 = controlPoints[i+1].forward*controlPoints[i+1].localScale.z;
			
			// Left and right 'ribs' of the path
			Vector3 lastPoint = p0;
			Vector3 lastRight = Vector3.Cross(m0.normalized, Vector3.up);

			// t starts at 1/steps since t = 0 is p0, already in lastPoint; steps 10 samples 0.1 to
			// 1.0.
			for(int k=1; k<=steps; k++){
				
				// Pick a stepping point and get location and tangent
				float t = (float)k/steps;
				Vector3 point = Curves.Hermite(p0, m0, p1, m1, t);
				Vector3 tangent = Curves.HermiteTangent(p0, m0, p1, m1, t).normalized;
				
				// Draw the middle line
				Vector3 right = Vector3.Cross(tangent, Vector3.up);
				Gizmos.color = Color.grey;
				Gizmos.DrawLine(lastPoint, point);
				
				// Draw the lines around the track to indicate where it can twist
				Gizmos.color = Color.white;
				Gizmos.DrawLine(lastRight*width/2.0f + lastPoint, right*width/2.0f+ point);
				Gizmos.DrawLine(lastRight*-width/2.0f + lastPoint, right*-width/2.0f+ point);
				
				// Draw the curve normal to the forward direction
				Gizmos.DrawLine(right*-width/2.0f+ point, right*width/2.0f+ point);
				
				lastPoint = point;
				lastRight = right;
			}
		}
	}
}
