/*
 * Turns car stats into changes on a cloned CarStateData. Each stat picks a point between a min and
 * a max per setting. That value is then added to, multiplied into or assigned over the base value.
 */
using UnityEngine;
using System;

[Serializable]
public class CarStatsConversionData
{
	public float minTopSpeed;
	public float maxTopSpeed = 30;
	public float minAccelTorque;
	public float maxAccelTorque = 100;
	public float minSidewaysGripRatio = -0.5f;
	public float maxSidewaysGripRatio;
	public float minForwardGripRatio = -0.5f;
	public float maxForwardGripRatio;
	public float minDriftTurnRatio;
	public float maxDriftTurnRatio = 2;
	public float minDriftForwardGripRatio = 0.5f;
	public float maxDriftForwardGripRatio = 1.5f;
	public float minBoostThrustRatio = 1;
	public float maxBoostThrustRatio = 10;
	public float minBoostEfficiecyRatio;
	public float maxBoostEfficiecyRatio = 1;
	public float minBoostMaxSpeed = 40;
	public float maxBoostMaxSpeed = 50;
	public float minGripOffroadFactor;
	public float maxGripOffroadFactor = 0.5f;
 
	/// <summary>
	/// Unlike Mathf.Lerp, t is not clamped. For example, 0 to 30 at t 1.2 gives 36.
	/// </summary>
	float LerpUnclamped(float from,float to,float t)
	{
		return from + (to - from)*t;
	}
 
	public CarStateData CalcConfigData(CarStateData baseData,CarStatsObject stats)
	{
		// Works on a clone, so the base data on the prefab stays unchanged.
		CarStateData ret = (CarStateData)baseData.Clone();
 
		ret.maxSpeed += LerpUnclamped(minTopSpeed,maxTopSpeed,stats.topSpeed);
		ret.engineConfig.maxTorque += LerpUnclamped(minAccelTorque,maxAccelTorque,stats.acceleration);
 
		ret.wheelConfig.sidewaysFriction.stiffness += LerpUnclamped(minSidewaysGripRatio,maxSidewaysGripRatio,stats.grip);
		ret.wheelConfig.forwardFriction.stiffness += LerpUnclamped(minForwardGripRatio,maxForwardGripRatio,stats.grip);
		// Only offroadFactor uses the clamped Mathf.Lerp. Like boostMaxSpeed below, it replaces
		// the base value instead of adding to it.
		ret.offroadFactor = Mathf.Lerp(minGripOffroadFactor,maxGripOffroadFactor,stats.grip);
 
		ret.airSteerFactor += LerpUnclamped(minDriftTurnRatio,maxDriftTurnRatio,stats.drift);
 
		// airThrust is scaled, not offset. With boostSpeed 0 the ratio is minBoostThrustRatio,
		// default 1, which leaves it unchanged.
		ret.airThrust *= LerpUnclamped(minBoostThrustRatio,maxBoostThrustRatio,stats.boostSpeed);
		ret.boostEfficiencyFactor += LerpUnclamped(minBoostEfficiecyRatio,maxBoostEfficiecyRatio,stats.boostEffiency);
		ret.boostMaxSpeed = LerpUnclamped(minBoostMaxSpeed,maxBoostMaxSpeed,stats.boostSpeed);
 
		// This runs after the additive grip change, so the drift ratio multiplies the already
		// adjusted stiffness. With defaults, base 1 and grip 0 give 0.5, and drift 0 then gives
		// 0.5 times 0.5 = 0.25.
		if(ret.stateType == CarStateType.Handbrake)
			ret.wheelConfig.forwardFriction.stiffness *= LerpUnclamped(minDriftForwardGripRatio,maxDriftForwardGripRatio,stats.drift);
 
		return ret;
	}
}
