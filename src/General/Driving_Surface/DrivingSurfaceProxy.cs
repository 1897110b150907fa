/*
 * Forwards surface queries from a collider's GameObject to the DrivingSurface that created the
 * proxy.
 */
using UnityEngine;

public class DrivingSurfaceProxy : DrivingSurface
{
	public DrivingSurface surface;

	/// <summary>
	/// Adds a new proxy on every call, so repeated calls on one collider stack components.
	/// </summary>
	public static void CreateProxy(Collider collider,DrivingSurface surf)
	{
		DrivingSurfaceProxy proxy = collider.gameObject.AddComponent<DrivingSurfaceProxy>();
		proxy.surface = surf;
	}
	public override Surface GetSurface (Vector3 point)
	{
		return surface.GetSurface(point);
	}
}
