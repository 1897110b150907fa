/*
 * While the player is boosting, this shakes the object, starting a new shake only when no tween is
 * running on it.
 */
using UnityEngine;

public class PlayerHUDBoostEffect : MonoBehaviour
{
	public void Update()
	{
		if (PlayerStats.Instance == null)
		{
			return;
		}

		if (PlayerStats.Instance.IsBoosting && iTween.tweenCount(gameObject) == 0)
		{
			iTween.shake(gameObject, 0.5f, 0.0f, Vector3.one * 0.25f);
		}
	}
}
