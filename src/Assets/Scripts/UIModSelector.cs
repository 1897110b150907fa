/*
 * When makeProxies is set, adds a trigger proxy to every UI object among its children.
 * DoModSelection records the chosen mod, messages target with OnTrigger and OnModSelected, and
 * fires onModSelected.
 */
using UnityEngine;

public class UIModSelector : MonoBehaviour
{
	public bool makeProxies = false;
	public GameObject target;
	public PKEvent onModSelected;
	public string selectedMod = string.Empty;
	
	public void Start()
	{
		if(!makeProxies)
			return;
		
		UIObjectBehaviour[] behaviours = GetComponentsInChildren<UIObjectBehaviour>();
		foreach(UIObjectBehaviour behaviour in behaviours)
		{
			if(behaviour == null)
				continue;
			
			UIModSelectorTriggerProxy.Create(behaviour.gameObject, this);
		}
	}
	
	public void DoModSelection(string modName)
	{
		Debug.Log("UIModSelector: OnModSelected " + modName);
		selectedMod = modName;
		if(target != null)
		{
			// DontRequireReceiver lets target lack either handler without an error.
			target.SendMessage("OnTrigger", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnModSelected", modName, SendMessageOptions.DontRequireReceiver);
		}
		
		onModSelected.Exec(this);
	}
}
