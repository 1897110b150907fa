/*
 * Serializable counterpart of Unity's WheelFrictionCurve, with a copy and a blend.
 * CarStatsConversionData edits its stiffness.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class CarWheelFrictionCurveData : ICloneable
{
	public float asymptoteSlip = 2;
	public float asymptoteValue = 100;
	public float extremumSlip = 1;
	public float extremumValue = 200;
	public float stiffness = 1;

	/// <summary>
	/// Builds a new WheelFrictionCurve struct on each read. Later edits to these fields do not
	/// change a curve already returned.
	/// </summary>
	public WheelFrictionCurve Value
    {
		get
		{
            WheelFrictionCurve curve = new WheelFrictionCurve();
			curve.asymptoteSlip = asymptoteSlip;
			curve.asymptoteValue = asymptoteValue;
			curve.extremumSlip = extremumSlip;
			curve.extremumValue = extremumValue;
			curve.stiffness = stiffness;
			return curve;
		}
	}

	public object Clone ()
	{
		return this.MemberwiseClone ();
	}
	/// <summary>
	/// Every field uses the clamped Mathf.Lerp. For example, extremumValue 200 and 300 at t 0.5
	/// gives 250, and t 1.5 gives 300.
	/// </summary>
	public static CarWheelFrictionCurveData Lerp(CarWheelFrictionCurveData a,CarWheelFrictionCurveData b,float t)
	{
		CarWheelFrictionCurveData ret = new CarWheelFrictionCurveData();
		ret.asymptoteSlip = Mathf.Lerp(a.asymptoteSlip,b.asymptoteSlip,t);
		ret.asymptoteValue = Mathf.Lerp(a.asymptoteValue,b.asymptoteValue,t);
		ret.extremumSlip = Mathf.Lerp(a.extremumSlip,b.extremumSlip,t);
		ret.extremumValue = Mathf.Lerp(a.extremumValue,b.extremumValue,t);
		ret.stiffness = Mathf.Lerp(a.stiffness,b.stiffness,t);
		return ret;
	}
}
