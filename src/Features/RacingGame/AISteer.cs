/*
 * Drives a car along a waypoint list by aiming at a point that lies ahead by a distance
 * proportional to its forward speed. Each Update first advances waypointId once the car is within
 * arrivedDist of the current waypoint, measured on the ground plane. It then turns the angle to
 * the look-ahead point into steer, motor and handbrake values, sent by SendMessage to the same
 * object's components. Steering limits come from the CarBehaviour found in Awake.
 */
using UnityEngine;

public class AISteer : MonoBehaviour
{
	public Transform[] waypoints;

	public int waypointId = 0;
	public Transform target;
	public bool waypointLoop = true;

	private CarBehaviour carBehaviour;

	public float arrivedDist = 3.0f;
	/// <summary>
	/// Look-ahead distance is this ratio times forward speed, so at 15 units per second it is 15
	/// units.
	/// </summary>
	private float lookAheadRatio = 1.0f;

	public float Speed
	{
		// Forward component of velocity only, so it is negative when reversing and zero outside
		// play mode.
		get { return rigidbody != null && Application.isPlaying ? Vector3.Dot(transform.forward, rigidbody.velocity) : 0; }
	}

	public float LookaheadDist
	{
		get { return lookAheadRatio * Speed; }
	}

	private Vector3 LookaheadDir
	{
		get { return target != null ? (target.position - transform.position).normalized : Vector3.zero; }
	}

	public Vector3 LookaheadPos
	{
		get { return waypoints.Length > 0 ? CalcLookAhead() : LookaheadDir * LookaheadDist + transform.position; }
	}


	public void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			Vector3 lookPos = LookaheadPos;

			Gizmos.DrawWireCube(lookPos, Vector3.one);
			Gizmos.DrawLine(transform.position, lookPos);
		}

		if (waypoints == null)
		{
			return;
		}
		for (int i = 0; i < waypoints.Length; i++)
		{
			if (waypoints[i] == null)
			{
				continue;
			}

			Gizmos.DrawWireSphere(waypoints[i].transform.position, arrivedDist);


			if (i + 1 < waypoints.Length && waypoints[i + 1] != null)
			{
				Gizmos.DrawLine(waypoints[i].transform.position, waypoints[i + 1].transform.position);
			}


		}
	}

	private Vector3 CalcLookAhead()
	{
		float pathDist = LookaheadDist;
			


		//traverse path until lookAhead distance is used up
		if (waypointId < waypoints.Length && Vector3.Distance(transform.position, waypoints[waypointId].transform.position) > pathDist)
		{
			return waypoints[waypointId].transform.position;
		}
		
		Vector3 start = transform.position;
		
		Vector3 end = transform.position;
		// When looping, the bound allows the walk to wrap past the last waypoint, up to one extra
		// pass.
		for (int i = waypointId; i < (waypointLoop ? waypoints.Length * 2 : waypoints.Length) && pathDist > 0.0f; i++)
		{
			end = waypoints[i % waypoints.Length].transform.position;
            float dist = (end - start).magnitude;
			if(pathDist < dist)
			{
				// Example: with 10 units to spend, a first 4-unit segment leaves 6, and a next
				// 8-unit segment returns the point 6/8 = 0.75 of the way along it.
				return Vector3.Lerp(start, end, pathDist / dist);
			}
			pathDist -= dist;
			start = end;
		}
		return end;
	}
		
	public void Awake()
	{
		carBehaviour = GetComponent(typeof(CarBehaviour)) as CarBehaviour;
	}

	public void Update_Steer()
	{
		Vector3 lookAheadLocal = transform.InverseTransformPoint(LookaheadPos);
		
		float aimAngle = Mathf.Atan2(lookAheadLocal.x, lookAheadLocal.z) * Mathf.Rad2Deg;
		
		// A zero maxSpeed would make the speed fraction below divide by zero.
		if (carBehaviour.maxSpeed < float.Epsilon)
		{
			return;
		}		
		float maxRotation = carBehaviour.State.steeringConfig.GetSteerAngle(Speed / carBehaviour.maxSpeed);
		
		// Keeps the sign of the aim angle but caps its size, so aiming 30° right with a 20° limit
		// gives rot 20.
		float rot = Mathf.Sign(aimAngle) * Mathf.Clamp( Mathf.Abs(aimAngle), 0, maxRotation );
		
		if(maxRotation < float.Epsilon)
		{
			return;
		}
		
		float blend = rot / maxRotation;
        
		// Strictly greater, so rot exactly 20 leaves the handbrake off.
		bool handBrake = Mathf.Abs(rot) > 20.0f;
		
		SendMessage("SetSteer", blend);
		// Full throttle only when the target lies within the current steering limit, otherwise
		// half.
		SendMessage("SetMotor", maxRotation > Mathf.Abs(aimAngle) ? 1.0f : 0.5f);
		SendMessage("SetHandbrake", handBrake);
	}	


	public void Update()
	{
		if (waypoints.Length > waypointId)
		{
			Vector3 pos = waypoints[waypointId].transform.position;
			Vector3 me = transform.position;
			// Height is ignored, so a car on a slope still counts as arrived.
			pos.y = me.y = 0;
			
			float dist = Vector3.Distance(pos, me);

	
			if (dist < arrivedDist)
			{
				waypointId++;

				if(waypointLoop)
				{
					waypointId = waypointId % waypoints.Length;
				}
			}
		}

		Update_Steer();
	}
}
