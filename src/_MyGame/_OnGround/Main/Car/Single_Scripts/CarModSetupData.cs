/*
 * Combines up to three mod slots into one CarStatsObject. Mods of the same type share one total
 * effect ratio, chosen by how many mods of that type are fitted.
 */
using UnityEngine;
using System;

[Serializable]
public class CarModSetupData
{
	public CarModPrefab frontMod;
	public CarModPrefab middleMod;
	public CarModPrefab backMod;
 
	/// <summary>
	/// Always returns three entries in front, middle, back order. An empty slot gives null.
	/// </summary>
	public CarModData[] Mods
	{
		get
		{
			return new CarModData[]{
				GetModData(frontMod),
				GetModData(middleMod),
				GetModData(backMod)
			};
		}
	}
 
	public float singleModRatio = 0.5f;
	public float doubleModRatio = 0.75f;
	public float trippleModRatio = 1;
	public float[] ModEffectRatios
	{
		get
		{
			return new float[]{
				singleModRatio,
				doubleModRatio,
				trippleModRatio
			};
		}
	}
 
	static CarModData GetModData(CarModPrefab modPrefab)
	{
		if(modPrefab == null) return null;
		return modPrefab.data;
	}
 
	CarStatsObject statsDebug;
 
	int GetModTypeCount(CarModData.Type type)
	{
		int sum = 0;
		foreach(CarModData mod in Mods)
			if(mod != null && mod.modType == type)
				sum++;
		return sum;
	}
 
	public CarStatsObject CalcStats()
	{
		CarStatsObject stats = new CarStatsObject();
		CarModData[] mods = Mods;
		float[] effects = ModEffectRatios;
 
		for(int i = 0; i < mods.Length; i++)
		{
			if(mods[i] == null) continue;
			if(i >= effects.Length) continue;
 
			// sameTypeCount is at least 1, because the mod counts itself. For example, with two
			// Power mods and one Boost, each Power adds modStats times 0.75/2 = 0.375, and the
			// Boost adds modStats times 0.5/1 = 0.5.
			int sameTypeCount = GetModTypeCount(mods[i].modType);
			float effectToUse = effects[sameTypeCount - 1];
			stats += mods[i].modStats*(effectToUse/sameTypeCount);
		}
 
		statsDebug = stats;
 
		return stats;
	}
}
