/*
 * Draws a column of buttons inside screenRect, each switching the shared PrevisStateManager to its
 * configured state id.
 */
using UnityEngine;

public class PrevisChangeStateButtonList : MonoBehaviour 
{
	[System.Serializable]
	public class Button
	{
		public string buttonText;
		public int switchToStateId;

		public void OnGUI(PrevisStateManager stateManager)
		{
			if (GUILayout.Button(buttonText))
			{
				// Clicks during a level load or with no manager registered are ignored.
				if (Application.isLoadingLevel || stateManager == null) return;
				stateManager.states.SetState(switchToStateId);
			}
		}
	}

	public Button[] buttons;
	public Rect screenRect = new Rect(0,0,200,600);

	void OnGUI()
	{
		GUILayout.BeginArea(screenRect);

		GUILayout.BeginVertical();
		foreach (Button button in buttons)
		{
			if (button == null) continue;
			button.OnGUI(PrevisStateManager.instance);
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
