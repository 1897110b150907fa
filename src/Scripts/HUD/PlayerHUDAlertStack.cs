/*
 * Feeds PlayerStats alerts into the base stack display, and returns an empty list when there is no
 * PlayerStats.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerHUDAlertStack : PlayerHUDStack
{
	public override List<PlayerStats.Trick> GetItems()
	{
		if (PlayerStats.Instance == null)
		{
			return new List<PlayerStats.Trick>();
		}

		return PlayerStats.Instance.GetAlerts();
	}
}
