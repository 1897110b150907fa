/*
 * Engine settings (torque, RPM band and gear ratios) with a shallow copy and a blend that handles
 * gear lists of different lengths.
 */
using UnityEngine;
using System;

[Serializable]
public class CarEngineData : ICloneable
{
	public float maxTorque = 500;
	public float maxRPM = 1000;
	public float minRPM = 700;
	public float[] gearRatios = new float[]{1.65f};

	/// <summary>
	/// MemberwiseClone shares the gearRatios array, so editing its elements through a clone also
	/// changes the source.
	/// </summary>
	public object Clone ()
	{
		return this.MemberwiseClone ();
	}
	public static CarEngineData Lerp(CarEngineData a,CarEngineData b,float t)
	{
		CarEngineData config = new CarEngineData();
		config.maxTorque = Mathf.Lerp(a.maxTorque,b.maxTorque,t);
		config.maxRPM = Mathf.Lerp(a.maxRPM,b.maxRPM,t);
		config.minRPM = Mathf.Lerp(a.minRPM,b.minRPM,t);
		
		// If both arrays are null, the result keeps the constructor's one-element default.
		// Otherwise gears past the shorter list are copied from the longer one. For example, a
		// {3,2} and b {2,1,0.5} at t 0.5 give {2.5,1.5,0.5}.
		if(a.gearRatios != null || b.gearRatios != null)
		{
			int aCount = a.gearRatios != null ? a.gearRatios.Length : 0;
			int bCount = b.gearRatios != null ? b.gearRatios.Length : 0;
			int thisCount = Mathf.Max(aCount,bCount);
			
			config.gearRatios = new float[thisCount];
			
			for(int i = 0; i < thisCount; i++)
			{
				if(i < aCount && i < bCount)
					config.gearRatios[i] = Mathf.Lerp(a.gearRatios[i],b.gearRatios[i],t);
				else if(i < aCount)
					config.gearRatios[i] = a.gearRatios[i];
				else if(i < bCount)
					config.gearRatios[i] = b.gearRatios[i];
			}
		}
		
		return config;
	}
}
