/*
 * Serializable pair of vectors, basis and forceRatio, with a copy and a blend.
 */
using UnityEngine;
using System;

[Serializable]
public class CarDownforceData : ICloneable
{
	public Vector3 basis = Vector3.forward;
	public Vector3 forceRatio = Vector3.down*0.1f;
 
	public object Clone ()
	{
		return this.MemberwiseClone ();
	}
	/// <summary>
	/// Vector3.Lerp clamps t to 0..1. For example, a forceRatio of (0,-0.1,0) and (0,-0.3,0) at t
	/// 0.5 gives (0,-0.2,0).
	/// </summary>
	public static CarDownforceData Lerp(CarDownforceData a,CarDownforceData b,float t)
	{
		CarDownforceData ret = new CarDownforceData();
		ret.basis = Vector3.Lerp(a.basis,b.basis,t);
		ret.forceRatio = Vector3.Lerp(a.forceRatio,b.forceRatio,t);
		return ret;
	}
}
