/*
 * Drives an object around a closed loop of waypoint transforms with iTween, timing each leg as
 * distance over speed. Start snaps it to the first waypoint. StartMoving launches one coroutine
 * that keeps moving while isActive; after StopMoving, when onlyStopAtFirstWaypoint is set, the
 * platform finishes the loop back to waypoint 0. The array must be non-empty with no null entries,
 * or nothing moves or draws.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prototyping/Movement/Special/MovingPlatform")]
public class MovingPlatform : MonoBehaviour
{
	public Transform[] waypoints = new Transform[0];
	public float delay = 0.5f;
	public float speed = 1.0f;
	public bool onlyStopAtFirstWaypoint = true;
	public iTween.EasingType moveFunction;
	public iTween.EasingType rotateFunction;
	
	private int currentWaypoint = 0;
	private bool isActive = false, isMoving = false;
	
	public void Start()
	{
		if (!AreWaypointsValid())
		{
			return;
		}
		transform.position = waypoints[0].position;
		transform.rotation = waypoints[0].rotation;
	}
	
	public void StartMoving()
	{
		isActive = true;
		if (!isMoving)
		{
			StartCoroutine(MoveCoroutine());
		}
	}
	public void StopMoving()
	{
		isActive = false;
	}
	
	bool AreWaypointsValid()
	{
		foreach (Transform point in waypoints)
		{
			if (point == null)
			{
				return false;
			}
		}
		// An empty array passes the loop above but fails here.
		return waypoints.Length > 0;
	}
	
	public void OnDrawGizmos()
	{
		if (!AreWaypointsValid())
		{
			return;
		}
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(transform.position, waypoints[0].position);
		Gizmos.DrawWireCube(transform.position, Vector3.one * 0.33f);
		
		for (int i = 0; i < waypoints.Length; i++)
		{
			Transform p0 = waypoints[i];
			Transform p1 = waypoints[(i + 1) % waypoints.Length];
			
			Gizmos.DrawLine(p0.position, p1.position);
			Gizmos.DrawWireCube(p0.position, Vector3.one * 0.33f);
		}
	}
	
	
	private IEnumerator MoveCoroutine()
	{
		if (AreWaypointsValid())
		{
			isMoving = true;
	
			while (isActive || (onlyStopAtFirstWaypoint && currentWaypoint != 0))
			{
				// The index advances before moving, so with 3 waypoints starting at 0 the order is
				// 1, 2, 0, 1.
				currentWaypoint = (currentWaypoint + 1) % waypoints.Length;
				float dist = Vector3.Distance(transform.position, waypoints[currentWaypoint].position);
				// For example, 4 units at speed 2 gives a 2-second leg and wait.
				float time = dist / speed;
				
				iTween.moveToWorld(gameObject, time, 0, waypoints[currentWaypoint].position, moveFunction);
				iTween.RotateToWorld(gameObject, time, 0,  waypoints[currentWaypoint].rotation.eulerAngles, rotateFunction);
				
				yield return new WaitForSeconds(time);
			}
			
			isMoving = false;
		}
	}
}
