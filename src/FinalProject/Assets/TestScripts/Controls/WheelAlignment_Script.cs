using UnityEngine;

// Keeps a wheel model, and its bone if it has one, on its wheel collider: as far down as the
// suspension reaches, spun by the collider's rpm and turned by its steer angle. Shows the slip
// effect while the wheel slips.
public class WheelAlignment_Script : MonoBehaviour
{
	public float slipLimit = 1f;

	private WheelCollider wheelCollider;
	private GameObject slipPrefab;
	private GameObject slipInstance;
	private Transform wheelBone;
	private bool isRightWheel;
	private float spinAngle;

	public void SetWheelCollider(WheelCollider collider)
	{
		wheelCollider = collider;
	}

	public void SetSlipPrefab(GameObject prefab)
	{
		if (prefab == slipPrefab)
			return;

		slipPrefab = prefab;
		if (slipInstance != null)
			Destroy(slipInstance);
		slipInstance = null;
	}

	public void SetWheelBone(Transform bone)
	{
		wheelBone = bone;
	}

	public void SetIsRightWheel(bool isRight)
	{
		isRightWheel = isRight;
	}

	public void Update()
	{
		if (wheelCollider == null)
			return;

		Transform suspension = wheelCollider.transform;
		Vector3 center = suspension.TransformPoint(wheelCollider.center);
		WheelHit hit;
		bool grounded = wheelCollider.GetGroundHit(out hit);
		float travel = grounded ? Vector3.Dot(center - hit.point, suspension.up) - wheelCollider.radius : wheelCollider.suspensionDistance;

		spinAngle = (spinAngle + wheelCollider.rpm * 6f * Time.deltaTime) % 360f;
		transform.position = center - suspension.up * Mathf.Clamp(travel, 0f, wheelCollider.suspensionDistance);
		transform.rotation = suspension.rotation * Quaternion.Euler(spinAngle, wheelCollider.steerAngle, 0f);

		if (wheelBone != null)
		{
			wheelBone.position = transform.position;
			wheelBone.rotation = transform.rotation * Quaternion.Euler(0f, isRightWheel ? 0f : 180f, 0f);
		}

		bool slipping = grounded && (Mathf.Abs(hit.sidewaysSlip) > slipLimit || Mathf.Abs(hit.forwardSlip) > slipLimit);
		if (slipping && slipInstance == null && slipPrefab != null)
		{
			slipInstance = (GameObject)Instantiate(slipPrefab, hit.point, suspension.rotation);
			slipInstance.transform.parent = transform.parent;
		}
		if (slipInstance != null)
		{
			slipInstance.SetActiveRecursively(slipping);
			if (slipping)
				slipInstance.transform.position = hit.point;
		}
	}
}
