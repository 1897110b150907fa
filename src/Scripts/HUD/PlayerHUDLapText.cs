/*
 * Each frame, this shows the player car's lap and the race's total lap count, and replays a clip
 * when the shown lap changes. It stops early if PlayerStats, the car, its RaceCompeditor or the
 * controller is missing.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class PlayerHUDLapText : MonoBehaviour
{
	public TextMesh currentLapDisplay;
	public TextMesh lapCountDisplay;
	public AnimationClip lapChangeClip;
	
	
	public void Update()
	{
		if (PlayerStats.Instance == null)
		{
			return;
		}

		GameObject player = PlayerStats.Instance.playerCar;
		if (player == null)
		{
			return;
		}

		RaceCompeditor rc = player.GetComponent<RaceCompeditor>();
		if (rc == null)
		{
			return;
		}

		if (currentLapDisplay != null)
		{
			// Lap counts from zero, so it is shown plus one; Lap 2 displays "3". Comparing with
			// the current text makes the clip fire only on an actual change.
			string lapNumber = (rc.Lap + 1).ToString();
			if (lapNumber != currentLapDisplay.text)
			{
				currentLapDisplay.text = lapNumber;
				if (lapChangeClip != null)
				{
					animation.Play(lapChangeClip.name);
					// Rewinding to zero restarts the clip even if it was still playing from the
					// last change.
					animation[lapChangeClip.name].time = 0.0f;
				}
			}
		}

		RaceController controller = rc.Controller;
		if (controller == null)
		{
			return;
		}

		if (lapCountDisplay != null)
		{
			lapCountDisplay.text = controller.laps.ToString();
		}
	}
}
