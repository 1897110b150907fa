using UnityEngine;

/// <summary>
/// Scales up an object with tween animation
/// </summary>
public class ScaleUpOnStart : MonoBehaviour {
	public float time = 0.5f;
	public float delay = 0;
	public iTween.EasingType function;
	
	// Use this for initialization
	public void Start () {
		ScaleUp();
	}
	
	private void ScaleUp() {
		Vector3 finalScale = transform.localScale;
		transform.localScale = new Vector3(float.Epsilon, float.Epsilon, float.Epsilon);
		iTween.scaleTo(gameObject, time, delay, finalScale, function);
		
	}
}
