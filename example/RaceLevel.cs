/*
 * Builds the race level in code. Build makes the ground, a closed four-point track and the race
 * object, places the checkpoint gates and start positions along the track by spline parameter, and
 * builds three opponents and the player car through Car and State. It then adds the string table,
 * Sparky, the HUD texts and the result screen, named so GameObject.Find can reach them. Place puts
 * each item at the track point for t, shifted sideways, facing along the tangent. Wire appends
 * PKEvent entries that chain race finish, result screen and a hidden continue object.
 */
using UnityEngine;

// Builds level 5_map1 in code, as Unity's scene and prefabs would hold it: the ground, a closed
// track, its checkpoints and start positions, three opponents and the player's car, the race's
// data and the few HUD texts the example prints.
public static class RaceLevel
{
	/// <summary>
	/// Distance of each control point from the origin; it also sets each point's z scale below.
	/// </summary>
	public const float TrackRadius = 80f;
	/// <summary>
	/// Spline parameters of the five gates, created in this order under checkpointRoot. The first,
	/// 0.05, lies just past the start positions at 0.025 and 0.04.
	/// </summary>
	public static readonly float[] Checkpoints = { 0.05f, 0.3f, 0.55f, 0.8f, 0.97f };

	// The level: the race's data, its cars and track, the player's stats, the string table and
	// Sparky, the HUD texts and the result screen, whose continue prompt takes the race back to the hub.
	public static void Build(int laps)
	{
		// The splat array is 1 by 1 with zero layers.
		Ground(new float[1, 1, 0]);
		// Built before the race data, because Place samples it for the gates and start positions.
		RaceSpline track = Track();
		RaceData race = new GameObject("Race").AddComponent<RaceData>();
		race.raceKeyPrefix = "m1r1";
		race.laps = laps;
		race.raceSpline = track;
		race.checkpointRoot = new GameObject("Checkpoints").transform;
		foreach (float t in Checkpoints)
		{
			// Place returns the RaceCheckpoint, and the trigger box goes on its object: 30 across,
			// 6 high, 2 deep, raised 2 so it stands on the ground.
			BoxCollider gate = Place(new GameObject("Checkpoint").AddComponent<RaceCheckpoint>(), race.checkpointRoot, track, t, 0).gameObject.AddComponent<BoxCollider>();
			gate.isTrigger = true;
			gate.center = new Vector3(0, 2, 0);
			gate.size = new Vector3(30, 6, 2);
		}
		race.startLocationsRoot = new GameObject("Start Positions");
		for (int i = 0; i < 4; i++)
		{
			// Gives a 2 by 2 grid: Pos0 and Pos1 at 0.04, Pos2 and Pos3 at 0.025. Even indices sit
			// 3 to the left of the driving direction and odd ones 3 to the right; each is lifted
			// 0.1.
			Place(new GameObject("Pos" + i).transform, race.startLocationsRoot.transform, track, i < 2 ? 0.04f : 0.025f, i % 2 == 0 ? -3f : 3f).position += Vector3.up * 0.1f;
		}
		race.compeditorSpawnRoot = new GameObject("Racers");
		race.raceConfigPrefab = Host.Prefab("Race Config").AddComponent<RaceConfigPrefab>();
		// Opponents get top speeds of 20, 19 and 18; the player's car at 88 gets 22.
		race.raceConfigPrefab.opponentPrefabs = new System.Collections.Generic.List<GameObject> { Opponent("Blaze", 20f), Opponent("Comet", 19f), Opponent("Nova", 18f) };
		race.raceConfigPrefab.unlockRaceKey = "m1r2";
		race.playerCarPrefab = Car("Player", 22f);
		race.playerCarPrefab.tag = "Player";
		race.playerCarPrefab.AddComponent<RacePlayerCar>();
		race.socialManagerPrefab = Host.Prefab("SocialManager").AddComponent<SocialManager>();
		PlayerStats stats = new GameObject("Player Stats").AddComponent<PlayerStats>();

		StringTable strings = new GameObject("String Table").AddComponent<StringTable>();
		strings.externalAssetBuild = false;
		// Reads the XML from a data folder beside the executable; File.ReadAllText throws if it is
		// absent.
		strings.xmlAsset = new TextAsset("Alternator Mod Text Assets", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "Alternator Mod Text Assets.xml")));
		SparkyWidget sparky = new GameObject("Sparky").AddComponent<SparkyWidget>();
		sparky.mainLine = Text("Sparky Line", sparky.transform).gameObject.AddComponent<DialogueScriptReader>();
		// Program reads the lines Sparky says from this TextMesh, on the same object as the
		// reader.
		sparky.mainLine.output = sparky.mainLine.GetComponent<TextMesh>();

		new GameObject("Timer").AddComponent<PlayerHUDTimer>();
		PlayerHUDPosition position = new GameObject("Position").AddComponent<PlayerHUDPosition>();
		position.positionText = Text("Place", position.transform);
		position.suffixText = Text("Suffix", position.transform);
		PlayerHUDLapText lap = new GameObject("Lap").AddComponent<PlayerHUDLapText>();
		lap.currentLapDisplay = Text("Current Lap", lap.transform);
		lap.lapCountDisplay = Text("Laps", lap.transform);

		RaceResultScreen results = new GameObject("Results").AddComponent<RaceResultScreen>();
		// One line for each of the four cars: three opponents and the player, shown as
		// Name0..Name3 and Time0..Time3.
		results.lines = new RaceResultScreen.Line[4];
		for (int i = 0; i < 4; i++)
		{
			results.lines[i] = new RaceResultScreen.Line { nameText = Text("Name" + i, results.transform), timeText = Text("Time" + i, results.transform) };
		}
		results.playerPlaceLine = Text("Your Place", results.transform);
		GameObject next = new GameObject("Continue");
		next.AddComponent<RaceBackToHubEvent>();
		// Continue starts inactive and appears only through the chain wired below.
		next.SetActive(false);
		Wire(stats.onRaceFinished, results.gameObject, "Activate");
		// PKEvent passes argumentObject as the message argument, so DoActivateObject gets the
		// Continue object. The receiver is added on the next line; SendMessage finds it at send
		// time, so this order holds.
		Wire(results.onActivate, results.gameObject, "DoActivateObject").argumentObject = next;
		results.gameObject.AddComponent<ActivateObject>();
		// The any-key event sends BackToHub to Continue itself, where RaceBackToHubEvent sits.
		Wire(next.AddComponent<AnyKeyOrMouseEvent>().onAnyKeyDown, next, "BackToHub");
	}

	static T Place<T>(T item, Transform parent, RaceSpline track, float t, float side) where T : Component
	{
		Vector3 along = track.GetTangent(t);
		item.transform.parent = parent;
		// Cross(up, tangent) points to the driver's right, so a positive side moves right and a
		// negative one left. The position is set in world space, so parenting first does not move
		// it.
		item.transform.position = track.GetPoint(t) + Vector3.Cross(Vector3.up, along).normalized * side;
		item.transform.rotation = Quaternion.LookRotation(along);
		return item;
	}

	static TextMesh Text(string name, Transform parent)
	{
		TextMesh text = new GameObject(name).AddComponent<TextMesh>();
		text.transform.parent = parent;
		return text;
	}

	/// <summary>
	/// Returns the entry so a caller can set its argument, as Build does for the continue chain.
	/// </summary>
	static PKEvent.Entry Wire(PKEvent ev, GameObject target, string message)
	{
		PKEvent.Entry entry = new PKEvent.Entry { target = target, message = message };
		ev.entries.Add(entry);
		return entry;
	}

	static GameObject Opponent(string name, float maxSpeed)
	{
		GameObject car = Car(name, maxSpeed);
		car.GetComponent<CarBehaviour>().directInput = false;
		car.AddComponent<RaceCompeditor>().carName = name;
		return car;
	}

	// A car prefab as the game's are made: body, wheel and effect prefabs for CarSetupBehaviour to
	// build from, and the default, boost and handbrake states it drives in.
	public static GameObject Car(string name, float maxSpeed)
	{
		CarGenerateOptionsPrefab options = Host.Prefab(name + " Options").AddComponent<CarGenerateOptionsPrefab>();
		CarGenerateOptions data = options.data;
		data.bodyPrefab = Host.Prefab(name + " Body");
		// Besides the six mod nodes named in modNodes, two more nodes are added by name.
		foreach (string node in new[] { "FrontLeft", "FrontRight", "MiddleLeft", "MiddleRight", "BackLeft", "BackRight", "B_Wheel_F_L", "B_Wheel_R_R" })
		{
			Host.Prefab(node).transform.parent = data.bodyPrefab.transform;
		}
		data.modNodes = new CarGenerateOptions.ModNodeNames
		{
			frontModNodeLeftName = "FrontLeft", frontModNodeRightName = "FrontRight",
			middleModNodeLeftName = "MiddleLeft", middleModNodeRightName = "MiddleRight",
			backModNodeLeftName = "BackLeft", backModNodeRightName = "BackRight",
		};
		data.wheelPrefab = Host.Prefab("Wheel");
		data.wheelPrefab.AddComponent<MeshRenderer>();
		data.wheelSlipPrefab = Host.Prefab("Skid Marks");
		data.wheelSeparation = 0.9f;
		data.wheelPlacmentVertical = 0f;
		// One wheel pair 1.3 ahead of and one 1.3 behind centre, each of radius 0.4, the same as
		// setup.wheelRadius.
		data.frontWheelPlacements = new[] { new CarGenerateOptions.WheelPlacement { position = 1.3f, radius = 0.4f } };
		data.rearWheelPlacements = new[] { new CarGenerateOptions.WheelPlacement { position = -1.3f, radius = 0.4f } };
		data.boostPfxPrefab = Host.Prefab("Boost Flames").AddComponent<ParticleEmitter>();
		data.boostPfxPosition = new Vector3(0, 0.5f, -2.2f);
		data.physicsMaterial = new PhysicMaterial { name = "Tyre Rubber" };

		CarStateSourcePrefab states = Host.Prefab(name + " States").AddComponent<CarStateSourcePrefab>();
		// Default and boost share the top speed and a sideways grip of 2.5; handbrake gets a grip
		// of 2.
		states.defaultState = State(CarStateType.Default, maxSpeed, 2.5f);
		states.boostState = State(CarStateType.Boost, maxSpeed, 2.5f);
		states.handbrakeState = State(CarStateType.Handbrake, maxSpeed, 2f);

		GameObject car = Host.Prefab(name);
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.6f, 0);
		box.size = new Vector3(1.8f, 0.6f, 4f);
		CarSetupBehaviour setup = car.AddComponent<CarSetupBehaviour>();
		setup.mainBody = car.rigidbody;
		setup.stateSource = states;
		setup.genOptions.options = options;
		setup.wheelRadius = 0.4f;
		setup.mass = 1200f;
		car.AddComponent<CarBehaviour>();
		return car;
	}

	static CarStatePrefab State(CarStateType type, float maxSpeed, float grip)
	{
		// The prefab name is the enum name plus " State", for example "Handbrake State".
		CarStatePrefab state = Host.Prefab(type + " State").AddComponent<CarStatePrefab>();
		CarStateData d = state.data;
		d.stateType = type;
		d.maxSpeed = maxSpeed;
		d.centerOfMass = new Vector3(0, 0.2f, 0);
		d.engineConfig.maxTorque = 6000f;
		d.engineConfig.gearRatios = new[] { 3f, 2f, 1.5f };
		d.engineConfig.minRPM = 600f;
		d.wheelConfig.forwardFriction.stiffness = 2.5f;
		d.wheelConfig.sidewaysFriction.stiffness = grip;
		d.steeringConfig.maxSteerAngle = 30f;
		d.steeringConfig.minSteerAngle = 8f;
		// These writes reach both configs only if CarSuspensionData is a class; the members of a
		// struct foreach variable could not be assigned.
		foreach (CarSuspensionData suspension in new[] { d.frontSuspensionConfig, d.rearSuspensionConfig })
		{
			suspension.suspensionDistance = 0.2f;
			suspension.spring.spring = 30000f;
			suspension.spring.damper = 3000f;
		}
		d.brakeTorqueIdle = 800f;
		d.brakeTorqueFull = 1600f;
		d.butteredToastForce = 5f;
		d.airSteerFactor = 2f;
		return state;
	}

	// Flat terrain to drive on, with the height and splat maps the host gives it.
	public static Terrain Ground(float[,,] splatMaps)
	{
		GameObject ground = new GameObject("Terrain");
		// Offset by half of the 600 by 600 size, so the ground spans -300 to 300 around the origin
		// and covers the radius-80 track.
		ground.transform.position = new Vector3(-300, 0, -300);
		Terrain terrain = ground.AddComponent<Terrain>();
		terrain.terrainData = new TerrainData { size = new Vector3(600, 50, 600) };
		// A 2 by 2 all-zero height map keeps the ground flat at height 0.
		terrain.terrainData.SetHeights(0, 0, new float[2, 2]);
		terrain.terrainData.SetAlphamaps(0, 0, splatMaps);
		ground.AddComponent<TerrainCollider>();
		return terrain;
	}

	// A round track: a closed spline through four control points, as wide as its checkpoints.
	public static RaceSpline Track()
	{
		RaceSpline spline = new GameObject("Track").AddComponent<RaceSpline>();
		spline.width = 4f;
		for (int i = 0; i < 4; i++)
		{
			Quaternion round = Quaternion.Euler(0, -90f * i, 0);
			Transform point = new GameObject().transform;
			point.parent = spline.transform;
			// Point i sits at angle -90·i. i=0 lands at (0,0,-80) facing +x, and i=1 at (80,0,0)
			// facing +z. The track therefore runs counterclockwise seen from above, ending with
			// i=3 at (-80,0,0).
			point.position = round * -Vector3.forward * TrackRadius;
			point.rotation = round * Quaternion.LookRotation(Vector3.right);
			point.localScale = new Vector3(1, 1, TrackRadius * 1.657f);
		}
		spline.OnEnable();
		return spline;
	}
}
