/*
 * Full driving configuration for one car state: engine, wheels, steering, front and rear
 * suspension, speed limit, downforce, brakes, air control, boost and offroad values.
 * CarStatsConversionData clones it and adjusts the copy.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class CarStateData : ICloneable
{
	public CarStateType stateType;
	public CarEngineData engineConfig;
	public CarWheelData wheelConfig;
	public CarSteeringData steeringConfig;
	public CarSuspensionData frontSuspensionConfig;
	public CarSuspensionData rearSuspensionConfig;
	public float maxSpeed = 0;
	public Vector3 centerOfMass;
	public CarDownforceData[] downforces;
 
	public float brakeTorqueIdle = 100;
	public float brakeTorqueFull = 300;
	public float butteredToastForce;
 
	public float airSteerFactor = 15;
	public float airThrust;
 
	public float boostEfficiencyFactor = 1;
	public float boostMaxSpeed = 40;
	
	public float offroadFactor;
	
	/// <summary>
	/// All five nested configs must be non-null. Each is cloned in turn, so a copy can be edited
	/// without touching the source. The downforces array is new but holds the same element objects.
	/// </summary>
	public object Clone ()
	{
		CarStateData newData = this.MemberwiseClone () as CarStateData;
		newData.engineConfig = engineConfig.Clone() as CarEngineData;
		newData.wheelConfig = wheelConfig.Clone() as CarWheelData;
		newData.steeringConfig = steeringConfig.Clone() as CarSteeringData;
		newData.frontSuspensionConfig = frontSuspensionConfig.Clone() as CarSuspensionData;
		newData.rearSuspensionConfig = rearSuspensionConfig.Clone() as CarSuspensionData;
		if(downforces != null)
		{
			newData.downforces = new CarDownforceData[downforces.Length];
			for(int i = 0; i < downforces.Length; i++)
				newData.downforces[i] = downforces[i];
		}
		return newData;
	}
}
