/*
 * Runs a mod research station in one of two modes: the minigame, until EconomyManager records it
 * complete for researchId, and then the build screen. isRunningMinigame decides which start and
 * close events fire, and onStartEither and onCloseEither fire in both modes.
 * SwitchFromMinigameToBuild marks the minigame complete and flips the mode.
 */
using UnityEngine;

public class HubResearchStation : MonoBehaviour {
	
	public	PKEvent onStartEither;
	public	PKEvent onCloseEither;
	
	public	PKEvent onStartMinigame;
	public	PKEvent onCloseMinigame;
	public	PKEvent onSwitchToBuild;
	
	public	PKEvent onStartBuildScreen;
	public	PKEvent onCloseBuildScreen;
	
	public	string 		researchId;
	
	public	bool	isRunningMinigame = true;
	
	public void StartResearch(string modId) {
		Debug.Log("StartResearch " + modId);
		researchId = modId;
		StartResearchMiniGame();
	}
	
	public void StartResearchMiniGame() {
		// Re-evaluated on every start, so a mod whose minigame was finished earlier opens straight
		// on the build screen.
		isRunningMinigame = !EconomyManager.IsMinigameCompleteForMod(researchId);
		
		if (isRunningMinigame) {
			Debug.Log("onStartMinigame");
			onStartMinigame.Exec(this);
		}
		else {
			Debug.Log("onStartBuildScreen");
			onStartBuildScreen.Exec(this);
		}
		onStartEither.Exec(this);
	}
	
	public void StopResearch() {
		if (isRunningMinigame) {
			Debug.Log("onCloseMinigame");
			onCloseMinigame.Exec(this);
		}
		else {
			Debug.Log("onCloseBuildScreen");
			onCloseBuildScreen.Exec(this);
		}
		onCloseEither.Exec(this);
	}
	
	public void SwitchFromMinigameToBuild() {
		if (!isRunningMinigame) {
			Debug.LogWarning("Research station is in build mode. Can't switch to Build");	
			return;
		}
			
		// Cleared before the event fires, so a later StopResearch closes the build screen, not the
		// minigame.
		isRunningMinigame = false;
		EconomyManager.SetMinigameCompleteForMod(researchId);
		Debug.Log("onSwitchToBuild");
		onSwitchToBuild.Exec(this);
	}
}
