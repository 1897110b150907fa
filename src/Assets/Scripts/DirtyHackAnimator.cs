using UnityEngine;

public class DirtyHackAnimator : MonoBehaviour {
	
	public GameObject target;
	
	// Update is called once per frame
	void Update () {
		renderer.material.color = target.renderer.material.color;
	
	}
}
