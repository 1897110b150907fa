/*
 * Snapshot of one wheel's ground contact and slip for debugging, refreshed by UpdateSlipValues.
 */
using UnityEngine;
using System;

[Serializable]
public class CarSlipDebugObject
{
	public bool isOnGround;
	public float forwardSlip;
	public Vector3 forwardDir;
	public float sidewaysSlip;
	public Vector3 sidewaysDir;
	public Vector3 wheelCenter;
	public Matrix4x4 wheelMatrix;
 
	/// <summary>
	/// isOnGround records whether GetGroundHit found contact. The slip and direction values are
	/// copied from the hit either way. wheelCenter stays in the wheel's local space, while
	/// wheelMatrix holds its local-to-world transform.
	/// </summary>
	public void UpdateSlipValues(WheelCollider wheel)
	{
		WheelHit hit = new WheelHit();
		isOnGround = wheel.GetGroundHit(out hit);
		forwardSlip = hit.forwardSlip;
		sidewaysSlip = hit.sidewaysSlip;
		
		forwardDir = hit.forwardDir;
		sidewaysDir = hit.sidewaysDir;
		
		wheelCenter = wheel.center;
		wheelMatrix = wheel.transform.localToWorldMatrix;
	}
 
	public void DrawGizmos(CarWheelData wheelConfig)
	{
		Gizmos.color = Color.cyan;
		Gizmos.matrix = wheelMatrix;
	}
}
