/*
 * Uses the inherited activation as a pause menu toggled by toggleKey, Pause or P, and ignores all
 * keys once the player has finished.
 */
using UnityEngine;

public class HUDPauseMenu : EndOfRaceGUI {
	public KeyCode toggleKey = KeyCode.Escape;
	
	public void Toggle()
	{
		if(Activated)
			Deactivate();
		else
			Activate();
	}
	
	new public void Update()
	{
		if(PlayerStats.Instance.IsFinished) return;
		if(Input.GetKeyDown(toggleKey) || Input.GetKeyDown(KeyCode.Pause) || Input.GetKeyDown(KeyCode.P))
			Toggle();
	}
}
