/*
 * Shows the medal object whose place matches, restarts each medal's animation, and shows
 * defaultObj when no medal ends up active.
 */
using UnityEngine;
using System.Collections.Generic;

public class HubScreenMedals : MonoBehaviour {
	
	public List<Entry> items;
	public GameObject defaultObj;
	
	[System.Serializable]
	public class Entry {
		public GameObject obj;
		public int place;
	}

	public void SetKey(int place) {
		bool hasAMedal = false;
		foreach (Entry e in items){
			if (e == null || e.obj == null) {
				continue;
			}
			e.obj.SetActiveRecursively(e.place == place);
			// The animation is restarted on every entry, shown or hidden.
			if (e.obj.animation != null) {
				e.obj.animation.Stop();
				e.obj.animation.Play();
			}
			// Reads the object's own active flag just set above, so it is true only for a matching
			// place.
			hasAMedal |= e.obj.active;
		}
		
		if (defaultObj != null) {
			defaultObj.SetActiveRecursively(!hasAMedal);
			if (defaultObj.animation != null) {
				defaultObj.animation.Stop();
				defaultObj.animation.Play();
			}
		}
	}
}
