/*
 * Each test builds one car from the RaceLevel prefab through Scene.Car, sometimes adding mod,
 * effect or loader objects first, and steps the host to check what CarSetupBehaviour builds and
 * how CarBehaviour drives. Throttle, steering and buttons come from the host's input axes, so
 * every assertion follows a timed sequence of Host.Axis, Host.Button and Host.Step calls. Mods
 * reach the car through PlayerPrefs keys such as PlayerCar_FrontMod, which the loader objects
 * read, so those objects must exist before the car is built.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests : SceneTest
{
	[Fact]
	public void TheCarDrivesUpToItsTopSpeedThroughTheGearsAndStopsWhenReleased()
	{
		CarBehaviour car = Scene.Car(RaceLevel.Car("Car", 20f)).GetComponent<CarBehaviour>();
		Host.Axis("Vertical", 1f);
		Host.Step(2f);
		Assert.Equal(0, car.Engine.gearId);
		Host.Step(6f);
		// Full throttle leaves the car in the first gear after 2 s and in the third gear (id 2)
		// after 8 s in total.
		Assert.Equal(2, car.Engine.gearId);
		Assert.InRange(car.rigidbody.velocity.magnitude, 19f, 21f);
		// After 8 s the car is near top speed and has covered 100 to 130 m along z.
		Assert.InRange(car.transform.position.z, 100f, 130f);

		Host.Axis("Vertical", 0f);
		Host.Step(8f);
		// Eight seconds after release, drag has been set to float.MaxValue, which holds the car
		// exactly still.
		Assert.Equal(float.MaxValue, car.rigidbody.drag);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
	}

	[Fact]
	public void SetupBuildsTheCarFromItsOptionsAndState()
	{
		CarSetupBehaviour setup = Scene.Car(RaceLevel.Car("Car", 20f)).GetComponent<CarSetupBehaviour>();
		Host.Step(0.1f);
		GameObject[] wheels = setup.frontWheelInstances.Concat(setup.rearWheelInstances).ToArray();
		Assert.Equal(4, wheels.Count(w => w.GetComponent<WheelAlignment_Script>() != null));
		Assert.Equal(2, setup.rearWheelColliders.Count);
		WheelCollider wheel = setup.frontWheelColliders[1];
		// The front collider at index 1 sits at x −0.9, the left side.
		Assert.Equal(new Vector3(-0.9f, 0.4f, 1.3f), wheel.transform.localPosition);
		Assert.Equal(0.2f, wheel.suspensionDistance);
		Assert.Equal(30000f, wheel.suspensionSpring.spring);
		Assert.Equal(2f, wheel.sidewaysFriction.stiffness);
		Assert.Equal(2f, setup.rearWheelColliders[0].forwardFriction.stiffness);
		Assert.Equal(new Vector3(0, 0.2f, 0), setup.mainBody.centerOfMass);
		Assert.Equal(1200f, setup.mainBody.mass);
		Assert.Equal("FrontLeft", setup.genOptions.FrontModNodeLeft.name);
		Assert.Equal("BackRight", setup.genOptions.BackModNodeRight.name);
		Assert.False(setup.genOptions.BoostPfxInstance.emit);
		Assert.Equal("Tyre Rubber", setup.collider.material.name);

		Assert.Equal(0.4f, wheels[1].transform.position.y, 2);
		// The wheel model rests 0.4 m up, to two decimals, and the B_Wheel_F_L bone is moved onto
		// it by WheelAlignment_Script.
		Assert.Equal(wheels[1].transform.position, GameObject.Find("B_Wheel_F_L").transform.position);
	}

	[Fact]
	public void ModsFromThePrefsChangeTheStatsAndSoTheState()
	{
		CarModPrefab power = Scene.Mod("CarMod_Power_A_Lvl1", CarModData.Type.Power, new CarStatsObject { topSpeed = 0.4f });
		CarModPrefab boost = Scene.Mod("CarMod_Boost_B_Lvl2", CarModData.Type.Boost, new CarStatsObject { boostSpeed = 1f });
		GameObject prefab = RaceLevel.Car("Car", 20f);
		prefab.AddComponent<RacePlayerMods>();
		CarBehaviour car = Scene.Car(prefab, () =>
		{
			RacePlayerCarModLoaderTest prefs = Scene.Add<RacePlayerCarModLoaderTest>("Mod Prefs");
			prefs.front = prefs.rear = power;
			prefs.middle = boost;
			Scene.Add<RacePlayerModLoader>("Mod Loader").loadedMods = new[] { power, boost };
		}).GetComponent<CarBehaviour>();
		Host.Step(0.02f);
		// The loader test component's slots end up as PlayerPrefs strings, checked here for the
		// middle slot.
		Assert.Equal("CarMod_Boost_B_Lvl2", PlayerPrefs.GetString("PlayerCar_MiddleMod"));
		// Two power mods at 0.4 each give a topSpeed of 0.3, not the 0.8 a plain sum would give.
		// The state then has a max speed of 29 and a boost max speed of 45.
		Assert.Equal(0.3f, car.GetComponent<CarSetupBehaviour>().mods.CalcStats().topSpeed, 3);
		Assert.Equal(29f, car.State.maxSpeed, 3);
		Assert.Equal(45f, car.State.boostMaxSpeed, 3);
	}

	[Fact]
	public void SteeringTurnsTheFrontWheelsAndFullLockAtSpeedSkids()
	{
		CarBehaviour car = Scene.Car(RaceLevel.Car("Car", 20f)).GetComponent<CarBehaviour>();
		CarSetupBehaviour setup = car.GetComponent<CarSetupBehaviour>();
		Host.Axis("Vertical", 1f);
		Host.Step(2f);
		Host.Axis("Horizontal", 0.5f);
		Host.Step(1f);
		float speed = Vector3.Dot(car.transform.forward, car.rigidbody.velocity);
		// The front steer angle is the config's angle at the current fraction of max speed, scaled
		// by the 0.5 input, within 0.2 degrees. The rear wheels never steer.
		Assert.Equal(car.State.steeringConfig.GetSteerAngle(speed / car.maxSpeed) * 0.5f, setup.frontWheelColliders[0].steerAngle, 0.2);
		Assert.Equal(0f, setup.rearWheelColliders[0].steerAngle);
		Assert.InRange(car.transform.eulerAngles.y, 20f, 90f);
		Assert.Null(GameObject.Find("Skid Marks(Clone)"));

		Host.Axis("Horizontal", 0f);
		// Four seconds straight builds speed, then half a second at full left lock is enough to
		// leave skid marks.
		Host.Step(4f);
		Host.Axis("Horizontal", -1f);
		Host.Step(0.5f);
		Assert.NotNull(GameObject.Find("Skid Marks(Clone)"));
	}

	[Fact]
	public void HandbrakeAndBoostSwitchTheStateAndTellTheEffects()
	{
		GameObject prefab = RaceLevel.Car("Car", 20f);
		GameObject smoke = Host.Prefab("Drift Smoke");
		smoke.AddComponent<ParticleEmitter>();
		smoke.AddComponent<ParticleAnimator>();
		prefab.AddComponent<WheelDriftEffect>().prefab = smoke;
		CarBoostEffect boost = prefab.AddComponent<CarBoostEffect>();
		GameObject exhaust = Host.Prefab("Exhaust");
		exhaust.transform.parent = prefab.transform;
		boost.pfxEmitters = new[] { exhaust.AddComponent<ParticleEmitter>() };
		CarBehaviour car = Scene.Car(prefab).GetComponent<CarBehaviour>();
		// The car first settles for 0.1 s so that the handbrake is tested from rest in the default
		// state.
		Host.Step(0.1f);

		Host.Button("Fire2", true);
		Host.Step(0.1f);
		Assert.Equal(CarStateType.Handbrake, car.State.stateType);
		Assert.NotNull(GameObject.Find("Drift Smoke(Clone)"));
		Host.Button("Fire2", false);
		Host.Step(0.5f);
		Assert.Equal(CarStateType.Default, car.State.stateType);
		// The drift smoke instance is gone 0.5 s after the handbrake is released.
		Assert.Null(GameObject.Find("Drift Smoke(Clone)"));

		car.SendMessage("StartBoost");
		Host.Step(0.1f);
		Assert.Equal(CarStateType.Boost, car.State.stateType);
		// The boost state lifts maxSpeed to 40 and starts both the generated and the prefab
		// exhaust emitters.
		Assert.Equal(40f, car.maxSpeed);
		Assert.True(car.GetComponent<CarSetupBehaviour>().genOptions.BoostPfxInstance.emit);
		Assert.True(car.GetComponent<CarBoostEffect>().pfxEmitters[0].emit);
		car.SendMessage("StopBoost");
		Host.Step(0.1f);
		Assert.False(car.GetComponent<CarBoostEffect>().pfxEmitters[0].emit);
	}

	[Fact]
	public void AssigningAModRebuildsItsModels()
	{
		CarModPrefab mod = Scene.Mod("CarMod_Power_A_Lvl1", CarModData.Type.Power, new CarStatsObject());
		mod.data.modelPrefab = Host.Prefab("Solar Panel");
		mod.data.specialPrefab = Host.Prefab("Solar Glow");
		GameObject prefab = RaceLevel.Car("Car", 20f);
		prefab.AddComponent<RacePlayerMods>();
		HudAssignMod assign = null;
		CarSetupBehaviour car = Scene.Car(prefab, () =>
		{
			Scene.Add<RacePlayerModLoader>("Mod Loader").loadedMods = new[] { mod };
			assign = Scene.Add<HudAssignMod>("Assign");
		}).GetComponent<CarSetupBehaviour>();
		assign.carVisual = car;
		Host.Step(0.02f);
		// Before the front mod key is set, no model is built.
		Assert.Null(GameObject.Find("Solar Panel(Clone)"));

		PlayerPrefs.SetString("PlayerCar_FrontMod", "CarMod_Power_A_Lvl1");
		assign.DoAssignMod();
		// Skip(1) drops the node itself, leaving its children: the special glow before the panel.
		// Both front nodes get the mod, while the rear nodes stay empty.
		Assert.Equal(new[] { "Solar Glow(Clone)", "Solar Panel(Clone)" }, car.genOptions.FrontModNodeLeft.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
		Assert.Equal("Solar Panel(Clone)", car.genOptions.FrontModNodeRight.GetChild(0).name);
		Assert.Equal(0, car.genOptions.BackModNodeLeft.childCount);
	}
}
