/*
 * Describes one car mod: its stat bonus, its Type and two prefab references.
 */
using UnityEngine;
using System;

[Serializable]
public class CarModData
{
	public CarStatsObject modStats;
	public Type modType;
	public GameObject modelPrefab;
	public GameObject specialPrefab;
 
	public enum Type
	{
		Boost,
		Power,
		Handling
	}
}
