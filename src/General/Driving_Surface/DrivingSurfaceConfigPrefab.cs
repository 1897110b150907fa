/*
 * Holds one surface setting on a prefab for DrivingSurfaceObject to return.
 */
using UnityEngine;

public class DrivingSurfaceConfigPrefab : MonoBehaviour {
	public DrivingSurface.Surface surface;
}
