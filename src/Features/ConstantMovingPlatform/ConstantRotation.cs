/*
 * Spins the object in local space each physics step by angVel degrees per second; the two public
 * methods pause and resume it.
 */
using UnityEngine;

[AddComponentMenu("Prototyping/Movement/Rotation/ConstantRotation")]
public class ConstantRotation : MonoBehaviour
{
	public Vector3 angVel;

	void FixedUpdate ()
	{
		transform.localEulerAngles = transform.localEulerAngles + angVel * Time.fixedDeltaTime;
	}
	
	public void EnableConstantRotation()
	{
		enabled = true;
	}
	public void DisableConstantRotation()
	{
		enabled = false;
	}
}
