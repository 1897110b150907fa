/*
 * Checks how driving surfaces change a car. A terrain uses the surface of the splat layer that
 * dominates a point, and a DrivingSurfaceObject hands its surface to its child colliders. Surface
 * builds a config prefab with grip and top-speed multipliers, and the cars then run at full
 * throttle so the tests can see their top speed scaled.
 */
using UnityEngine;
using Xunit;

public class SurfaceTests : SceneTest
{
	static DrivingSurfaceConfigPrefab Surface(string name, float grip, float speed)
	{
		DrivingSurfaceConfigPrefab config = Host.Prefab(name).AddComponent<DrivingSurfaceConfigPrefab>();
		config.surface.sidewaysGripMultiplier = grip;
		config.surface.topSpeedMultiplier = speed;
		return config;
	}

	// Asphalt on the terrain's west half, sand on its east half.
	static TerrainDrivingSurface Desert()
	{
		// Indices are [z, x, layer]: the western column is all layer 0, and the eastern one is 0.7
		// layer 1 against 0.3 layer 0.
		float[,,] splat = new float[2, 2, 2];
		for (int z = 0; z < 2; z++)
		{
			splat[z, 0, 0] = 1f;
			splat[z, 1, 1] = 0.7f;
			splat[z, 1, 0] = 0.3f;
		}
		TerrainDrivingSurface surfaces = RaceLevel.Ground(splat).gameObject.AddComponent<TerrainDrivingSurface>();
		surfaces.defaultSurface = Surface("Asphalt", 1f, 1f);
		// A layer's index picks its entry in surfaces, and the default surface also sits at layer
		// 0.
		surfaces.surfaces = new[] { surfaces.defaultSurface, Surface("Sand", 0.5f, 0.5f) };
		return surfaces;
	}

	[Fact]
	public void ACarSlowsDownOnTheTerrainsSand()
	{
		CarBehaviour car = null;
		Host.Load("test", () =>
		{
			Desert();
			// The car starts on the western asphalt, heading east toward the sand.
			car = ((GameObject)Object.Instantiate(RaceLevel.Car("Car", 20f), new Vector3(-120, 0.1f, 0), Quaternion.LookRotation(Vector3.right))).GetComponent<CarBehaviour>();
		});
		Host.Axis("Vertical", 1f);
		Host.Step(6f);
		Assert.Equal(20f, car.maxSpeed);
		Assert.InRange(car.rigidbody.velocity.magnitude, 19f, 21f);
		Host.Step(6f);
		Assert.InRange(car.transform.position.x, 20f, 120f);
		// On sand the top speed of 20 halves to 10, while the front wheels' sideways stiffness
		// still reads 1.
		Assert.Equal(10f, car.maxSpeed);
		Assert.InRange(car.rigidbody.velocity.magnitude, 9f, 11f);
		Assert.Equal(1f, car.GetComponent<CarSetupBehaviour>().frontWheelColliders[0].sidewaysFriction.stiffness);
	}

	[Fact]
	public void TheTerrainSurfaceIsTheLayerThatDominatesAPoint()
	{
		TerrainDrivingSurface surfaces = null;
		Host.Load("test", () => surfaces = Desert());
		Assert.Equal(1f, surfaces.GetSurface(new Vector3(-10, 0, 50)).topSpeedMultiplier);
		Assert.Equal(0.5f, surfaces.GetSurface(new Vector3(10, 0, -50)).topSpeedMultiplier);
		// With only sand in the list, layer 0 now maps to sand and layer 1 has no entry, so the
		// eastern point falls back to the default asphalt.
		surfaces.surfaces = new[] { surfaces.surfaces[1] };
		Assert.Equal(0.5f, surfaces.GetSurface(new Vector3(-10, 0, 50)).topSpeedMultiplier);
		Assert.Equal(1f, surfaces.GetSurface(new Vector3(10, 0, -50)).topSpeedMultiplier);
	}

	[Fact]
	public void ASurfaceObjectHandsItsSurfaceToItsChildCollidersAndSlowsACarOnThem()
	{
		DrivingSurfaceObject mud = null;
		BoxCollider patch = null;
		GameObject prefab = RaceLevel.Car("Car", 20f);
		CarBehaviour car = Scene.Car(prefab, () =>
		{
			mud = Scene.Add<DrivingSurfaceObject>("Mud");
			mud.defaultSurface = Surface("Mud", 1f, 0.25f);
			patch = Scene.Add<BoxCollider>(mud.gameObject, "Patch");
			patch.transform.position = new Vector3(0, -0.45f, 100);
			patch.size = new Vector3(20, 1, 100);
		}).GetComponent<CarBehaviour>();
		// The patch collider has no surface of its own and gets the mud from its parent.
		Assert.Equal(0.25f, DrivingSurface.GetSurface(patch, Vector3.zero).topSpeedMultiplier);
		Host.Axis("Vertical", 1f);
		Host.Step(8f);
		// The car drives from the origin onto the patch, so its top speed of 20 drops to 20 × 0.25
		// = 5.
		Assert.Equal(5f, car.maxSpeed);
		Assert.InRange(car.rigidbody.velocity.magnitude, 4f, 6f);
	}
}
