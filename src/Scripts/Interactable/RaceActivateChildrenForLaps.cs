/*
 * Each frame, this activates its children while the player's lap is between minLap and maxLap
 * inclusive, and deactivates them otherwise.
 */
using UnityEngine;

public class RaceActivateChildrenForLaps : MonoBehaviour
{
	public int minLap;
	public int maxLap;

	public void Update()
	{
		if (PlayerStats.Instance.playerCar == null)
		{
			return;
		}

		RaceCompeditor rc = PlayerStats.Instance.playerCar.GetComponent<RaceCompeditor>();
		if (rc == null)
		{
			return;
		}
		
		bool active = rc.Lap >= minLap && rc.Lap <= maxLap;
		for (int i = 0, n = transform.GetChildCount(); i < n; i++)
		{
			Transform trans = transform.GetChild(i);
			// Only children whose state differs are toggled, which avoids a recursive set on every
			// child each frame.
			if (trans.gameObject.active != active)
			{
				trans.gameObject.SetActiveRecursively(active);
			}
		}
	}
}
