/*
 * Displays the total supporter count, zero-padded to zeros digits, so 42 shows as 00000042.
 */
using UnityEngine;

public class EconomySupportersCounter : EconomyCounter {
	public int zeros = 8; // Affects formatting when displayed
	
	public override string GetText()
	{
		return EconomyManager.TotalSupporters.ToString("D" + zeros);
	}
}
