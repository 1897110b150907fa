/*
 * A transient HUD label that pops in with a bounce scale and stays while messages keep arriving.
 * It then shrinks and destroys itself. Each SetMessage pushes the deadline idleTimeToLive seconds
 * past now, and moves the item when its slot id changes. isDestroying turns true once the shrink
 * begins.
 */
using UnityEngine;
using System.Collections;

public class PlayerHUDTrickItem : MonoBehaviour
{
	public TextMesh nameText;
	public TextMesh messageText;
	public float idleTimeToLive = 1.0f;
	public float scaleTime = 0.5f;
	
	public int id;
	public bool isDestroying = false;
	private float destroyTime = 0;
	private string message;
	
	
	public void Start()
	{
		destroyTime = Time.time + idleTimeToLive;
		StartCoroutine(ScaleAndDestroyCoroutine());
	}
	
	public void SetMessage(string message, int posId, Vector3 pos, bool tween)
	{
		this.message = message;
		this.destroyTime = Time.time + idleTimeToLive;
		// A move tween starts only when the slot changes, so repeated messages in the same slot
		// leave the item in place.
		if (id != posId)
		{
			iTween.moveTo(this.gameObject, scaleTime, 0.0f, pos);
		}
		this.id = posId;
	}
	
	public void Update()
	{
		if (nameText != null)
		{
			// Shows the GameObject's own name.
			nameText.text = name;
		}

		if (messageText != null)
		{
			messageText.text = message;
		}
	}

	private IEnumerator ScaleAndDestroyCoroutine()
	{
		iTween.scaleFrom(gameObject, scaleTime, 0.0f, Vector3.zero, iTween.EasingType.bounce);

		yield return new WaitForSeconds(scaleTime);

		// This loops because SetMessage can extend destroyTime during a wait. Each pass sleeps
		// exactly the time left, and the loop exits once the deadline has passed.
		while (destroyTime > Time.time)
		{
			yield return new WaitForSeconds(destroyTime - Time.time);
		}
		
		isDestroying = true;
		
		iTween.scaleTo(gameObject, scaleTime, 0.0f, Vector3.zero, iTween.EasingType.easeOutExpo);

		yield return new WaitForSeconds(scaleTime);
		
		Destroy(gameObject);
	}
}
