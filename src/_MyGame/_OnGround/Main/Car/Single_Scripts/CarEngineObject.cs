/*
 * Per-car engine state. Each Update picks a gear from wheel RPM, then sets engineRPM and the
 * torque to apply.
 */
using UnityEngine;
using System;

[Serializable]
public class CarEngineObject
{
	public float engineRPM;
	public float engineTorque;
	public int gearId = 0;
 
	/// <summary>
	/// Needs at least one ratio. The first loop pulls gearId below the top gear. The second climbs
	/// while engine RPM is under maxRPM, and the third drops while it is under minRPM. For example,
	/// with ratios {1,2,3}, wheelRPM 400, maxRPM 1000 and minRPM 700, starting from gear 2: down to
	/// 1, up to 2 (since 800 &lt; 1000), then stays, giving engineRPM 1200.
	/// </summary>
	public void AutoShiftGears(CarEngineData config,float wheelRPM)
	{
		while(gearId >= config.gearRatios.Length-1 && gearId > 0)
		{
			gearId--;
		}
		while(gearId < config.gearRatios.Length-1 && wheelRPM*config.gearRatios[gearId] < config.maxRPM)
		{
			gearId++;
		}
		while(gearId > 0 && wheelRPM*config.gearRatios[gearId] < config.minRPM)
		{
			gearId--;
		}
 
		engineRPM = wheelRPM*config.gearRatios[gearId];
	}
	public void Update(CarEngineData config,float motor,float wheelRPM)
	{
		AutoShiftGears(config,wheelRPM);
		// Torque is divided by the gear ratio. For example, motor 1, maxTorque 500 and ratio 2
		// give 250.
		engineTorque = motor*config.maxTorque/config.gearRatios[gearId];
	}
}
