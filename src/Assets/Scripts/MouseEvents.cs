/*
 * Forwards Unity's mouse messages for this object to matching PKEvent fields, passing itself as
 * the sender.
 */
using UnityEngine;

[AddComponentMenu("Prototyping/Events/MouseEvents")]
public class MouseEvents : MonoBehaviour
{	
	public PKEvent onMouseEnter;
	public PKEvent onMouseOver;
	public PKEvent onMouseExit;
	public PKEvent onMouseDown;
	public PKEvent onMouseUp;
	public PKEvent onMouseDrag;

	public void OnMouseEnter()
	{
		onMouseEnter.Exec(this);
	}
	
	/// <summary>
	/// Unity sends OnMouseOver every frame while the pointer stays over the object, so onMouseOver
	/// fires repeatedly.
	/// </summary>
	public void OnMouseOver()
	{
		onMouseOver.Exec(this);
	}
	
	public void OnMouseExit()
	{
		onMouseExit.Exec(this);
	}
	
	public void OnMouseDown()
	{
		onMouseDown.Exec(this);
	}
	
	public void OnMouseUp()
	{
		onMouseUp.Exec(this);
	}
	
	public void OnMouseDrag()
	{
		onMouseDrag.Exec(this);
	}
}
