/*
 * Tweens or sets the local scale of the target object, or of this object when no target is set,
 * using iTween. Every entry point replaces a near-zero scale with float.Epsilon on each axis.
 */
using UnityEngine;


/// <summary>
/// Scales to a specified size
/// </summary>
public class ScaleTo : MonoBehaviour {
	public float time = 0.5f;
	public float delay = 0;
	public float randomDelay = 0;
	public GameObject target;
	public iTween.EasingType function;
	
	public void DoScaleTo(Vector3 scale) {
		
		// Never scale to exactly zero
		if(scale.magnitude<float.Epsilon) {
			scale.x = float.Epsilon;
			scale.y = float.Epsilon;
			scale.z = float.Epsilon;
		}
		
		// Tween the object
		GameObject go =target!=null?target:gameObject;
		// The start delay is the fixed delay plus a random share of randomDelay; for example,
		// delay 0.2 and randomDelay 0.3 give a delay between 0.2 and 0.5 seconds.
		iTween.scaleTo(go, time, delay + randomDelay*Random.value, scale, function);
	}
	
	public void SetScaleInstant(Vector3 scale) {
		if(scale.magnitude<float.Epsilon) {
			scale.x = float.Epsilon;
			scale.y = float.Epsilon;
			scale.z = float.Epsilon;
		}
		GameObject go =target!=null?target:gameObject;
		if(go!=null) {
			go.transform.localScale = scale;
		}
	}
	
	public void DoScaleFromZeroTo(Vector3 scale) {
		
		// Never scale to exactly zero
		if(scale.magnitude<float.Epsilon) {
			scale.x = float.Epsilon;
			scale.y = float.Epsilon;
			scale.z = float.Epsilon;
		}
		
		// Tween the object
		GameObject go =target!=null?target:gameObject;
		go.transform.localScale = Vector3.zero;
		iTween.scaleTo(go, time, delay + randomDelay*Random.value, scale, function);
	}
}
