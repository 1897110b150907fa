/*
 * Steers a car along a RaceSpline by tracking its progress value t and aiming at a spline point a
 * speed-proportional distance past it. Update lets t advance only forward by small steps, keeps it
 * between the first checkpoint and the next unpassed checkpoint while the race is running, and
 * shifts the aim by the car's sideways offset from the spline. Update_Steer then sends steer,
 * motor and handbrake values by SendMessage.
 */
using UnityEngine;

public class AISteerSpline : MonoBehaviour
{	
	public RaceSpline spline;

	private CarBehaviour carBehaviour;

	private float t;
	private RaceCompeditor compeditor;

	private float lookAheadRatio = 1.0f;
	public float minSpeed = 0.5f;
	public float maxSpeed = 1.0f;

	public float Speed
	{
		get { return rigidbody != null && Application.isPlaying ? Vector3.Dot(transform.forward, rigidbody.velocity) : 0; }
	}

	public float LookaheadDist
	{
		get { return lookAheadRatio * Speed; }
	}


	public void Start()
	{
		carBehaviour = GetComponent(typeof(CarBehaviour)) as CarBehaviour;

		compeditor = GetComponent<RaceCompeditor>();

		t = spline.GetNearestT( transform.position );
	}

	public void Update()
	{
		float newT = spline.GetNearestT( transform.position );


		//do not allow driving backwards around the spline
		if((newT > t && newT - t < 0.2f) || newT + 1f - t < 0.2f)
		{
			t = newT;
		}

		if(compeditor != null && !compeditor.IsFinished)
		{
			RaceCheckpoint firstCheckpoint = compeditor.Controller.checkpoints[0];
			t = Mathf.Clamp(t, firstCheckpoint.lapProgress, compeditor.NextCheckpoint.lapProgress);
		}
		Vector3 lookaheadPos = spline.GetPointWithOffset( t, LookaheadDist );
		lookaheadPos.y = transform.position.y;

		Debug.DrawLine(transform.position, lookaheadPos, new Color(1,1,1,0.125f));


		//shift current goal towards nearest point
		Vector3 nearestGoal = spline.GetNearestPoint( transform.position );
		nearestGoal.y = transform.position.y;

		if(Vector3.Distance(nearestGoal, transform.position) < spline.width )
		{
			// Inside the track width the aim point moves by the car's offset from the centre line,
			// so the car follows a parallel line instead of turning back to the centre.
			lookaheadPos += transform.position - nearestGoal;
		}


		Update_Steer( lookaheadPos );

		Debug.DrawLine(transform.position, lookaheadPos);
    }


	public void Update_Steer( Vector3 lookaheadPos )
	{
		Vector3 lookAheadLocal = transform.InverseTransformPoint(lookaheadPos);

		float aimAngle = Mathf.Atan2(lookAheadLocal.x, lookAheadLocal.z) * Mathf.Rad2Deg;

		if (carBehaviour.maxSpeed < float.Epsilon)
		{
			return;
		}		
		float maxRotation = carBehaviour.State.steeringConfig.GetSteerAngle(Speed / carBehaviour.maxSpeed);
		
		float rot = Mathf.Sign(aimAngle) * Mathf.Clamp( Mathf.Abs(aimAngle), 0, maxRotation );
		
		if(maxRotation < float.Epsilon)
		{
			return;
		}
		
		float blend = rot / maxRotation;

		// Handbrake needs ground contact, more than 5° of steering and at least 55% of top speed.
		bool handBrake = carBehaviour.onGround && Mathf.Abs(rot) > 5.0f && Speed >= carBehaviour.maxSpeed * 0.55f;

		if(handBrake)
		{
			// Boosts steering past the normal ±1 range while handbraking.
			blend *= 1.5f;
		}
		
		SendMessage("SetSteer", blend);
		// Mathf.Lerp clamps its factor, so blend 0.5 gives 0.75 with the default limits, and any
		// |blend| of 1 or more gives minSpeed.
		SendMessage("SetMotor", Mathf.Lerp(maxSpeed, minSpeed, Mathf.Abs(blend)));
		SendMessage("SetHandbrake", handBrake);
	}
}
