/*
 * Shows every background whose key equals the given key and hides the rest, skipping null entries;
 * entries sharing a key all show.
 */
using UnityEngine;
using System.Collections.Generic;

public class HubScreenBackGrounds : MonoBehaviour {
	
	public List<Entry> items;
	
	[System.Serializable]
	public class Entry {
		public GameObject obj;
		public string key;
	}

	public void SetKey(string newKey) {
		foreach(Entry e in items) {
			if (e == null || e.obj == null)
				continue;
			
			e.obj.SetActiveRecursively(e.key == newKey);
		}		
	}
}
