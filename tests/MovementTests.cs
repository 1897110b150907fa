/*
 * Covers the movement, camera, material and sound helpers placed in a features level. Most tests
 * build their objects in the load callback, call the components' public methods, then step time
 * and compare transforms, materials or audio clips. Several expected numbers come straight from
 * speed multiplied by elapsed time, so the step lengths in each test matter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MovementTests : SceneTest
{
	/// <summary>
	/// Creates the component on a new object named name and places it at position before returning
	/// it.
	/// </summary>
	static T Add<T>(string name, Vector3 position) where T : Component
	{
		T c = Scene.Add<T>(name);
		c.transform.position = position;
		return c;
	}

	[Fact]
	public void TheDoorOpensAndClosesAndThePlatformGoesRoundItsWaypoints()
	{
		Door door = null;
		MovingPlatform platform = null;
		Host.Load("features", () =>
		{
			door = Add<Door>("Door", new Vector3(0, 0, 5));
			door.openPosition = new Vector3(0, 3, 0);
			door.openRotation = new Vector3(0, 90, 0);
			platform = Scene.Add<MovingPlatform>("Platform");
			platform.waypoints = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 4) }
				.Select((p, i) => Add<AIWaypoint>("Stop" + i, p).transform).ToArray();
			platform.speed = 4f;
		});
		Host.Step(0.02f);
		door.OpenDoor();
		platform.StartMoving();
		Host.Step(0.6f);
		// By 0.6 seconds the door has moved by its open offset (0, 3, 0) from (0, 0, 5) and turned
		// 90 degrees. The platform, at 4 units per second, has gone 4 × 0.6 = 2.4 along x.
		Assert.Equal(new Vector3(0, 3, 5), door.transform.position);
		Assert.Equal(90f, door.transform.eulerAngles.y, 1);
		Assert.Equal(2.4f, platform.transform.position.x, 0.1);
		Host.Step(0.4f);
		// At 1 second the platform has covered the 4 units to the second waypoint, and one more
		// second takes it the 4 units to the third.
		Assert.InRange(Vector3.Distance(new Vector3(4, 0, 0), platform.transform.position), 0f, 0.15f);
		Host.Step(1f);
		Assert.InRange(Vector3.Distance(new Vector3(4, 0, 4), platform.transform.position), 0f, 0.15f);
		door.CloseDoor();
		platform.StopMoving();
		Host.Step(3f);
		Assert.Equal(new Vector3(0, 0, 5), door.transform.position);
		// StopMoving sends the platform back to the first waypoint at the origin, where it stays.
		// CloseDoor returns the door to (0, 0, 5).
		Assert.Equal(Vector3.zero, platform.transform.position);
		Host.Step(2f);
		Assert.Equal(Vector3.zero, platform.transform.position);
	}

	[Fact]
	public void RotatorsTurnByInputGravityOtherObjectsAndTime()
	{
		RotateOnInput dial = null;
		RotateToMatchGravity box = null;
		RotateWithOther gear = null;
		ConstantRotation fan = null;
		Transform wheel = null;
		Host.Load("features", () =>
		{
			dial = Scene.Add<RotateOnInput>("Dial");
			dial.forward = KeyCode.RightArrow;
			dial.reverse = KeyCode.LeftArrow;
			box = Scene.Add<RotateToMatchGravity>("Box");
			box.gameObject.AddComponent<Rigidbody>().useGravity = false;
			wheel = new GameObject("Wheel").transform;
			gear = Scene.Add<RotateWithOther>("Gear");
			gear.target = wheel;
			gear.ratio = -0.5f;
			fan = Scene.Add<ConstantRotation>("Fan");
			fan.angVel = new Vector3(0, 90, 0);
		});
		Host.Press(KeyCode.RightArrow);
		Host.Step(0.2f);
		Host.Press(KeyCode.RightArrow);
		Host.Step(0.4f);
		Assert.Equal(270f, dial.transform.localEulerAngles.z, 1);
		Host.Press(KeyCode.LeftArrow);
		Host.Step(0.6f);
		// Mathf.Repeat(z + 1, 360) - 1 maps an angle just under 360, such as 359.9, to -0.1, so it
		// compares with 0.
		Assert.Equal(0f, Mathf.Repeat(dial.transform.localEulerAngles.z + 1f, 360f) - 1f, 1);

		box.rigidbody.velocity = new Vector3(0, 0, 3);
		Physics.gravity = new Vector3(-9.81f, 0, 0);
		wheel.localRotation = Quaternion.Euler(0, 40, 0);
		Host.Step(1f);
		// With gravity along -x the box turns its up to +x, opposite to gravity. Its velocity is
		// untouched because the rigidbody does not use gravity.
		Assert.Equal(Vector3.right, box.transform.up);
		Assert.Equal(new Vector3(0, 0, 3), box.rigidbody.velocity);
		// The wheel's 40 degrees times the ratio -0.5 is -20, which reads back as 340.
		Assert.Equal(340f, gear.transform.localEulerAngles.y, 1);
		// The fan has turned at 90 degrees per second for the 2.2 seconds stepped so far (0.2 +
		// 0.4 + 0.6 + 1), which is 198. After DisableConstantRotation it stays there.
		Assert.Equal(198f, fan.transform.localEulerAngles.y, 1.0);
		fan.DisableConstantRotation();
		Host.Step(0.5f);
		Assert.Equal(198f, fan.transform.localEulerAngles.y, 1.0);
	}

	[Fact]
	public void FollowersLookersAndReparentersKeepUpWithTheirTargets()
	{
		Transform target = null, holder = null, looker = null;
		Force2D flat = null;
		Camera cam = null;
		Host.Load("features", () =>
		{
			target = Add<Rigidbody>("Target", new Vector3(0, 0, 10)).transform;
			target.rigidbody.useGravity = false;
			target.rigidbody.velocity = new Vector3(2, 0, 0);
			LookAtTarget look = Add<LookAtTarget>("Looker", Vector3.zero);
			look.target = Add<AIWaypoint>("Aim", new Vector3(0, 0, 10)).transform;
			look.target.parent = look.transform;
			looker = look.transform;
			Add<FollowOtherOnUpdate>("Follower", Vector3.zero).target = target;
			cam = Scene.Add<Camera>("Camera");
			cam.gameObject.AddComponent<FollowOtherOnPreCull>().target = target;
			holder = new GameObject("Holder").transform;
			Add<ReparentOnStart>("Child", Vector3.zero).target = holder;
			flat = Add<Force2D>("Flat", new Vector3(0, 0, 2));
		});
		Host.Step(0.04f);
		// Once the looker starts, its Aim child is no longer found under it.
		Assert.Null(looker.Find("Aim"));
		Assert.Equal(holder, GameObject.Find("Child").transform.parent);
		flat.transform.position = new Vector3(3, 1, 7);
		looker.GetComponent<LookAtTarget>().target = target;
		Host.Step(1f);
		// Force2D puts z back to its starting value of 2 and keeps the new x and y.
		Assert.Equal(new Vector3(3, 1, 2), flat.transform.position);
		Assert.Equal(target.position, GameObject.Find("Follower").transform.position);
		// The camera follows in OnPreCull, so it matches the target whenever it renders.
		Assert.Equal(target.position, cam.transform.position);
		// The looker sits at the origin, so facing the target gives a forward equal to the
		// normalized target position.
		Assert.Equal(target.position.normalized, looker.forward);
	}

	[Fact]
	public void ScalersReachTheirScales()
	{
		ScaleTo scaler = null;
		Transform popIn = null, onEnable = null, parent = null;
		HubScaleBar bar = null;
		Host.Load("features", () =>
		{
			scaler = Scene.Add<ScaleTo>("Scaler");
			popIn = Scene.Add<ScaleUpOnStart>("Pop").transform;
			popIn.localScale = new Vector3(2, 2, 2);
			onEnable = Scene.Add<ScaleUpOnEnable>("Grow").transform;
			onEnable.gameObject.SetActive(false);
			parent = Scene.Add<ScaleUpChildrenOnStart>("Row").transform;
			parent.GetComponent<ScaleUpChildrenOnStart>().delayEach = 0.5f;
			Scene.Child(parent.gameObject, "A");
			Scene.Child(parent.gameObject, "B");
			bar = Scene.Add<HubScaleBar>("Bar");
		});
		scaler.DoScaleTo(Vector3.zero);
		onEnable.gameObject.SetActive(true);
		bar.SetValue(1.5f);
		Host.Step(0.3f);
		Assert.InRange(popIn.localScale.x, 0.1f, 1.9f);
		onEnable.gameObject.SetActive(false);
		onEnable.gameObject.SetActive(true);
		// The second child waits out its 0.5 second delay, so at about 0.3 seconds it is still
		// near zero.
		Assert.InRange(parent.GetChild(1).localScale.x, 0f, 0.01f);
		Host.Step(0.8f);
		// Scaling to zero ends at float.Epsilon on each axis rather than at exact zero.
		Assert.Equal(new[] { float.Epsilon, float.Epsilon, float.Epsilon }, new[] { scaler.transform.localScale.x, scaler.transform.localScale.y, scaler.transform.localScale.z });
		// ScaleUpOnStart grows back to the scale the object already had, here 2, not to one.
		Assert.Equal(new Vector3(2, 2, 2), popIn.localScale);
		Assert.Equal(Vector3.one, onEnable.localScale);
		Assert.Equal(Vector3.one, parent.GetChild(0).localScale);
		Assert.Equal(Vector3.one, parent.GetChild(1).localScale);
		// The bar given 1.5 ends at a scale of one.
		Assert.Equal(Vector3.one, bar.transform.localScale);
		scaler.SetScaleInstant(new Vector3(3, 3, 3));
		scaler.DoScaleFromZeroTo(new Vector3(2, 2, 2));
		// DoScaleFromZeroTo sets the scale to zero at once, replacing the instant scale of 3.
		Assert.Equal(Vector3.zero, scaler.transform.localScale);
	}

	[Fact]
	public void EditorToolsSnapToTheTerrainAndNameChildrenWhileEditing()
	{
		Host.Editor(true, false);
		Transform rock = null, list = null, curve = null;
		Host.Load("features", () =>
		{
			// All of the terrain's heights are 0.1, and the rock dropped from y 20 ends at 5.
			RaceLevel.Ground(new float[1, 1, 0]).terrainData.SetHeights(0, 0, new float[,] { { 0.1f, 0.1f }, { 0.1f, 0.1f } });
			rock = Add<SnapToTerrain>("Rock", new Vector3(3, 20, 3)).transform;
			list = Scene.Add<AutoRenameChildren>("List").transform;
			list.GetComponent<AutoRenameChildren>().baseName = "item";
			curve = Scene.Add<HermiteTest>("Curve").transform;
			for (int i = 0; i < 3; i++)
			{
				new GameObject().transform.parent = list;
				new GameObject().transform.parent = curve;
			}
		});
		Host.Step(0.02f);
		Assert.Equal(5f, rock.position.y, 3);
		// Skip(1) drops the list object itself, which GetComponentsInChildren returns first.
		Assert.Equal(new[] { "item0", "item1", "item2" }, list.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
		// HermiteTest names its control points cp0, cp1 and cp2.
		Assert.Equal("cp2", curve.GetChild(2).name);
		Assert.True(curve.GetComponent<HermiteTest>().ControlPointsValid());

		Host.Editor(true, true);
		rock.position = new Vector3(3, 20, 3);
		Host.Step(0.02f);
		// With Editor's second flag set to true the snap does not run, so the rock keeps y 20.
		Assert.Equal(20f, rock.position.y);
	}

	[Fact]
	public void MaterialEffectsScrollColourAndCopyTheirColours()
	{
		UVScroller scroller = null;
		RandomColor random = null;
		DirtyHackAnimator copy = null;
		Host.Load("features", () =>
		{
			scroller = Scene.Add<UVScroller>("Water");
			scroller.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Water" };
			scroller.speed = new Vector2(0.4f, 0f);
			random = Scene.Add<RandomColor>("Crowd");
			random.filter = "Shirt";
			MeshRenderer shirt = Scene.Add<MeshRenderer>(random.gameObject, "Fan");
			shirt.sharedMaterial = new Material { name = "Shirt" };
			Scene.Add<SkinnedMeshRenderer>(random.gameObject, "Face").sharedMaterial = new Material { name = "Skin" };
			copy = Scene.Add<DirtyHackAnimator>("Copy");
			copy.gameObject.AddComponent<MeshRenderer>();
			copy.target = shirt.gameObject;
		});
		Host.Step(3f);
		// At 0.4 per second over 3 seconds the offset reaches 1.2, and the expected 0.2 is the
		// part above 1.
		Assert.Equal(0.2f, scroller.renderer.material.mainTextureOffset.x, 3);
		Color shirtColour = GameObject.Find("Fan").renderer.material.color;
		Assert.NotEqual(Color.white.ToString(), shirtColour.ToString());
		// The filter picks materials named Shirt, so the Skin face stays white, and the copier
		// takes the shirt's colour.
		Assert.Equal(Color.white.ToString(), GameObject.Find("Face").renderer.material.color.ToString());
		Assert.Equal(shirtColour.ToString(), copy.renderer.material.color.ToString());
	}

	[Fact]
	public void SoundLoopsPlayStartLoopAndStopThenGoAndMusicLoops()
	{
		SoundLoop engine = null;
		MusicLoop music = null;
		Host.Load("features", () =>
		{
			engine = Scene.Add<SoundLoop>("Engine");
			engine.start = new AudioClip("Ignition", 1f);
			engine.loop = new AudioClip("Idle", 2f);
			engine.stop = new AudioClip("Off", 0.5f);
			music = Scene.Add<MusicLoop>("Music");
			music.loops = new[] { new AudioClip("Theme", 1f) };
		});
		Host.Step(0.5f);
		// The one-second Ignition clip plays first, and then Idle loops.
		Assert.Equal("Ignition", engine.audio.clip.name);
		Assert.Equal("Theme", music.audio.clip.name);
		Host.Step(3f);
		Assert.Equal("Idle", engine.audio.clip.name);
		Assert.True(engine.audio.isPlaying);
		Assert.True(music.audio.isPlaying);
		engine.StopLoop();
		Host.Step(0.1f);
		Assert.Equal("Off", engine.audio.clip.name);
		Host.Step(0.6f);
		// After the half-second Off clip the object is destroyed, and Unity's == then reports it
		// as null.
		Assert.True(engine == null);
	}

	[Fact]
	public void TheCarCameraFollowsAMovingCarAndWidensWithSpeed()
	{
		CarCamera follow = null;
		GameObject car = Scene.Car(RaceLevel.Car("Car", 20f), () => follow = Scene.Add<Camera>("Chase").gameObject.AddComponent<CarCamera>());
		car.tag = "Player";
		Host.Axis("Vertical", 1f);
		Host.Step(8f);
		Vector3 behind = car.transform.position - follow.transform.position;
		// After 8 seconds at full throttle the camera widens to about 66.7 degrees. It trails one
		// unit above the car and about 7 units behind, within 5 degrees of straight behind.
		Assert.Equal(66.7f, follow.camera.fieldOfView, 0.5);
		Assert.Equal(1f, behind.y * -1f, 0.01);
		behind.y = 0;
		Assert.InRange(behind.magnitude, 6.5f, 7.5f);
		Assert.InRange(Vector3.Angle(car.transform.forward, behind), 0f, 5f);
	}

	[Fact]
	public void RenderHelpersRenderTheirCamerasInTurn()
	{
		Transform target = null;
		Camera main = null, hud = null;
		Host.Load("features", () =>
		{
			target = Add<AIWaypoint>("Target", new Vector3(5, 5, 5)).transform;
			main = Scene.Add<Camera>("Main");
			main.gameObject.AddComponent<FollowOtherOnPreCull>().target = target;
			// Both cameras are disabled, so their positions are set only when the helpers render
			// them: RenderMainCamera renders main, and main's RenderHud renders hud.
			main.enabled = false;
			hud = Scene.Add<Camera>("HUD");
			hud.gameObject.AddComponent<FollowOtherOnPreCull>().target = target;
			hud.enabled = false;
			main.gameObject.AddComponent<RenderHud>().hudCamera = hud;
			Scene.Add<RenderMainCamera>("Overlay").gameObject.AddComponent<Camera>().GetComponent<RenderMainCamera>().mainCamera = main;
		});
		Host.Step(0.02f);
		Assert.Equal(target.position, main.transform.position);
		Assert.Equal(target.position, hud.transform.position);
	}
}
