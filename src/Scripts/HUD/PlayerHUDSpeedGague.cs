/*
 * Shows the player car's speed on an animated gauge and a number. Update reads the rigidbody's
 * speed and the max speed of the car's Boost state, falling back to Default, then eases the frozen
 * progressClip toward speed/maxSpeed of its length. The speed is stored in a field. A coroutine
 * started in Start writes that field to the text every textUpdateRate seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayerHUDSpeedGague : MonoBehaviour
{
	public AnimationClip progressClip;
	public Animation speedAnim;
	public TextMesh speedText;

	private float speed;
	private float textUpdateRate = 0.1f;

	public void Start()
	{
		StartCoroutine(TextUpdateCoroutine());
	}

	public void Update()
	{
		GameObject player = PlayerStats.Instance.playerCar;
		if (player == null || player.rigidbody == null)
		{
			return;
		}
		
		CarSetupBehaviour csb = player.GetComponent<CarSetupBehaviour>();
		if (csb == null)
		{
			return;
		}
		
		// The Boost state is preferred, so the gauge scales to its max speed whenever the car has
		// one.
		CarStateData state = csb.GetState(CarStateType.Boost);
		if (state == null)
		{
			state = csb.GetState(CarStateType.Default);
		}
		
		if (state == null)
		{
			return;
		}

		speed = player.rigidbody.velocity.magnitude;
		float maxSpeed = state.maxSpeed;

		if (speedAnim && progressClip != null && speedAnim[progressClip.name] != null)
		{
			AnimationState newAnimationState = speedAnim[progressClip.name];
			speedAnim.Play();
			newAnimationState.speed = 0.0f;
			newAnimationState.wrapMode = WrapMode.ClampForever;
			// Each frame moves a quarter of the remaining distance. A target of 1 s from time 0
			// gives 0.25, then 0.4375, and so on.
			newAnimationState.time = Mathf.Lerp(newAnimationState.time, speed/maxSpeed * newAnimationState.length, 0.25f);
		}
	}

	private IEnumerator TextUpdateCoroutine()
	{
		while (true)
		{
			if (speedText != null)
			{
				// Multiplies by 3.6, the metres-per-second to kilometres-per-hour factor. For
				// example, 20 gives 72, and the cast truncates.
				speedText.text = string.Format("{0}", (int)(speed * 3.6));
			}

			yield return new WaitForSeconds(textUpdateRate);
		}
	}
}
