/*
 * Serializable spring settings that convert to Unity's JointSpring, with a copy and a blend.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class CarJointSpringData : ICloneable
{
	public float spring = 5000;
	public float damper = 250;
	public float targetPosition;

	/// <summary>
	/// Builds a new JointSpring struct on each read. Changing the returned value does not write
	/// back to these fields.
	/// </summary>
	public JointSpring Value
    {
		get
		{
            JointSpring spring = new JointSpring();
			spring.damper = damper;
			spring.spring = this.spring;
			spring.targetPosition = targetPosition;
			return spring;
		}
	}

	public object Clone ()
	{
		return this.MemberwiseClone ();
	}
	/// <summary>
	/// Mathf.Lerp clamps t to 0..1. For example, spring 5000 and 7000 at t 0.25 gives 5500.
	/// </summary>
	public static CarJointSpringData Lerp(CarJointSpringData a,CarJointSpringData b,float t)
	{
		CarJointSpringData config = new CarJointSpringData();
		config.spring = Mathf.Lerp(a.spring,b.spring,t);
		config.damper = Mathf.Lerp(a.damper,b.damper,t);
		config.targetPosition = Mathf.Lerp(a.targetPosition,b.targetPosition,t);
		return config;
	}
}
