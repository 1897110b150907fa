/*
 * Tracks the single focused UI object, reached through a static instance set in Awake. On a real
 * change, SetFocus notifies the old focus that it lost focus and then the new one that it gained
 * focus.
 */
using UnityEngine;

public class UIFocusManager : MonoBehaviour
{
	private static UIFocusManager instance = null;
	
	public static UIFocusManager Instance {
		get { return instance; }
	}
	
	public UIObjectBehaviour focus;
	
	public void Awake()
	{
		instance = this;
	}
	
	public void SetFocus(UIObjectBehaviour newFocus)
	{
		UIObjectBehaviour oldFocus = focus;
		focus = newFocus;
		
		if(focus != oldFocus)
		{
			if(oldFocus != null) {
				oldFocus.LoseFocusEvent();	
			}
			
			if(focus != null) {
				focus.GainFocusEvent();
			}
		}
	}
}
