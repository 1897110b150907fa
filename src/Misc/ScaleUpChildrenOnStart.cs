using UnityEngine;

/// <summary>
/// Automatically grows any direct child GameObjects when the parent
/// object starts.
/// </summary>
public class ScaleUpChildrenOnStart : MonoBehaviour {
	public float time = 0.5f;
	public float delay = 0;
	public float delayEach;
	public iTween.EasingType function;
	
	public void Start() {
		
		float eachDelay = delay;
		
		// Grow each child
		for(int i=0; i<transform.GetChildCount(); i++) {
			
			// Skip if there are iTween scripts running on the object
			GameObject child = transform.GetChild(i).gameObject;
			if(iTween.tweenCount(child)>0) {
				continue;
			}
			
			// Tween in each child
			Vector3 finalScale = child.transform.localScale;
			child.transform.localScale = new Vector3(float.Epsilon, float.Epsilon, float.Epsilon);
			iTween.scaleTo(child, time, eachDelay, finalScale, function);
			eachDelay += delayEach;
		}
		
	}
}
