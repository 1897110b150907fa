/*
 * Copies another transform's change in local rotation onto this object each frame, scaled by
 * ratio.
 */
using UnityEngine;

[AddComponentMenu("Prototyping/Movement/Rotation/RotateWithOther")]
public class RotateWithOther : MonoBehaviour
{
	public Transform target;
	private Quaternion targetRot;
	public float ratio = 1.0f;

	public void Start ()
	{
		targetRot = target.localRotation;
	}
	
	public void Update ()
	{
		if (target == null)
		{
			return;
		}
		
		float angle;
		Vector3 axis;
		( target.localRotation * Quaternion.Inverse( targetRot )).ToAngleAxis(out angle, out axis);
		
		// With ratio 0.5, a 90-degree turn of target turns this object 45 degrees; targetRot moves
		// only when a delta is applied.
		if( Mathf.Abs(angle) > float.Epsilon)
		{
			transform.localRotation *= Quaternion.AngleAxis( (angle * ratio), axis);
			targetRot = target.localRotation;
		}
	}
}
