using UnityEngine;

/// <summary>
/// ScaleUpOnEnable.cs - scales up the host when it is enabled
/// </summary>
public class ScaleUpOnEnable : MonoBehaviour {
	
	public float time = 0.5f;
	public float delay = 0;
	public iTween.EasingType function;
	
	private Vector3 finalScale;
	
	public void Awake() {
		// Awake captures the authored scale once, before OnEnable shrinks it, so every re-enable
		// grows back to the same size.
		finalScale = transform.localScale;
	}
	
	public void OnEnable() {
		ScaleUp();
	}
	
	private void ScaleUp() {
		transform.localScale = new Vector3(float.Epsilon, float.Epsilon, float.Epsilon);
		iTween.scaleTo(gameObject, time, delay, finalScale, function);
		
	}
}
