/*
 * Shows a fraction t, from 0 to 1, as a row of segments. A coroutine watches the rounded-up
 * segment count. When the count changes, filled segments bounce to objectScale and the rest shrink
 * to almost zero. Disabling the bar stops the coroutine and all segment tweens.
 */
using UnityEngine;
using System.Collections;

public class PlayerHudSegmentedBar : MonoBehaviour
{
	public GameObject[] objects;
	public Vector3 objectScale;
	public float t = 1.0f;
	public float scaleTime = 0.15f;

	public int IntegerT
	{
		get
		{
			// Rounding up means any t above zero lights at least one segment; t of 0.21 with 5
			// objects gives 2.
			return Mathf.CeilToInt(t * objects.Length);
		}
	}
	
	public void OnEnable()
	{
		StartCoroutine(UpdateCoroutine());
	}
	
	public void OnDisable()
	{
		StopAllCoroutines();

		// Stop all tweening objects.
		foreach (GameObject go in objects)
		{
			iTween.stop(go);
		}
	}

	private IEnumerator UpdateCoroutine()
	{
		int lastT = IntegerT;

		while (true)
		{
			bool changed = lastT != IntegerT;
			lastT = IntegerT;
			if (changed)
			{
				SetBarValue(IntegerT);

				// Waiting one tween length before checking again keeps each change's tweens from
				// overlapping the next.
				yield return new WaitForSeconds(scaleTime);
			}
			else
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	private void SetBarValue(int val)
	{
		val = Mathf.Clamp(val, 0, objects.Length);

		for (int i = 0; i < val; i++)
		{
			iTween.scaleTo(objects[i], scaleTime, 0.0f, objectScale, iTween.EasingType.bounce);
		}
		for (int i = val; i < objects.Length; i++)
		{
			iTween.scaleTo(objects[i], scaleTime, 0.0f, new Vector3(float.Epsilon, float.Epsilon, float.Epsilon), iTween.EasingType.easeOutExpo);
		}
	}
}
