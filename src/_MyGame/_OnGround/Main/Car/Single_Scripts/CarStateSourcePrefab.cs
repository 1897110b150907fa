/*
 * Maps a CarStateType to one of three state prefabs. When stats are given, it returns a copy
 * adjusted by statsConverter.
 */
using UnityEngine;

public class CarStateSourcePrefab : MonoBehaviour
{
	public CarStatePrefab defaultState;
	public CarStatePrefab boostState;
	public CarStatePrefab handbrakeState;
	public CarStatsConversionData statsConverter;
 
	/// <summary>
	/// Returns the prefab's own data object, not a copy. An unmatched type or an empty slot yields
	/// null.
	/// </summary>
	public CarStateData GetState(CarStateType type)
	{
		switch(type)
		{
		case CarStateType.Default:
			if(defaultState != null)
				return defaultState.data;
			break;
		case CarStateType.Boost:
			if(boostState != null)
				return boostState.data;
			break;
		case CarStateType.Handbrake:
			if(handbrakeState != null)
				return handbrakeState.data;
			break;
		}
		return null;
	}
	/// <summary>
	/// Returns null when the base state is missing. Otherwise it returns a fresh clone, so callers
	/// may edit it.
	/// </summary>
	public CarStateData GetState(CarStateType type,CarStatsObject stats)
	{
		CarStateData state = GetState(type);
		if(state == null) return null;
 
		return statsConverter.CalcConfigData(state,stats);
	}
}
