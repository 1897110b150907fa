/*
 * Displays banked cash plus grid cash as a zero-padded dollar amount for the on-screen counter.
 */
using UnityEngine;

public class EconomyCashCounter : EconomyCounter {
	public int zeros = 8; // Affects formatting when displayed
	
	
	public override string GetText()
	{
		int gridCash = (PlayerStats.Instance == null) ? 0 : PlayerStats.Instance.GetGridCash();
		// With zeros at 8, a total of 1234 shows as $00001234.
		return string.Format("${0:D" + zeros + "}", EconomyManager.Cash + gridCash);
	}
}
