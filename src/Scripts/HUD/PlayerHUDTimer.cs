/*
 * Writes the player's race time to the TextMesh each frame as mm:ss:hh. It shows the stored finish
 * time once the player has finished, and the controller's running clock before that.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class PlayerHUDTimer : MonoBehaviour
{
	public void Update()
	{
		TextMesh textMesh = GetComponent<TextMesh>();

		if (PlayerStats.Instance == null)
		{
			return;
		}

		if (PlayerStats.Instance.playerCar == null)
		{
			return;
		}

		RaceCompeditor rc = PlayerStats.Instance.playerCar.GetComponent<RaceCompeditor>();
		if (rc == null)
		{
			return;
		}

		float time = rc.IsFinished ? rc.FinishTime : rc.Controller.RaceTime;
		textMesh.text = FormatTime(time);
	}

	private string FormatTime(float time)
	{
		// All parts truncate. For example, 125.437 gives 2 minutes, 5 seconds and 43 hundredths,
		// shown as "02:05:43".
		int minutes = (int)(time/60);
		int seconds = (int)(time-minutes*60);
		int hundredths = (int)(((time-minutes*60)-seconds)*100);

		return string.Format("{0:D2}:{1:D2}:{2:D2}", minutes, seconds, hundredths);
	}
}
