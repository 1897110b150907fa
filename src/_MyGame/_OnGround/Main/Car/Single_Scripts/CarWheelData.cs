/*
 * Wheel friction curves and mass, with a deep copy and a blend.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class CarWheelData : ICloneable
{
	public CarWheelFrictionCurveData forwardFriction;
	public CarWheelFrictionCurveData sidewaysFriction;
	public float mass = 1;

	/// <summary>
	/// Both curves are cloned, so CarStatsConversionData can change stiffness on a copy without
	/// touching the prefab's data. Neither curve may be null.
	/// </summary>
	public object Clone ()
	{
		CarWheelData newData = this.MemberwiseClone () as CarWheelData;
		newData.forwardFriction = forwardFriction.Clone() as CarWheelFrictionCurveData;
		newData.sidewaysFriction = sidewaysFriction.Clone() as CarWheelFrictionCurveData;
		return newData;
	}
	public static CarWheelData Lerp(CarWheelData a,CarWheelData b,float t)
	{
		// Each curve and the mass are blended with t clamped to 0..1.
		CarWheelData ret = new CarWheelData();
		ret.forwardFriction = CarWheelFrictionCurveData.Lerp(a.forwardFriction,b.forwardFriction,t);
		ret.sidewaysFriction = CarWheelFrictionCurveData.Lerp(a.sidewaysFriction,b.sidewaysFriction,t);
		ret.mass = Mathf.Lerp(a.mass,b.mass,t);
		return ret;
	}
}
