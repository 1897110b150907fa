/*
 * Gets this object's DialogueScriptReader on start and checks whether a callsign is stored.
 */
using UnityEngine;

public class DirtyHackCallsign : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
		DialogueScriptReader dialogueReader = gameObject.GetComponent<DialogueScriptReader>();
		if(EconomyManager.HasCallSign())
		{
		}
	}
}
