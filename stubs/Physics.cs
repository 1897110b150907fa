// Stand-in for Unity's physics, plain but real: rigidbodies integrate the forces the scripts apply and
// gravity; box colliders and the terrain answer raycasts; triggers send their enter and exit messages;
// wheel colliders hold their body up on springs, drive, brake and grip from the values set on them; the
// main camera's view of the mouse sends the OnMouse messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Physics.Step runs, for each body, its wheels' ground search and then their forces,
	/// integrates the body, and ends with the trigger pass, while MouseEvents and Reset stand
	/// apart. Unlike Unity, bodies never collide with colliders or with each other, so only wheel
	/// springs and script forces hold a body up.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
	}

	public sealed class Rigidbody : Component
	{
		/// <summary>
		/// This is a fixed cap here, whereas in Unity maxAngularVelocity is a public property that
		/// scripts can change.
		/// </summary>
		const float maxAngularVelocity = 7f;

		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		Vector3 acceleration, deltaV, angularAcceleration;

		internal Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: deltaV += force / mass; break;
				default: deltaV += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }

		public void AddTorque(Vector3 torque) { angularAcceleration += InverseInertia(torque); }

		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque)); }

		internal void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force));
		}

		internal Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		// The mass a push along a direction at a point meets, turning the body as well as moving it.
		internal float EffectiveMass(Vector3 point, Vector3 direction)
		{
			Vector3 arm = Vector3.Cross(point - worldCenterOfMass, direction);
			return 1f / (1f / mass + Vector3.Dot(arm, InverseInertia(arm)));
		}

		// The inertia of the body's box collider (or of a one-metre box) with its mass.
		Vector3 InverseInertia(Vector3 torque)
		{
			// Only a BoxCollider on the body's own object counts, and the tensor is that of a
			// solid box about its centre. Unity derives inertiaTensor from all attached colliders
			// and lets scripts set it.
			BoxCollider box = GetComponent<BoxCollider>();
			Vector3 s = box != null ? Vector3.Scale(box.size, transform.lossyScale) : Vector3.one;
			Vector3 inertia = new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
			Vector3 local = transform.InverseTransformDirection(torque);
			return transform.TransformDirection(new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z));
		}

		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += (acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt + deltaV;
				velocity *= Math.Max(0f, 1f - drag * dt);
				angularVelocity += angularAcceleration * dt;
				angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
				if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
				transform.position += velocity * dt;
				float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
			}
			acceleration = deltaV = angularAcceleration = Vector3.zero;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>
		/// Colliders without an override here are never hit, whereas Unity raycasts also hit
		/// sphere, capsule and mesh colliders.
		/// </summary>
		internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				Bounds b = new Bounds();
				b.SetMinMax(min, max);
				return b;
			}
		}

		// A ray that starts inside the box does not hit it.
		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float near = float.MinValue, far = float.MaxValue;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float half = size[i] * 0.5f;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i]) > half) return false;
					continue;
				}
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
			}
			if (near > far || near < 0f || near > maxDistance) return false;
			Vector3 normal = Vector3.zero;
			normal[axis] = -Math.Sign(d[axis]);
			hit = new RaycastHit { point = ray.GetPoint(near), normal = transform.TransformDirection(normal).normalized, distance = near, collider = this };
			return true;
		}
	}

	public sealed class TerrainCollider : Collider
	{
		public override Bounds bounds
		{
			get
			{
				Terrain terrain = GetComponent<Terrain>();
				Bounds b = new Bounds();
				b.SetMinMax(transform.position, transform.position + terrain.terrainData.size);
				return b;
			}
		}

		// Marches along the ray over the height field, then narrows down on the crossing.
		internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Terrain terrain = GetComponent<Terrain>();
			Bounds b = bounds;
			float start = 0f, end = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ray.direction[i]) < 1e-9f)
				{
					if (ray.origin[i] < b.min[i] - 1e-3f || ray.origin[i] > b.max[i] + 1e-3f) return false;
					continue;
				}
				float t1 = (b.min[i] - ray.origin[i]) / ray.direction[i], t2 = (b.max[i] - ray.origin[i]) / ray.direction[i];
				start = Math.Max(start, Math.Min(t1, t2));
				end = Math.Min(end, Math.Max(t1, t2));
			}
			if (start > end) return false;
			Func<float, float> above = s => { Vector3 p = ray.GetPoint(s); return p.y - terrain.SampleHeight(p) - transform.position.y; };
			float step = 0.1f, prev = start;
			if (above(start) <= 0f) return Hit(ray, start, terrain, out hit);
			for (float s = Math.Min(start + step, end); ; s = Math.Min(s + step, end))
			{
				if (above(s) <= 0f)
				{
					float lo = prev, hi = s;
					for (int i = 0; i < 16; i++)
					{
						float mid = (lo + hi) * 0.5f;
						if (above(mid) <= 0f) hi = mid; else lo = mid;
					}
					return Hit(ray, hi, terrain, out hit);
				}
				if (s >= end) return false;
				prev = s;
			}
		}

		bool Hit(Ray ray, float distance, Terrain terrain, out RaycastHit hit)
		{
			Vector3 p = ray.GetPoint(distance);
			const float e = 0.5f;
			float dx = terrain.SampleHeight(p + Vector3.right * e) - terrain.SampleHeight(p - Vector3.right * e);
			float dz = terrain.SampleHeight(p + Vector3.forward * e) - terrain.SampleHeight(p - Vector3.forward * e);
			hit = new RaycastHit { point = p, normal = new Vector3(-dx, 2f * e, -dz).normalized, distance = distance, collider = this };
			return true;
		}
	}

	public sealed class WheelCollider : Collider
	{
		public Vector3 center;
		/// <summary>
		/// The wheel's mass is never read, so a wheel has no inertia of its own. Unlike Unity, rpm
		/// comes straight from the ground speed in ApplyForces, and an airborne wheel only slows
		/// down, whatever motorTorque says.
		/// </summary>
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 1f;
		public JointSpring suspensionSpring;
		/// <summary>
		/// Only stiffness is read from these curves. The extremum and asymptote values that shape
		/// Unity's tyre friction are ignored.
		/// </summary>
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		public float motorTorque, brakeTorque, steerAngle;
		float spin, compression;
		bool grounded;
		WheelHit groundHit;

		public float rpm { get { return spin; } }
		public bool isGrounded { get { return grounded; } }

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2f); } }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = groundHit;
			return grounded;
		}

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		// The ground below, along the suspension, as far as the spring's travel and the radius reach,
		// and as far again as the wheel falls in the step, so that a fast landing is not missed.
		// Cars do not collide here, so a wheel only stands on colliders that no rigidbody moves.
		internal void FindGround(List<Collider> ground, Rigidbody body, float dt)
		{
			RaycastHit hit;
			float fall = Math.Max(0f, -Vector3.Dot(body.GetPointVelocity(WorldCenter), transform.up)) * dt;
			grounded = Physics.Cast(ground, new Ray(WorldCenter, -transform.up), suspensionDistance + radius + fall, -1, out hit);
			groundHit = new WheelHit();
			if (grounded) groundHit = new WheelHit { collider = hit.collider, point = hit.point, normal = hit.normal };
		}

		// The spring and damper hold the body up; the tyre drives and brakes along the wheel's heading
		// and grips sideways, each force up to the load times the friction's stiffness. A wheel that
		// would bottom out in the step stops its fall, with no more than its share of the body's mass.
		internal void ApplyForces(Rigidbody body, int groundedWheels, float dt)
		{
			if (!grounded)
			{
				compression = 0f;
				spin *= 0.99f;
				return;
			}
			Vector3 up = transform.up, c = WorldCenter;
			float distance = Vector3.Dot(c - groundHit.point, up);
			float x = suspensionDistance + radius - distance;
			float share = body.mass / groundedWheels;
			Vector3 vp = body.GetPointVelocity(c);
			float load = suspensionSpring.spring * (x - suspensionSpring.targetPosition * suspensionDistance) + suspensionSpring.damper * (x - compression) / dt;
			float vUp = Vector3.Dot(vp, up);
			if (x - vUp * dt >= suspensionDistance && vUp < 0f) load -= vUp * Math.Min(body.EffectiveMass(c, up), share) / dt;
			load = Math.Max(0f, load);
			compression = x;

			Vector3 n = groundHit.normal;
			Vector3 heading = transform.rotation * (Quaternion.AngleAxis(steerAngle, Vector3.up) * Vector3.forward);
			Vector3 forward = (heading - n * Vector3.Dot(heading, n)).normalized;
			Vector3 side = Vector3.Cross(n, forward);
			float vf = Vector3.Dot(vp, forward), vs = Vector3.Dot(vp, side);

			float brake = Math.Min(brakeTorque / radius, Math.Abs(vf) * share / dt) * -Math.Sign(vf);
			float drive = motorTorque / radius + brake;
			float maxDrive = load * forwardFriction.stiffness;
			float applied = Mathf.Clamp(drive, -maxDrive, maxDrive);
			float maxGrip = load * sidewaysFriction.stiffness;
			float grip = Mathf.Clamp(-vs * share / dt * 0.5f, -maxGrip, maxGrip);

			body.AddForceAtPosition(up * load + forward * applied + side * grip, c);
			spin = vf / (2f * Mathf.PI * radius) * 60f;
			groundHit.forwardDir = forward;
			groundHit.sidewaysDir = side;
			groundHit.force = load;
			groundHit.forwardSlip = (drive - applied) / Math.Max(load, 1f);
			groundHit.sidewaysSlip = vs;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static GameObject mouseOver, mouseDown;

		/// <summary>
		/// The default mask of -1 includes the Ignore Raycast layer, which Unity's default,
		/// Physics.DefaultRaycastLayers, leaves out.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(Colliders(), new Ray(origin, direction), distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(Colliders(), ray, distance, layerMask, out hitInfo);
		}

		// Raycasts hit the colliders of the scene, triggers too, but not wheels.
		static List<Collider> Colliders() { return World.Active<Collider>().Where(c => c.enabled && !(c is WheelCollider)).ToList(); }

		internal static bool Cast(List<Collider> colliders, Ray ray, float distance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in colliders)
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (c.Raycast(ray, found ? hitInfo.distance : distance, out hit))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		internal static void Step(float dt)
		{
			List<WheelCollider> wheels = World.Active<WheelCollider>().Where(w => w.enabled).ToList();
			List<Collider> ground = Colliders().Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
			foreach (Rigidbody body in World.Active<Rigidbody>().ToList())
			{
				List<WheelCollider> own = wheels.Where(w => w.attachedRigidbody == body).ToList();
				foreach (WheelCollider w in own) w.FindGround(ground, body, dt);
				int grounded = own.Count(w => w.isGrounded);
				foreach (WheelCollider w in own) w.ApplyForces(body, Math.Max(1, grounded), dt);
				body.Integrate(dt);
			}
			Triggers();
		}

		// A collider on a rigidbody overlapping a trigger: both objects hear of it once, and when it leaves.
		static void Triggers()
		{
			List<Collider> colliders = Colliders();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			// Only a trigger against a non-trigger collider on a rigidbody counts, overlap is
			// tested on axis-aligned bounds, and no OnTriggerStay is sent. Unity also reports a
			// trigger meeting another trigger or a static collider when one side has a rigidbody,
			// tests the real shapes, and sends OnTriggerStay each step.
			foreach (Collider trigger in colliders.Where(c => c.isTrigger))
			{
				foreach (Collider other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != null))
				{
					if (other.attachedRigidbody != trigger.attachedRigidbody && trigger.bounds.Intersects(other.bounds))
					{
						now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in now.Where(p => !touching.Contains(p)).ToList()) TriggerMessage("OnTriggerEnter", pair);
			foreach (KeyValuePair<Collider, Collider> pair in touching.Where(p => !now.Contains(p) && p.Key && p.Value).ToList()) TriggerMessage("OnTriggerExit", pair);
			touching = now;
		}

		static void TriggerMessage(string message, KeyValuePair<Collider, Collider> pair)
		{
			pair.Key.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
			pair.Value.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
			GameObject body = pair.Value.attachedRigidbody.gameObject;
			if (body != pair.Value.gameObject) body.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
		}

		internal static void MouseEvents()
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			GameObject over = cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider.gameObject : null;
			if (over != mouseOver)
			{
				if (mouseOver) mouseOver.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
				if (over) over.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
				mouseOver = over;
			}
			if (over) over.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
			if (over && Input.GetMouseButtonDown(0))
			{
				mouseDown = over;
				over.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			if (mouseDown && Input.GetMouseButton(0)) mouseDown.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			// No OnMouseUpAsButton is sent here, which Unity sends when the button is released
			// over the object it went down on.
			if (mouseDown && Input.GetMouseButtonUp(0))
			{
				mouseDown.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				mouseDown = null;
			}
		}

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			touching.Clear();
			mouseOver = mouseDown = null;
		}
	}

	public sealed class Terrain : Behaviour
	{
		public TerrainData terrainData;

		static Terrain active;
		static int activeFrame = -1;

		// The first enabled terrain of the scene, looked for once a frame.
		public static Terrain activeTerrain
		{
			get
			{
				if (activeFrame != World.frame || active == null || !active.enabled)
				{
					active = World.Active<Terrain>().FirstOrDefault(t => t.enabled);
					activeFrame = World.frame;
				}
				return active;
			}
		}

		// The height of the ground below a point, above the terrain's own position.
		public float SampleHeight(Vector3 worldPosition)
		{
			Vector3 local = worldPosition - transform.position;
			return terrainData.Height(local.x / terrainData.size.x, local.z / terrainData.size.z);
		}
	}

	public sealed class TerrainData : Object
	{
		public Vector3 size = new Vector3(1000, 600, 1000);
		float[,] heights = new float[2, 2];
		float[,,] alphamaps = new float[1, 1, 0];

		public int alphamapResolution { get { return alphamaps.GetLength(0); } }

		// Heights are rows along z of columns along x, 0 to 1 of the terrain's height.
		public void SetHeights(int xBase, int yBase, float[,] values) { heights = (float[,])values.Clone(); }

		/// <summary>
		/// As in SetHeights, the offsets are ignored and the given array replaces the whole map,
		/// resolution included. Unity writes the block at the offset into a map of fixed
		/// resolution.
		/// </summary>
		public void SetAlphamaps(int x, int y, float[,,] map) { alphamaps = (float[,,])map.Clone(); }

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			float[,,] result = new float[height, width, alphamaps.GetLength(2)];
			for (int z = 0; z < height; z++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < alphamaps.GetLength(2); l++) result[z, i, l] = alphamaps[y + z, x + i, l];
			return result;
		}

		internal float Height(float nx, float nz)
		{
			int res = heights.GetLength(0);
			float fx = Mathf.Clamp01(nx) * (res - 1), fz = Mathf.Clamp01(nz) * (res - 1);
			int x0 = Math.Min((int)fx, res - 2), z0 = Math.Min((int)fz, res - 2);
			float tx = fx - x0, tz = fz - z0;
			float h = (heights[z0, x0] * (1 - tx) + heights[z0, x0 + 1] * tx) * (1 - tz) + (heights[z0 + 1, x0] * (1 - tx) + heights[z0 + 1, x0 + 1] * tx) * tz;
			return h * size.y;
		}
	}
}
