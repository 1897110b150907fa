/*
 * Snaps this camera to the target's world pose just before it culls, after the frame's movement
 * has run.
 */
using UnityEngine;

public class FollowOtherOnPreCull : MonoBehaviour {
	
	public Transform target;

	public void OnPreCull()
	{
		if(target != null)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
	}
}
