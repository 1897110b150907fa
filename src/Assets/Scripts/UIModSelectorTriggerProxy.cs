/*
 * Added by UIModSelector to a child UI object, it turns that object's OnTrigger into a
 * DoModSelection call. The call carries the object's name as the mod name.
 */
using UnityEngine;

public class UIModSelectorTriggerProxy : MonoBehaviour
{
	public UIModSelector target;
	
	public static UIModSelectorTriggerProxy Create(GameObject source, UIModSelector listener)
	{
		UIModSelectorTriggerProxy proxy = source.AddComponent<UIModSelectorTriggerProxy>();
		proxy.target = listener;
		return proxy;
	}
	
	public void OnTrigger()
	{
		if(target != null)
		{
			// The message is broadcast to the selector's object and its children, reaching
			// DoModSelection there.
			target.BroadcastMessage("DoModSelection", this.name);
		}
	}
}
