/*
 * Shows a count by activating the first count objects in counterObjects one at a time. It waits
 * initialDelay first, then delay seconds after each one. Each new value deactivates every object
 * first.
 */
using UnityEngine;
using System.Collections;

public class HubUICounter : MonoBehaviour {
	
	public GameObject[] counterObjects;
	public float initialDelay;
	public float delay = 0.1f;


    public void SetCounterValue(int count) {
        for (int i = 0; i < counterObjects.Length; i++) {
			GameObject obj = counterObjects[i];
			if (obj == null)
				continue;

            obj.SendMessage("Deactivate");
        }

        // Cancels an earlier count so it cannot activate objects after this reset.
        StopAllCoroutines();
        StartCoroutine(UpdateCounterObjectsCoroutine(count));
    }

	IEnumerator UpdateCounterObjectsCoroutine(int count) {
		if (initialDelay > 0) {
            yield return new WaitForSeconds(initialDelay);
        }
		
		// Counts above the array length are capped. Null slots still use up a place but get no
		// wait, so count 3 with slot 1 null activates slots 0 and 2.
		for (int i = 0; i < Mathf.Min(count, counterObjects.Length); i++) {
			GameObject obj = counterObjects[i];
			if (obj == null)
				continue;

            obj.SendMessage("Activate");
			if (delay > 0) {
				yield return new WaitForSeconds(delay);
			}
		}
    }
}
