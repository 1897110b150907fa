/*
 * Spawns the prefab as a child when a drift starts. When it stops, a coroutine waits a quarter
 * second, then stops that copy's particle emission and sets it to destroy itself once its
 * particles are gone.
 */
using UnityEngine;
using System.Collections;

public class WheelDriftEffect : MonoBehaviour
{
	public GameObject prefab;
	
	private GameObject instance;
	
	public void OnDriftStart()
	{
		instance = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
		instance.transform.parent = transform;
	}
	
	public void OnDriftStop()
	{
		if(!instance)
			return;
		
		StartCoroutine(TurnOffCoroutine(instance));
		// Clearing the field lets a new drift spawn a fresh copy while the old one fades; a stop
		// with no copy does nothing.
		instance = null;
	}
	
	private IEnumerator TurnOffCoroutine(GameObject oldInstance)
	{
		yield return new WaitForSeconds(0.25f);
		
		if(oldInstance)
		{
			ParticleEmitter pe = oldInstance.GetComponentInChildren<ParticleEmitter>();
			if(pe)
			{
				pe.emit = false;
			}
			ParticleAnimator pa = oldInstance.GetComponentInChildren<ParticleAnimator>();
			if(pa)
			{
				pa.autodestruct = true;
			}
		}
	}
}
