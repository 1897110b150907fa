using UnityEngine;

/// <summary>
/// A driving surface component. 
/// 
/// Driving surfaces have a multiplier for both sideways grip (sidewaysGripMultiplier) 
/// and speed (topSpeedMultiplier).
/// </summary>
public abstract class DrivingSurface : MonoBehaviour {
	[System.Serializable]
	public class Surface
	{
		/// <summary>
		/// A value of 1 leaves stiffness unchanged; 0.5 halves it.
		/// </summary>
		public float sidewaysGripMultiplier = 1;
		public float topSpeedMultiplier = 1;
		public GameObject slipEffectPrefab;
	}
	public virtual Surface GetSurface(Vector3 point)
	{
		Debug.Log("wtf?");
		return null; 
	}
	/// <summary>
	/// Returns null when the collider has no DrivingSurface; UpdateWheel then falls back to a
	/// multiplier of 1.
	/// </summary>
	public static Surface GetSurface(Collider fromCollider,Vector3 atPoint)
	{
		DrivingSurface surface = fromCollider.GetComponent<DrivingSurface>();
		return surface == null ? null : surface.GetSurface(atPoint);
	}
}
