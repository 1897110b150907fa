/*
 * Steering angle limits, with a copy and a blend.
 */
using UnityEngine;
using System;

[Serializable]
public class CarSteeringData : ICloneable
{
	public float maxSteerAngle = 45;
	public float minSteerAngle = 10;

	/// <summary>
	/// t 0 gives maxSteerAngle and t 1 gives minSteerAngle, with t clamped between. The defaults at
	/// t 0.5 give 27.5.
	/// </summary>
	public float GetSteerAngle(float t)
	{
		return Mathf.Lerp(maxSteerAngle,minSteerAngle,t);
	}
 
	public object Clone ()
	{
		return this.MemberwiseClone ();
	}
	public static CarSteeringData Lerp(CarSteeringData a,CarSteeringData b,float t)
	{
		CarSteeringData ret = new CarSteeringData();	
		ret.maxSteerAngle = Mathf.Lerp(a.maxSteerAngle,b.maxSteerAngle,t);
		ret.minSteerAngle = Mathf.Lerp(a.minSteerAngle,b.minSteerAngle,t);
		return ret;
	}
}
