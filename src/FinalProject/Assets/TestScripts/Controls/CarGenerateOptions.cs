/*
 * Holds inspector-serialized car generation settings: body prefab, mod node names, wheel prefab
 * and placements, boost effect and physics material. A MonoBehaviour wrapper lets these settings
 * live on a prefab. CarGenerate builds a car under a given transform from those settings. It
 * spawns the body, mirrored wheel pairs with separate collider objects and the boost emitter, then
 * searches the hierarchy for the mod nodes and gives every collider the physics material. Visual
 * wheels and their colliders are added to index-aligned front and rear lists, which the accessors
 * expose. OnDrawGizmos previews the same placements using the formulas that generation uses.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lets the options be stored as a component on a prefab; CarGenerate reads them through its data
/// field.
/// </summary>
public class CarGenerateOptionsPrefab : MonoBehaviour
{
	public CarGenerateOptions data;
};

[System.Serializable]
public class CarGenerateOptions
{
	public GameObject bodyPrefab = null;
	[System.Serializable]
	public class ModNodeNames
	{
	    public string frontModNodeLeftName;
	    public string middleModNodeLeftName;
		public string backModNodeLeftName;
	    public string frontModNodeRightName;
	    public string middleModNodeRightName;
		public string backModNodeRightName;
	}
	public ModNodeNames modNodes;
	
	public GameObject wheelPrefab = null;
	public GameObject wheelSlipPrefab = null;

	/// <summary>
	/// Gap between the car origin and the bottom of each wheel; a wheel's centre height is this
	/// plus its radius.
	/// </summary>
	public float wheelPlacmentVertical = 0.2f;
	/// <summary>
	/// Each wheel sits at plus or minus this value on the x axis, so the two wheels of a pair are
	/// twice this apart.
	/// </summary>
	public float wheelSeparation = 1;
	
	[System.Serializable]	
	public class WheelPlacement
	{
		/// <summary>
		/// Offset along the car's length (local z). The radius sets both the gizmo sphere and the
		/// uniform scale of the wheel instance.
		/// </summary>
		public float position = 0;
		public float radius = 0;
	}
	public WheelPlacement[] frontWheelPlacements;	
	public WheelPlacement[] rearWheelPlacements;

	public ParticleEmitter boostPfxPrefab = null;
	public Vector3 boostPfxPosition;

	public PhysicMaterial physicsMaterial = null;
};

[System.Serializable]
public class CarGenerate
{
	public CarGenerateOptionsPrefab options = null;
	
	private ParticleEmitter boostPfxInstance = null;

	// Body
	private GameObject body = null;
	private Transform frontModNodeLeft = null;
	private Transform middleModNodeLeft = null;
	private Transform backModNodeLeft = null;
	private Transform frontModNodeRight = null;
	private Transform middleModNodeRight = null;
	private Transform backModNodeRight = null;

	// Wheels
	private List<GameObject> frontWheelInstances = new List<GameObject>();
	private List<GameObject> rearWheelInstances = new List<GameObject>();
	private List<WheelCollider> frontWheelColliders = new List<WheelCollider>();
	private List<WheelCollider> rearWheelColliders = new List<WheelCollider>();
	
	// Accessors
	public List<GameObject> FrontWheelInstances { get { return frontWheelInstances; } }
	public List<GameObject> RearWheelInstances { get { return rearWheelInstances; } }
	public List<WheelCollider> FrontWheelColliders { get { return frontWheelColliders; } }
	public List<WheelCollider> RearWheelColliders { get { return rearWheelColliders; } }
	public ParticleEmitter BoostPfxInstance { get { return boostPfxInstance; } }
	public Transform FrontModNodeLeft { get { return frontModNodeLeft; } }
	public Transform MiddleModNodeLeft { get { return middleModNodeLeft; } }
	public Transform BackModNodeLeft { get { return backModNodeLeft; } }
	public Transform FrontModNodeRight { get { return frontModNodeRight; } }
	public Transform MiddleModNodeRight { get { return middleModNodeRight; } }
	public Transform BackModNodeRight { get { return backModNodeRight; } }
	
	// Draw placement Gizmos
	public void OnDrawGizmos(Transform transform)
	{
		if(options == null)
			return;
		
		Gizmos.matrix = transform.localToWorldMatrix;
		
		if(options.data.boostPfxPrefab != null)
		{
			Gizmos.DrawWireCube(options.data.boostPfxPosition, Vector3.one);
		}
		
		// Starting from a zero-size box at the origin means the drawn box always contains the
		// car's local origin.
		var bounds = new Bounds(Vector3.zero, Vector3.zero);
		if(options.data.bodyPrefab != null)
		{			
			var colliders = transform.GetComponentsInChildren<Collider>();
			foreach(var c in colliders)
			{
				// Each collider's world-space min and max corners are converted into local space
				// before the box is expanded.
				bounds.SetMinMax(Vector3.Min(bounds.min, transform.InverseTransformPoint(c.bounds.min)),
								Vector3.Max(bounds.max, transform.InverseTransformPoint(c.bounds.max)));
			}
			Gizmos.DrawWireCube(bounds.center, bounds.size);
		}
		
		OnDrawGizmos_WheelPlacements(options.data.rearWheelPlacements);		
		OnDrawGizmos_WheelPlacements(options.data.frontWheelPlacements);
	}
	
	void OnDrawGizmos_WheelPlacements(CarGenerateOptions.WheelPlacement[] placements)
	{
		if(placements != null)
		{
			foreach(var placement in placements)
			{
				// Uses the same position formula as GenWheelPlacement, so the preview matches the
				// generated wheels.
				Vector3 pos = new Vector3(options.data.wheelSeparation, options.data.wheelPlacmentVertical + placement.radius, placement.position);
				Vector3 antipos = new Vector3(-options.data.wheelSeparation, options.data.wheelPlacmentVertical + placement.radius, placement.position);		
				
				Gizmos.DrawWireSphere(pos, placement.radius);
				Gizmos.DrawWireSphere(antipos, placement.radius);
			}
		}
	}
	
	// Actually generates the prefab instances and additional runtime stuffs.
	public void Generate(Transform transform)
	{
		// Mod nodes and wheel bones are searched after the body is spawned so its children can be
		// found. The material step comes last so it also reaches the wheel colliders created here.
		GenBody(transform);
		GenWheels(transform);
		GenBoostEffect(transform);
		Generate_FindModNodes(transform);
		Generate_ApplyPhysicsMaterial(transform);
	}
	
	void Generate_ApplyPhysicsMaterial(Transform transform)
	{
		if(options.data.physicsMaterial != null)
		{
			Collider[] colliders = transform.GetComponentsInChildren<Collider>();
			foreach(var collider in colliders)
			{
				collider.material = options.data.physicsMaterial;
			}
		}
	}
	
	void Generate_FindModNodes(Transform transform)
	{
		// Searches the whole hierarchy under the transform, not only the body, and runs only if a
		// body was spawned; nodes that are not found stay null.
		if(body != null)
		{
			frontModNodeLeft = FindChildTransform(options.data.modNodes.frontModNodeLeftName, transform);
			middleModNodeLeft = FindChildTransform(options.data.modNodes.middleModNodeLeftName, transform);
			backModNodeLeft = FindChildTransform(options.data.modNodes.backModNodeLeftName, transform);
			frontModNodeRight = FindChildTransform(options.data.modNodes.frontModNodeRightName, transform);
			middleModNodeRight = FindChildTransform(options.data.modNodes.middleModNodeRightName, transform);
			backModNodeRight = FindChildTransform(options.data.modNodes.backModNodeRightName, transform);
		}
	}
	
	/// <summary>
	/// Checks all direct children by name first, then recurses into each child in order, returning
	/// the first match or null.
	/// </summary>
	static Transform FindChildTransform(string name, Transform parent)
	{
		var childCount = parent.GetChildCount();
		for(var i = 0; i < childCount; ++i)
		{
			var child = parent.GetChild(i);
			if(child.name == name)
			{
				return child;
			}
		}
		
		for(var i = 0; i < childCount; ++i)
		{
			var find = FindChildTransform(name, parent.GetChild(i));
			if(find != null)
			{
				return find;
			}
		}
		return null;
	}
	
	void GenBoostEffect(Transform transform)
	{
		if(options.data.boostPfxPrefab != null)
		{
			boostPfxInstance = (ParticleEmitter)Object.Instantiate(options.data.boostPfxPrefab);
			boostPfxInstance.transform.parent = transform;
			boostPfxInstance.transform.localPosition = options.data.boostPfxPosition;
			boostPfxInstance.transform.localRotation = Quaternion.identity;
		}
	}

	void GenBody(Transform transform)
	{
		if(options.data.bodyPrefab == null)
			return;

		// Placed at the car's origin with no rotation.
		body = (GameObject)Object.Instantiate(options.data.bodyPrefab);
		if(body != null && transform != null)
		{
			body.transform.parent = transform;
			body.transform.localPosition = Vector3.zero;
			body.transform.localRotation = Quaternion.identity;
		}
	}

	void GenWheels(Transform transform)
	{
		if(options.data.wheelPrefab == null)
			return;
		
		foreach(var wheel in options.data.frontWheelPlacements)
		{
			GenWheelPlacement(wheel, transform, false);
		}
		foreach(var wheel in options.data.rearWheelPlacements)
		{
			GenWheelPlacement(wheel, transform, true);
		}
	}

	void GenWheelPlacement(CarGenerateOptions.WheelPlacement wheelPlacement, Transform transform, bool isBackWheel)
	{	
		Vector3 pos = new Vector3(options.data.wheelSeparation, options.data.wheelPlacmentVertical + wheelPlacement.radius, wheelPlacement.position);
		Vector3 antipos = new Vector3(-options.data.wheelSeparation, options.data.wheelPlacmentVertical + wheelPlacement.radius, wheelPlacement.position);
		
		// The negative x scale mirrors the left wheel's mesh relative to the right one.
		Vector3 scale = new Vector3(wheelPlacement.radius, wheelPlacement.radius, wheelPlacement.radius);
		Vector3 antiscale = new Vector3(-wheelPlacement.radius, wheelPlacement.radius, wheelPlacement.radius);

		GenWheel(transform, pos, scale, isBackWheel, true);
		GenWheel(transform, antipos, antiscale, isBackWheel, false);
	}
	
	void GenWheel(Transform transform, Vector3 pos, Vector3 scale, bool isBackWheel, bool isRightWheel)
	{
		var instance = (GameObject)Object.Instantiate(options.data.wheelPrefab);
		// The collider lives on its own unscaled object at the same position, so the radius scale
		// and mirroring of the visual wheel do not apply to it.
		var colliderObj = new GameObject();

		
		
		if(instance != null && transform != null)
		{
			instance.transform.parent = transform;
			instance.transform.localPosition = pos;
			instance.transform.localScale = scale;
			instance.transform.localRotation = Quaternion.identity;
			
			colliderObj.transform.parent = transform;
			colliderObj.transform.localPosition = pos;
			colliderObj.transform.localRotation = Quaternion.identity;
			
			var collider = colliderObj.AddComponent<WheelCollider>();
			if(isBackWheel)
			{
				rearWheelInstances.Add(instance);
				rearWheelColliders.Add(collider);
			}
			else
			{
				frontWheelInstances.Add(instance);
				frontWheelColliders.Add(collider);
			}
			
			instance.AddComponent("WheelAlignment_Script");
			instance.SendMessage("SetWheelCollider", collider);
			
			if(options.data.wheelSlipPrefab)
			{
				instance.SendMessage("SetSlipPrefab", options.data.wheelSlipPrefab);
			}
			
			// Builds names such as B_Wheel_R_R for the rear right wheel and B_Wheel_F_L for the
			// front left; when no bone matches, the wheel gets no bone or side message.
			string boneName = "B_Wheel_";
			if(isBackWheel)
				boneName += "R_";
			else
				boneName += "F_";
			
			if(isRightWheel)
				boneName += "R";
			else
				boneName += "L";
			var bone = FindChildTransform(boneName, transform);
			if(bone != null)
			{
				instance.SendMessage("SetWheelBone", bone);
				instance.SendMessage("SetIsRightWheel", isRightWheel);
			}
		}
	}
};
