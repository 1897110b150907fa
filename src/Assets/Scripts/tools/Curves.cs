/**
A class to calculate Hermite cubic curves.
***/
using UnityEngine;

public class Curves
{
	/**
	Given the start of a hermite curve at p0, the end of a hermite curve at p1, the tangent at the beginning as m0, tangent at the end as 
	
	m1, return the point at time t, for t between 0 and 1.
	***/
	public static Vector3 Hermite(Vector3 p0, Vector3 m0, Vector3 p1, Vector3 m1, float t)
	{
		float sq_t = t * t;
		float cube_t = sq_t * t;
		return p0 * (2 * cube_t - 3 * sq_t + 1) + m0 * (cube_t - 2 * sq_t + t) + p1 * (- 2 * cube_t + 3 * sq_t) + m1 * (cube_t - sq_t );
	}
	
	/**
	Given the start of a hermite curve at p0, the end of a hermite curve at p1, the tangent at the beginning as m0, tangent at the end as 
	
	m1, return the tangent at time t, for t between 0 and 1.
	***/
	public static Vector3 HermiteTangent(Vector3 p0, Vector3 m0, Vector3 p1, Vector3 m1, float t)
	{
		float sq_t = t * t;
		return p0 * (6 * sq_t - 6 * t) + m0 * (3 * sq_t - 4 * t + 1) + p1 * (- 6 * sq_t + 6 * t) + m1 * (3 * sq_t - 2 * t);
	}
}
