/*
 * Copies the target's world position and rotation every Update. Whether it sees this frame's pose
 * depends on script execution order.
 */
using UnityEngine;

public class FollowOtherOnUpdate : MonoBehaviour {
	public Transform target;

    public void Update()
    {
        if (target != null)
        {
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }
}
