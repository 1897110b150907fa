/*
 * Moves and rotates a door between its starting local pose and that pose offset by openPosition
 * and openRotation, tweened with iTween. OpenDoor and CloseDoor only record the wanted state. A
 * single coroutine runs while isChanging is set and keeps tweening until the actual state matches,
 * so a call made mid-tween is acted on once that tween's wait ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prototyping/Movement/Special/Door")]
public class Door : MonoBehaviour
{
	public Vector3 openPosition = Vector3.up;
	public Vector3 openRotation = Vector3.zero;
	public float openCloseTime = 0.5f;
	public bool startOpen = false;
	public iTween.EasingType fumction;
	
	private Vector3 initialRot;
	private Vector3 initialPos;
	private bool isChanging = false;
	private bool isDesiredStateOpen = false;
	private bool isOpen = false;
	
	public void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 0.25f);
		Gizmos.DrawLine(Vector3.zero, openPosition);
		Gizmos.DrawWireCube(openPosition, Vector3.one * 0.25f);
	}
	
	public void Start()
	{
		initialRot = transform.localRotation.eulerAngles;
		// Both open and closed targets are built from these captured values, so openPosition and
		// openRotation are offsets from the start pose.
		initialPos = transform.localPosition;
		
		if(startOpen)
		{
			isOpen = true;
			// With startOpen set, the door snaps open here without a tween.
			transform.localPosition = openPosition + initialPos;
			transform.localRotation = Quaternion.Euler(openRotation + initialRot);
		}
	}
	
	public void OpenDoor()
	{
		isDesiredStateOpen = true;
		if(!isChanging)
		{
			StartCoroutine(OpenCloseCoroutine());		
		}
	}
	
	public void CloseDoor()
	{
		isDesiredStateOpen = false;
		if(!isChanging)
		{
			StartCoroutine(OpenCloseCoroutine());
		}
	}
	
	private IEnumerator OpenCloseCoroutine()
	{
		isChanging = true;
		
		while(isDesiredStateOpen != isOpen)
		{	
			iTween.moveTo(gameObject, openCloseTime, 0,
				isDesiredStateOpen == false ? initialPos : initialPos + openPosition, fumction );
			
			iTween.rotateTo(gameObject, openCloseTime, 0,
				isDesiredStateOpen == false ? initialRot : initialRot + openRotation, fumction );
				
			// isOpen flips when a tween starts, not when it ends, so it names the pose being moved
			// to.
			isOpen = isDesiredStateOpen;

			yield return new WaitForSeconds(openCloseTime);
		}
		
		isChanging = false;
	}
}
