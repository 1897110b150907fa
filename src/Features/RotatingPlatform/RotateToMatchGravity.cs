/*
 * Each frame, points the object's up axis against Physics.gravity while holding forward as closely
 * as possible.
 */
using UnityEngine;

[AddComponentMenu("Prototyping/Movement/Rotation/RotateToMatchGravity")]
public class RotateToMatchGravity : MonoBehaviour
{
	public bool adjustVelocity = true;

	public void Update()
	{
		if(Physics.gravity.sqrMagnitude > 0)
		{
			// Captured before the turn, so the velocity can keep the same local direction
			// afterward.
			Vector3 localvelocity = transform.InverseTransformDirection(rigidbody != null ? rigidbody.velocity : Vector3.zero);

			transform.rotation = Quaternion.LookRotation(transform.forward, -Physics.gravity);

			if(adjustVelocity && rigidbody != null)
			{
				rigidbody.velocity = transform.TransformDirection(localvelocity);
			}
		}
	}
}
