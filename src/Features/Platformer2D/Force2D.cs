/*
 * Keeps the object at the z depth it had at Awake, snapping z back each physics step whenever it
 * drifts.
 */
using UnityEngine;

[AddComponentMenu("Prototyping/Platformer/Force2D")]
public class Force2D : MonoBehaviour {

	private float depth;
	
	public void Awake()
	{
		depth = transform.position.z;
	}

	public void FixedUpdate()
	{				
		if(Mathf.Abs(transform.position.z - depth) > float.Epsilon)
		{
			transform.position += new Vector3(0,0, -(transform.position.z - depth));
		}		
	}

}
