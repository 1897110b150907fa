/*
 * The tests run the spline driver, the waypoint driver and the hover bot on their own small test
 * levels, and check RaceSpline's nearest-point lookup directly. Controls receives the SetSteer and
 * SetHandbrake messages a driver sends to its car. It records whether the handbrake was ever
 * pulled while steering left, so the tests can see that the drivers brake into turns.
 */
using UnityEngine;
using Xunit;

public class DriverTests : SceneTest
{
	// Hears what a driver tells its car: whether it pulled the handbrake while steering left.
	class Controls : MonoBehaviour
	{
		public bool leftHandbrake;
		float steer;

		public void SetSteer(float value) { steer = value; }
		/// <summary>
		/// The flag is latched with |=, so one left-steering handbrake anywhere in the run keeps it
		/// true. It uses the last steer value received.
		/// </summary>
		public void SetHandbrake(bool on) { leftHandbrake |= on && steer < 0; }
	}

	[Fact]
	public void TheSplineDriverLapsTheTrack()
	{
		RaceSpline track = null;
		GameObject car = null;
		Host.Load("test", () =>
		{
			RaceLevel.Ground(new float[1, 1, 0]);
			track = RaceLevel.Track();
			car = (GameObject)Object.Instantiate(RaceLevel.Car("Car", 20f), track.GetPoint(0.02f), Quaternion.LookRotation(track.GetTangent(0.02f)));
			car.AddComponent<AISteerSpline>().spline = track;
			car.AddComponent<Controls>();
		});
		float progress = 0f, lastT = track.GetNearestT(car.transform.position), farthest = 0f;
		for (int i = 0; i < 64; i++)
		{
			Host.Step(0.5f);
			float t = track.GetNearestT(car.transform.position);
			// Repeat(d + 0.5, 1) − 0.5 wraps the change into [−0.5, 0.5), so crossing the seam
			// from 0.98 to 0.02 counts as +0.04 rather than −0.96.
			progress += Mathf.Repeat(t - lastT + 0.5f, 1f) - 0.5f;
			lastT = t;
			Vector3 p = car.transform.position;
			// Records how far the car's horizontal distance from the origin strays from
			// RaceLevel.TrackRadius.
			farthest = Mathf.Max(farthest, Mathf.Abs(new Vector3(p.x, 0, p.z).magnitude - RaceLevel.TrackRadius));
		}
		// 64 steps of 0.5 s (32 s) must cover between 1.05 and 1.3 laps, without the car leaving
		// the 6 m band.
		Assert.InRange(progress, 1.05f, 1.3f);
		Assert.InRange(farthest, 0f, 6f);
		Assert.True(car.GetComponent<Controls>().leftHandbrake);
	}

	// An open spline straight along z through three control points.
	[Fact]
	public void TheSplineFindsTheNearestPointAndParameterUpToEachControlPoint()
	{
		RaceSpline line = null;
		Host.Load("test", () =>
		{
			line = Scene.Add<RaceSpline>("Line");
			line.closed = false;
			for (int i = 0; i < 3; i++)
			{
				Transform cp = Scene.Child(line.gameObject, "cp");
				cp.position = new Vector3(0, 0, 10 * i);
				cp.localScale = new Vector3(1, 1, 10);
			}
		});
		// The expected parameters divide by 3, the number of control points: 9.5 m gives 0.95/3
		// and 5 m gives 0.5/3.
		Assert.Equal(9.5f, line.GetNearestPoint(new Vector3(1, 0, 9.5f)).z, 3);
		Assert.Equal(0.95f / 3, line.GetNearestT(new Vector3(1, 0, 9.5f)), 3);
		Assert.Equal(0.5f / 3, line.GetNearestT(new Vector3(1, 0, 5)), 3);
	}

	[Fact]
	public void TheWaypointDriverFollowsItsWaypointsRound()
	{
		AISteer driver = null;
		Host.Load("test", () =>
		{
			RaceLevel.Ground(new float[1, 1, 0]);
			driver = ((GameObject)Object.Instantiate(RaceLevel.Car("Car", 12f), Vector3.zero, Quaternion.identity)).AddComponent<AISteer>();
			driver.waypoints = new Transform[4];
			// A 60 m square whose last corner is the start point at the origin.
			Vector3[] corners = { new Vector3(-60, 0, 0), new Vector3(-60, 0, 60), new Vector3(0, 0, 60), Vector3.zero };
			for (int i = 0; i < 4; i++)
			{
				driver.waypoints[i] = new GameObject("Waypoint" + i).AddComponent<AIWaypoint>().transform;
				driver.waypoints[i].position = corners[i];
			}
			driver.arrivedDist = 8f;
			driver.gameObject.AddComponent<Controls>();
		});
		int reached = 0, last = 0;
		// The cap is 200 × 0.2 s = 40 s. Five waypoint changes, 0→1→2→3→0→1, mean a full round and
		// the first waypoint again, so the id ends at 1.
		for (int i = 0; i < 200 && reached < 5; i++)
		{
			Host.Step(0.2f);
			if (driver.waypointId != last) reached++;
			last = driver.waypointId;
		}
		Assert.Equal(5, reached);
		Assert.Equal(1, driver.waypointId);
		Assert.True(driver.GetComponent<Controls>().leftHandbrake);
	}

	[Fact]
	public void TheHoverBotHoldsAheadOfTheLeaderAboveTheTerrain()
	{
		RaceSpline track = null;
		GameObject leader = null;
		HoverBot bot = null;
		Host.Load("test", () =>
		{
			RaceLevel.Ground(new float[1, 1, 0]).transform.position = new Vector3(-300, 2, -300);
			track = RaceLevel.Track();
			GameObject prefab = RaceLevel.Car("Leader", 20f);
			prefab.AddComponent<RaceCompeditor>();
			leader = (GameObject)Object.Instantiate(prefab, track.GetPoint(0.1f) + Vector3.up * 2.1f, Quaternion.LookRotation(track.GetTangent(0.1f)));
			RaceController race = Scene.Add<RaceController>("Race");
			race.AddCompeditors(new[] { leader });
			bot = Scene.Add<HoverBot>("Bot");
			bot.rigidbody.useGravity = false;
			bot.rigidbody.drag = 1f;
			bot.spline = track;
			bot.dataSource = race.gameObject;
		});
		Host.Step(20f);
		// After 20 s the bot must be within 8 m of the point 25% along the track and 7 m above it,
		// while the leader started at 10%. The bot must also face the leader within 5 degrees.
		Vector3 ahead = track.GetPoint(0.25f) + Vector3.up * 7f;
		Assert.InRange(Vector3.Distance(bot.transform.position, ahead), 0f, 8f);
		Vector3 toLeader = (leader.transform.position - bot.transform.position).normalized;
		Assert.InRange(Vector3.Angle(bot.transform.forward, toLeader), 0f, 5f);
	}
}
