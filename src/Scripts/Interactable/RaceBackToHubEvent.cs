/*
 * Chooses the scene to load after a race. One named level always goes to a fixed scene. Otherwise
 * a flagged cutscene with a configured name is loaded, or else the hub.
 */
using UnityEngine;

public class RaceBackToHubEvent : MonoBehaviour
{
	public void BackToHub()
	{
		if (Application.loadedLevelName == "2_map0")
		{
			Application.LoadLevel("1_SOLMEREN_login");
		}
		else if (RaceData.Instance != null && RaceData.Instance.ShouldPlayFullSupportersCutscene && RaceData.Instance.raceConfigPrefab.fullSupportersCutsceneScene.Length > 0)
		{
			// This runs only when the supporters cutscene is flagged and named. It takes
			// precedence over the unlock cutscene.
			Application.LoadLevel(RaceData.Instance.raceConfigPrefab.fullSupportersCutsceneScene);
		}
		else if (RaceData.Instance != null && RaceData.Instance.ShouldPlayUnlockCutscene && RaceData.Instance.raceConfigPrefab.unlockCutsceneScene.Length > 0)
		{
			Application.LoadLevel(RaceData.Instance.raceConfigPrefab.unlockCutsceneScene);
		}
		else
		{
			Application.LoadLevel("proto_hub");
		}
	}
}
