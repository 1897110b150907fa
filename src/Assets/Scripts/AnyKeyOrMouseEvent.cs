/*
 * Fires onAnyKeyDown on the frame a key, or the left or right mouse button, is first pressed.
 */
using UnityEngine;

public class AnyKeyOrMouseEvent : MonoBehaviour
{
	public PKEvent onAnyKeyDown;

	public void Update()
	{
		if( Input.anyKeyDown || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ) 
		{
			onAnyKeyDown.Exec( this );
		}
	}
}
