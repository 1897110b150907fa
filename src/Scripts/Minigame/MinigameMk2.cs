/*
 * Lists each section of the assigned Minigame.TextModel as an "item" row showing its CurrentText,
 * logging on every GUI pass.
 */
using UnityEngine;

public class MinigameMk2 : MonoBehaviour 
{
	public Minigame.TextModel model;

	public MinigameMk2()
	{}

	public void OnGUI()
	{
		Debug.Log("Hi!");
		GUILayout.Label("Minigame test");
		foreach(Minigame.Section section in model.sections)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("item: ");
			GUILayout.Label(section.CurrentText);
			GUILayout.EndHorizontal();
		}
	}
}
