/*
 * Builds the car from its generator options, applies state data derived from the mods' stats to
 * the wheel colliders and rigidbody, and attaches mod visuals to the generator's mod nodes. Awake
 * generates the car, takes the generator's wheel lists and applies the default state. Start then
 * instantiates the mod visuals. Outside play mode, Update reapplies the default state every frame
 * so edits show in the editor.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class CarSetupBehaviour : MonoBehaviour
{
	public CarModSetupData mods;
	public CarStateSourcePrefab stateSource;
	public Rigidbody mainBody;
	public CarGenerate genOptions;
	public float wheelRadius = 0.5f;
	public float mass = 1600;

	public List<WheelCollider> frontWheelColliders = new List<WheelCollider>();
	public List<WheelCollider> rearWheelColliders = new List<WheelCollider>();
	
	public List<GameObject> frontWheelInstances = new List<GameObject>();
	public List<GameObject> rearWheelInstances = new List<GameObject>();
	
	List<GameObject> modInstances = new List<GameObject>();
 
	public void Awake()
	{
		// Generation has to run first, because the collider and instance lists read next come from
		// the generator.
		genOptions.Generate(transform);
 
		frontWheelColliders = genOptions.FrontWheelColliders;
		rearWheelColliders = genOptions.RearWheelColliders;
		frontWheelInstances = genOptions.FrontWheelInstances;
		rearWheelInstances = genOptions.RearWheelInstances;
		
		// A null state, which GetState returns when the state source is incomplete, is ignored by
		// UpdateStateChanges.
		UpdateStateChanges(GetState(CarStateType.Default));
	}
	public void Start()
	{
		RebuildModVisuals();
	}
	//called whenever mod changes.
	public void RebuildModVisuals()
	{
		// Entries can be null, because the Add helpers return null when a mod, node or prefab is
		// missing.
		foreach(GameObject instance in modInstances)
			if(instance != null)
				GameObject.Destroy(instance);
		
		modInstances.Clear();
		
		// Each slot adds three entries: the special prefab on the left node only, and the model on
		// both the left and right nodes. A rebuild therefore always stores nine entries, some of
		// them possibly null.
		modInstances.Add(AddModSpecial(mods.frontMod,genOptions.FrontModNodeLeft));
		modInstances.Add(AddModModel(mods.frontMod,genOptions.FrontModNodeLeft));
		modInstances.Add(AddModModel(mods.frontMod,genOptions.FrontModNodeRight));
		
		modInstances.Add(AddModSpecial(mods.middleMod,genOptions.MiddleModNodeLeft));
		modInstances.Add(AddModModel(mods.middleMod,genOptions.MiddleModNodeLeft));
		modInstances.Add(AddModModel(mods.middleMod,genOptions.MiddleModNodeRight));
		
		modInstances.Add(AddModSpecial(mods.backMod,genOptions.BackModNodeLeft));
		modInstances.Add(AddModModel(mods.backMod,genOptions.BackModNodeLeft));
		modInstances.Add(AddModModel(mods.backMod,genOptions.BackModNodeRight));
	}
	public static GameObject AddModSpecial(CarModPrefab sourceMod,Transform parentNode)
	{
		if(sourceMod == null) return null;
		if(parentNode == null) return null;
		if(sourceMod.data == null) return null;
		if(sourceMod.data.specialPrefab == null) return null;
		
		GameObject source = sourceMod.data.specialPrefab;
		GameObject obj = (GameObject) GameObject.Instantiate(source);
		// After parenting, the prefab's own local position, rotation and scale are copied, so the
		// instance sits at that offset relative to the node.
		obj.transform.parent = parentNode;
		obj.transform.localPosition = source.transform.localPosition;
		obj.transform.localRotation = source.transform.localRotation;
		obj.transform.localScale = source.transform.localScale;
		return obj;
	}
	static GameObject AddModModel(CarModPrefab sourceMod,Transform parentNode)
	{
		if(sourceMod == null) return null;
		if(parentNode == null) return null;
		if(sourceMod.data == null) return null;
		if(sourceMod.data.modelPrefab == null) return null;
		
		GameObject source = sourceMod.data.modelPrefab;
		GameObject obj = (GameObject) GameObject.Instantiate(source);
		obj.transform.parent = parentNode;
		obj.transform.localPosition = source.transform.localPosition;
		obj.transform.localRotation = source.transform.localRotation;
		obj.transform.localScale = source.transform.localScale;
		return obj;
	}
	static void Awake_ExtractWheelColliders(List<GameObject> fromInstances, List<WheelCollider> toList)
	{
		// Children without a WheelCollider are skipped, and found colliders are appended to
		// whatever the list already holds.
		foreach(GameObject child in fromInstances)
		{
			WheelCollider wheelColl = child.GetComponent<WheelCollider>();
			if(wheelColl) toList.Add(wheelColl);
		}
	}
 
	//DEBUG LINES
	public void OnDrawGizmos()
	{
		if(genOptions != null && !Application.isPlaying)
			genOptions.OnDrawGizmos(this.transform);
	}
 
 
	//assembles the final result!
	public CarStateData GetState(CarStateType type)
	{
		CarStatsObject stats = mods.CalcStats();
		return GetState(type,stats);
	}
	public CarStateData GetState(CarStateType type,CarStatsObject stats)
	{
		// Returns null when the state source or its default state data is missing.
		if(stateSource == null) return null;
		if(stateSource.defaultState == null) return null;
		if(stateSource.defaultState.data == null) return null;
 
		CarStateData state = stateSource.GetState(type);
		return stateSource.statsConverter.CalcConfigData(state,stats);
	}
 
	//called whenever the car has latest stats& state. updates all rigidbodies.
	void UpdateWheel(WheelCollider wheel,CarWheelData wheelConfig,CarSuspensionData suspensionConfig)
	{
		wheel.radius = wheelRadius;
		wheel.sidewaysFriction = wheelConfig.sidewaysFriction.Value;
		wheel.forwardFriction = wheelConfig.forwardFriction.Value;
		wheel.mass = wheelConfig.mass;
		wheel.suspensionDistance = suspensionConfig.suspensionDistance;
		wheel.suspensionSpring = suspensionConfig.spring.Value;
		
		if(Application.isPlaying)
		{
			WheelHit hit = new WheelHit();
			// The grip multiplier is applied only while the wheel touches the active terrain. With
			// other ground or no contact, the friction stays as set from the config.
			if(wheel.GetGroundHit(out hit) && Terrain.activeTerrain != null && hit.collider.gameObject == Terrain.activeTerrain.gameObject)
			{
				DrivingSurface.Surface surf = DrivingSurface.GetSurface(hit.collider,hit.point);
				
				// A terrain without a DrivingSurface component gives a null surface and a
				// multiplier of 1. A multiplier of 0.5, for example, halves the sideways
				// stiffness.
				float mul = surf != null ? surf.sidewaysGripMultiplier : 1;
				WheelFrictionCurve forwardFriction = wheel.forwardFriction;
				WheelFrictionCurve sidewaysFriction = wheel.sidewaysFriction;
				forwardFriction.stiffness *= mul;
				sidewaysFriction.stiffness *= mul;
				wheel.sidewaysFriction = sidewaysFriction;
			}
		}
	}
	public void UpdateStateChanges(CarStateData state)
	{
		if(state != null)
		{
			foreach(WheelCollider wheel in frontWheelColliders)
				UpdateWheel(wheel,state.wheelConfig,state.frontSuspensionConfig);
			
			foreach(WheelCollider wheel in rearWheelColliders)
				UpdateWheel(wheel,state.wheelConfig,state.rearSuspensionConfig);
			
			mainBody.centerOfMass = state.centerOfMass;
			// Mass is clamped to at least float.Epsilon, so a mass of 0 becomes float.Epsilon
			// while 1600 stays 1600.
			mainBody.mass = mass > float.Epsilon ? mass : float.Epsilon;
		}
	}
 
	public void Update()
	{
		// State is reapplied here only in edit mode; during play, Update does nothing.
		if(!Application.isPlaying)
			UpdateStateChanges(GetState(CarStateType.Default));
	}
}
