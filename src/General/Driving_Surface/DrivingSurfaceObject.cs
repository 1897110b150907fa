/*
 * At Awake, adds a proxy component to the GameObject of every collider under this object,
 * including its own. A query through any of those colliders then reaches GetSurface, which ignores
 * the point and returns the default surface, or null when none is set.
 */
using UnityEngine;

public class DrivingSurfaceObject : DrivingSurface
{
	public DrivingSurfaceConfigPrefab defaultSurface;
	
	public void Awake()
	{
		Collider[] childColliders = GetComponentsInChildren<Collider>();
		foreach(Collider coll in childColliders)
			DrivingSurfaceProxy.CreateProxy(coll,this);
	}
	public override Surface GetSurface (Vector3 point)
	{
		return defaultSurface != null ? defaultSurface.surface : null;
	}
	public Surface GetDefaultSurface()
	{
		return defaultSurface != null ? defaultSurface.surface : null;
	}
}
