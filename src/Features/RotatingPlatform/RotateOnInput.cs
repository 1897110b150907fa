/*
 * Turns the object by a fixed angle when the forward or reverse key is pressed or a rotate method
 * is called, tweening toward an accumulated target rotation. Each turn disables the component for
 * inputIgnoreTime, which stops Update from reading keys; the coroutine still runs and re-enables
 * it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prototyping/Movement/Rotation/RotateOnInput")]
public class RotateOnInput : MonoBehaviour
{
	public float angle = 90.0f;
	public float rotateTime = 0.5F;
	public float inputIgnoreTime = 0.5F;
	
	public iTween.EasingType function = iTween.EasingType.easeInOutSine;

	public KeyCode forward;
	public KeyCode reverse;
	
	private Quaternion target;

	public void Awake()
	{
		target = transform.localRotation;
	}

	public void Update()
	{
		if(Input.GetKeyDown(forward))
		{
			RotateForward();
		}
		else if(Input.GetKeyDown(reverse))
		{
			RotateBackward();
		}
	}

	public void RotateForward()
	{
		StartCoroutine(RotateCoroutine( -angle ));
	}

	public void RotateBackward()
	{
		StartCoroutine(RotateCoroutine(  angle ));
	}

	private IEnumerator RotateCoroutine( float rotBy )
	{
		enabled = false;
		// Composing onto target instead of the current rotation keeps turns exact even if one
		// starts mid-tween.
		target = target * Quaternion.AngleAxis(rotBy, transform.forward);
		iTween.rotateTo(gameObject, rotateTime, 0, target.eulerAngles, function);
			
		yield return new WaitForSeconds( inputIgnoreTime );
		enabled = true;
	}
}
