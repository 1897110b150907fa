/*
 * Draws one button inside screenRect that loads scene switchToSceneId unless a level is already
 * loading.
 */
using UnityEngine;

public class PrevisChangeSceneButton : MonoBehaviour 
{
	public string buttonText;
	public int switchToSceneId;
	public Rect screenRect;

	void OnGUI()
	{
		GUILayout.BeginArea(screenRect);

		if (GUILayout.Button(buttonText))
		{
			if (!Application.isLoadingLevel) Application.LoadLevel(switchToSceneId);
		}

		GUILayout.EndArea();
	}
}
