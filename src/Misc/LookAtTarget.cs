using UnityEngine;

public class LookAtTarget : MonoBehaviour {
	public Transform target;

	// Use this for initialization
	void Start () {
		
		// Protect the transform in the child object by moving out of the parent
		if(target!=null && target.parent==transform) {
			// Unparenting stops the target from turning with this object as it looks at it.
			target.parent = transform.parent;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(target!=null) {
			transform.LookAt(target.position);
		}
	}
}
