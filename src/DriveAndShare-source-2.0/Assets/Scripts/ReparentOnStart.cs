/*
 * In Start, reparents this object under target, or to the scene root when target is unset.
 */
using UnityEngine;

public class ReparentOnStart : MonoBehaviour {
    public Transform target;
    
	public void Start () {
        transform.parent = target;
	}
}
