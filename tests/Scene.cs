using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world, with the engine's log kept quiet, in the invariant culture.
public abstract class SceneTest
{
	protected SceneTest()
	{
		// Host is one shared world, so tests run one at a time and each starts from a reset.
		Host.Reset();
		Host.log = null;
		// Numbers such as "95.5" and "10000" must not depend on the machine's culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}
}

// Builds small scenes through the host API, as Unity's scene files would hold them.
static class Scene
{
	public static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static Transform Child(GameObject parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent.transform;
		return child;
	}

	public static T Add<T>(GameObject parent, string name) where T : Component
	{
		T c = Add<T>(name);
		c.transform.parent = parent.transform;
		return c;
	}

	// A level with flat ground, anything else the test builds, and the car on it at rest, facing +z.
	public static GameObject Car(GameObject prefab, Action build = null)
	{
		GameObject car = null;
		Host.Load("test", () =>
		{
			// The splat has no layers, only flat ground; the car starts 0.1 above it so it settles
			// without sinking.
			RaceLevel.Ground(new float[1, 1, 0]);
			if (build != null) build();
			car = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0.1f, 0), Quaternion.identity);
		});
		return car;
	}

	public static CarModPrefab Mod(string name, CarModData.Type type, CarStatsObject stats)
	{
		CarModPrefab mod = Host.Prefab(name).AddComponent<CarModPrefab>();
		mod.data.modType = type;
		mod.data.modStats = stats;
		return mod;
	}

	public static TextAsset Data(string file)
	{
		// Data files are read from a data folder beside the test binaries.
		return new TextAsset(file, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", file)));
	}

	// The string table with the game's data file handed in as Unity's scene would.
	public static StringTable Strings()
	{
		StringTable table = Add<StringTable>("StringTable");
		table.externalAssetBuild = false;
		table.xmlAsset = Data("Alternator Mod Text Assets.xml");
		return table;
	}

	// Puts the mouse over a point of the world, as the main camera sees it.
	public static void MouseAt(Vector3 world)
	{
		Camera cam = Camera.main;
		Vector3 local = cam.transform.InverseTransformPoint(world);
		// fieldOfView is the full vertical angle in degrees, so π/360 gives half of it in radians;
		// at 60° tan ≈ 0.577. The point must be in front of the camera, since local.z = 0 divides
		// by zero.
		float tan = (float)Math.Tan(cam.fieldOfView * Math.PI / 360);
		float aspect = (float)Screen.width / Screen.height;
		// A point on the camera axis (x = y = 0) lands at the screen centre.
		Host.Mouse(new Vector3((local.x / local.z / tan / aspect + 1) * Screen.width / 2, (local.y / local.z / tan + 1) * Screen.height / 2, 0));
	}

	// A click on a point of the world: the mouse goes there, then its button goes down and up.
	public static void Click(Vector3 world)
	{
		MouseAt(world);
		// Each step gives the move, press and release a frame of its own.
		Host.Step(0.02f);
		Host.MouseButton(0, true);
		Host.Step(0.02f);
		Host.MouseButton(0, false);
		Host.Step(0.02f);
	}

	public static PKEvent.Entry Wire(PKEvent ev, GameObject target, string message, string argumentMember = null)
	{
		PKEvent.Entry entry = new PKEvent.Entry { target = target, message = message, argumentMember = argumentMember };
		ev.entries.Add(entry);
		return entry;
	}

	// A script that records the messages it gets.
	public class Probe : MonoBehaviour
	{
		public readonly System.Collections.Generic.List<string> heard = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Convert.ToString turns a null argument into an empty string.
		/// </summary>
		public void Receive(object value) { heard.Add(Convert.ToString(value)); }
		public void Ping() { heard.Add("Ping"); }
	}
}
