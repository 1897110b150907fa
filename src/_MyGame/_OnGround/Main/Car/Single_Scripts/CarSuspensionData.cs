/*
 * Suspension travel plus a nested spring, with a deep copy and a blend.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class CarSuspensionData : ICloneable
{
	public CarJointSpringData spring;
	public float suspensionDistance = 0.25f;

	public object Clone ()
	{
		// Also clones spring, so spring must not be null. Edits to the copy's spring leave the
		// source alone.
		CarSuspensionData newData = this.MemberwiseClone () as CarSuspensionData;
		newData.spring = spring.Clone() as CarJointSpringData;
		return newData;
	}
	public static CarSuspensionData Lerp(CarSuspensionData a,CarSuspensionData b,float t)
	{
		// The spring is blended through CarJointSpringData.Lerp, which builds its own new object.
		CarSuspensionData ret = new CarSuspensionData();
		ret.suspensionDistance = Mathf.Lerp(a.suspensionDistance,b.suspensionDistance,t);
		ret.spring = CarJointSpringData.Lerp(a.spring,b.spring,t);
		return ret;
	}
}
