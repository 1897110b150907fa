/*
 * Each test builds the race level, drives the player's car through the host's throttle, steer and
 * button input, and then checks what PlayerStats reports: the tricks shown, the alerts, the boost
 * energy and the cash sold to the grid. Race is called first in every test, so car and track
 * always point into the freshly loaded level. Tests poll with bounded step loops where the exact
 * frame of an event varies, and then assert on the whole list, order included.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoostTests : SceneTest
{
	GameObject car;
	RaceSpline track;

	/// <summary>
	/// The trick and alert lists are reduced to their names so that Assert.Equal can compare a
	/// whole list, order included, against an array.
	/// </summary>
	static string[] Tricks() { return PlayerStats.Instance.GetTricks().Select(t => t.name).ToArray(); }
	static string[] Alerts() { return PlayerStats.Instance.GetAlerts().Select(t => t.name).ToArray(); }

	// The race level after its countdown, with the player's car at the start and under the host's input.
	void Race()
	{
		Host.Load("5_map1", () => RaceLevel.Build(1));
		Host.Step(4f);
		car = GameObject.FindGameObjectWithTag("Player");
		track = RaceData.Instance.raceSpline;
	}

	[Fact]
	public void AJumpFillsTheBoostAndFireSpendsIt()
	{
		Race();
		Host.Axis("Vertical", 1f);
		Host.Step(2f);
		// Lifting the car 20 m after two seconds of full throttle makes it airborne while it still
		// has forward speed, and a one-second step is too short for it to land.
		car.transform.position += Vector3.up * 20f;
		Host.Step(1f);
		Assert.Contains("Air Time", Tricks());
		Assert.False(car.GetComponent<CarBehaviour>().onGround);
		Host.Step(2f);
		float energy = PlayerStats.Instance.boostEnergy;
		// Air time gives energy that depends on the simulated flight, so only a band is asserted;
		// two more seconds are enough to land, as the height and wheel checks confirm.
		Assert.InRange(energy, 0.2f, 0.5f);
		Assert.Equal(new[] { "Boost Ready!" }, Alerts());
		Assert.InRange(car.transform.position.y, 0f, 0.5f);
		Assert.True(car.GetComponentsInChildren<WheelCollider>().All(w => w.isGrounded));
		Assert.True(car.transform.InverseTransformDirection(car.rigidbody.velocity).z > 10f);

		Host.Button("Fire1", true);
		Host.Step(0.5f);
		Assert.True(PlayerStats.Instance.IsBoosting);
		Assert.True(car.GetComponent<CarBehaviour>().boosting);
		// Holding Fire1 for 0.5 s costs between 0.1 and 0.15 energy, which is a drain of about 0.2
		// to 0.3 per second.
		Assert.InRange(PlayerStats.Instance.boostEnergy, energy - 0.15f, energy - 0.1f);
		Host.Button("Fire1", false);
		Host.Step(0.1f);
		Assert.False(car.GetComponent<CarBehaviour>().boosting);
	}

	[Fact]
	public void TurningInTheAirIsAWindsurf()
	{
		Race();
		Host.Axis("Vertical", 1f);
		Host.Step(2f);
		car.transform.position += Vector3.up * 20f;
		Host.Axis("Horizontal", 1f);
		Host.Step(1f);
		Assert.Equal(new[] { "Air Time", "Windsurf" }, Tricks());
	}

	[Fact]
	public void SlidingOnTheGroundIsADrift()
	{
		Race();
		Host.Axis("Vertical", 1f);
		Host.Step(2f);
		Host.Button("Fire2", true);
		Host.Axis("Horizontal", -1f);
		// Up to 40 steps of 0.1 s (4 s), stopping as soon as Drift appears, so the exact frame of
		// the slide does not matter.
		for (int i = 0; i < 40 && !Tricks().Contains("Drift"); i++) Host.Step(0.1f);
		Assert.Equal(new[] { "Drift" }, Tricks());
		Assert.True(PlayerStats.Instance.IsBoostFilling);
	}

	[Fact]
	public void TwoWheelsOverAnEdgeAreShocks()
	{
		Race();
		BoxCollider ledge = new GameObject("Ledge").AddComponent<BoxCollider>();
		ledge.size = new Vector3(10, 2, 10);
		// A 10×2×10 box centred 3 m ahead and 1 m up spans from 2 m behind the car to 8 m ahead of
		// it, and from the car's height up to 2 m above it. Raised 2 m, the car starts on top and
		// rolls off the far edge front wheels first.
		ledge.transform.position = car.transform.position + car.transform.forward * 3f + Vector3.up;
		ledge.transform.rotation = car.transform.rotation;
		car.transform.position += Vector3.up * 2f;
		Host.Axis("Vertical", 0.4f);
		// The cap is 150 × 0.05 s = 7.5 s of creeping at 0.4 throttle.
		for (int i = 0; i < 150 && !Tricks().Contains("Shocks"); i++) Host.Step(0.05f);
		Assert.Equal(new[] { "Shocks" }, Tricks());
	}

	[Fact]
	public void BoostingRunsTheEnergyOutAndStops()
	{
		Race();
		Host.Axis("Vertical", 1f);
		Host.Step(1f);
		PlayerStats.Instance.AddBoostEnergy(0.3f);
		Host.Button("Fire1", true);
		Host.Step(0.5f);
		Assert.True(PlayerStats.Instance.IsBoosting);
		// With 0.3 energy, 0.5 + 1.2 s of boosting empties it to exactly zero, and boosting
		// switches off by itself.
		Host.Step(1.2f);
		Assert.Equal(0f, PlayerStats.Instance.boostEnergy);
		Assert.False(car.GetComponent<CarBehaviour>().boosting);
		Assert.Empty(Alerts());
	}

	[Fact]
	public void EnergyOverFullSellsToTheGridUpToTheMaximum()
	{
		Race();
		RaceData.Instance.raceConfigPrefab.maxGridCash = 3000;
		// Energy tops out at 1 (see the last assert). Adding 2 yields 2000 in grid cash, and the
		// next 2 stop at the 3000 maximum that was set just above.
		PlayerStats.Instance.AddBoostEnergy(2f);
		Assert.Equal(2000, PlayerStats.Instance.GetGridCash());
		Assert.True(PlayerStats.Instance.IsSellingToGrid);
		Assert.Equal(new[] { "Power To Grid" }, Alerts());
		PlayerStats.Instance.AddBoostEnergy(2f);
		Assert.Equal(3000, PlayerStats.Instance.GetGridCash());
		Assert.False(PlayerStats.Instance.IsSellingToGrid);
		// Once the maximum is sold, extra energy only raises Max Power Sold and the energy stays
		// at full.
		PlayerStats.Instance.AddBoostEnergy(1f);
		Assert.Contains("Max Power Sold", Alerts());
		Assert.Equal(1f, PlayerStats.Instance.boostEnergy);
	}

	// The player leaves the race for a level with no race in it.
	[Fact]
	public void AJumpFillsTheBoostOutsideARaceToo()
	{
		Race();
		GameObject prefab = RaceLevel.Car("Player", 22f);
		prefab.tag = "Player";
		car = Scene.Car(prefab, () => Scene.Add<PlayerStats>("Player Stats"));
		Host.Axis("Vertical", 1f);
		Host.Step(2f);
		car.transform.position += Vector3.up * 20f;
		Host.Step(1f);
		Assert.InRange(PlayerStats.Instance.boostEnergy, 0.05f, 1f);
	}

	[Fact]
	public void APowerZoneGivesItsEnergyOnceThenRecharges()
	{
		Race();
		RacePowerZone zone = Scene.Add<RacePowerZone>("Solar Zone");
		BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(12, 6, 6);
		// The zone sits 8% along the track. Autopilot drives the car through it within at most 200
		// × 0.05 s = 10 s.
		zone.transform.position = track.GetPoint(0.08f);
		RacePowerZoneEffects effects = zone.gameObject.AddComponent<RacePowerZoneEffects>();
		effects.chargedParticles = Scene.Add<ParticleEmitter>(zone.gameObject, "Glow");
		effects.pickupEffectPrefab = Host.Prefab("Sparks");
		car.GetComponent<RacePlayerCar>().EnableAutoPilot();
		for (int i = 0; i < 200 && !Tricks().Contains("Zone"); i++) Host.Step(0.05f);
		Assert.Equal("solar", PlayerStats.Instance.GetTricks().Single(t => t.name == "Zone").message);
		Assert.InRange(PlayerStats.Instance.boostEnergy, 0.5f, 0.6f);
		Assert.True(zone.drained);
		Assert.False(effects.chargedParticles.emit);
		Assert.NotNull(GameObject.Find("Sparks(Clone)"));

		// Two seconds later the zone is still drained and Zone is no longer listed. After 30 more
		// seconds it has recharged and its glow emits again.
		Host.Step(2f);
		Assert.DoesNotContain("Zone", Tricks());
		Host.Step(30f);
		Assert.False(zone.drained);
		Assert.True(effects.chargedParticles.emit);
	}
}
