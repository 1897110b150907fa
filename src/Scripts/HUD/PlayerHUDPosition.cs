/*
 * Each frame, this shows the player's race place from the race controller with its ordinal suffix.
 * It stops early if the car, competitor or controller is missing.
 */
using UnityEngine;

public class PlayerHUDPosition : MonoBehaviour
{
	public TextMesh positionText;
	public TextMesh suffixText;

	public void Update()
	{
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
		
		RaceController controller = rc.Controller;
		if (controller == null)
		{
			return;
		}

		int pos = controller.GetPlayerPlace();
		if (positionText != null)
		{
			positionText.text = pos.ToString();
		}

		// Only places 1, 2 and 3 get their own suffix; 2 gives "nd" and 4 gives "th".
		string suffix = pos == 1 ? "st" : pos == 2 ? "nd" : pos == 3 ? "rd" : "th";
		if (suffixText != null)
		{
			suffixText.text = suffix;
		}
	}
}
