using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class HoverBot : MonoBehaviour
{
	public RaceSpline spline;							//	our race spline
	public GameObject dataSource;						//	game object from which we source our race data from
	public float leadT = 0.15f;							//	how far ahead of the player do we create our navigation point?
	public float elevation = 5f;						//	how high off the terrain do we hover?
	public float lookatBlendRate = 2f;					//	blend rate when modifying delta look vector
	public float thrust = 10.0f;						//	our thrust amount
	public float maxSpeed = 20f;						//	how fast do we move

	public void FixedUpdate()
	{
		// This local hides the field; the field is read as this.leadT.
		float leadT = 0f;

		if(dataSource == null || spline == null) return;

		var raceController = dataSource.GetComponent<RaceController>();
		if(raceController == null || raceController.Compeditors.Length == 0) return;
		var compeditor = raceController.Compeditors[0];
		if(compeditor == null) return;

		leadT = spline.GetNearestT(compeditor.transform.position) + this.leadT;

		Vector3 destination = spline.GetPoint(leadT);
		Debug.DrawLine(transform.position, destination);
		float x = destination.x;

		// SampleHeight is relative to the terrain, so the terrain's own y is added back before the
		// hover height.
		float y = Terrain.activeTerrain.SampleHeight(destination) + Terrain.activeTerrain.transform.position.y + elevation;

		float z = destination.z;

		destination = new Vector3(x, y, z);

		//	part one - constrain our velocity
		if(rigidbody.velocity.magnitude > maxSpeed)
		{
			// The speed cap runs before thrust is added.
			rigidbody.velocity = rigidbody.velocity.normalized * maxSpeed;
		}

		//	part two - force towards our destintation
		if( (destination-transform.position).magnitude > 5f )
		{
			// Within 5 units there is no thrust and the bot coasts.
			rigidbody.AddForce( (destination-transform.position).normalized * thrust );
		}

		//	part three - rotate to face our target player
		var lookTarget = Quaternion.LookRotation(compeditor.transform.position-transform.position);
		// Turn rate is lookatBlendRate times the step, e.g. 2 × 0.02 turns 4% of the way per
		// physics step.
		this.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookTarget, this.lookatBlendRate*Time.deltaTime);
	}
}
