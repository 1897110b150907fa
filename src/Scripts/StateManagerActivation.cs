/*
 * Switches between existing objects by toggling them rather than creating them: SetState
 * deactivates the current object, then activates the one at the given index and reparents it under
 * Parent if one is set. Disable deactivates the current object.
 */
using UnityEngine;

[System.Serializable]
public class StateManagerActivation
{
	//possible game states

	private int currentId = 0;
	
	public GameObject[] objects;
	
	private GameObject currentInstance = null;
	Transform parent = null;
	
	public int StateId {
		get { return currentId; }
	}
	
	public int NumStates {
		get { return objects.Length; }
	}
	
	public GameObject State {
		get { return currentInstance; }
	}
	
	public Transform Parent
	{
		get { return parent; }
		set { parent = value; }
	}
	
	public void SetState(int stateId)
	{
		// Indices at or beyond the array length are ignored, leaving the current state unchanged.
		if (objects.Length > stateId) {
			currentId = stateId;
			
			//Deactivate the current state object
			if (currentInstance != null) {
				currentInstance.SetActive (false);
			}
			
			// If this slot is null, StateId still changes while State keeps pointing to the
			// previous object, which is now inactive.
			if (objects[stateId] != null) {
				currentInstance = objects[stateId];
				currentInstance.SetActive (true);
				
				//state object parent: state manager object
				if (parent != null) {
					currentInstance.transform.parent = parent;
				}
			} else {
				Debug.LogWarning ("State id " + stateId + " is Null! No state is loaded now");
			}
		}
	}
	
	public void Disable()
	{
		if (currentInstance != null) {
			currentInstance.SetActive (false);
		}
	}
}
