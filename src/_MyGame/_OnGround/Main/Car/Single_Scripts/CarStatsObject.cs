/*
 * Six car stats with componentwise addition and scaling, used to sum weighted mod bonuses.
 */
using UnityEngine;
using System;

[Serializable]
public class CarStatsObject
{
	public float topSpeed = 0;
	public float acceleration = 0;
	public float grip = 0;
	public float drift = 0;
	public float boostEffiency = 0;
	public float boostSpeed = 0;
 
	/// <summary>
	/// Both operators return a new object and leave their operands unchanged. A null operand
	/// throws.
	/// </summary>
	public static CarStatsObject operator +(CarStatsObject a,CarStatsObject b)
	{
		CarStatsObject ret = new CarStatsObject();
		ret.topSpeed = a.topSpeed + b.topSpeed;
		ret.acceleration = a.acceleration + b.acceleration;
		ret.grip = a.grip + b.grip;
		ret.drift = a.drift + b.drift;
		ret.boostEffiency = a.boostEffiency + b.boostEffiency;
		ret.boostSpeed = a.boostSpeed + b.boostSpeed;
		return ret;
	}
	/// <summary>
	/// For example, scaling by 0.375 turns a grip of 2 into 0.75.
	/// </summary>
	public static CarStatsObject operator *(CarStatsObject a,float b)
	{
		CarStatsObject ret = new CarStatsObject();
		ret.topSpeed = a.topSpeed * b;
		ret.acceleration = a.acceleration * b;
		ret.grip = a.grip * b;
		ret.drift = a.drift * b;
		ret.boostEffiency = a.boostEffiency * b;
		ret.boostSpeed = a.boostSpeed * b;
		return ret;
	}
}
