/*
 * Starts a new game, or asks first when the hub-unlocked key shows a save already exists. Without
 * that key, Start resets the save through ResetSaveGame and loads the intro scene at once. With
 * it, OnGUI draws a confirmation box: its Continue button does the same reset and load, and its
 * Back button activates the listed objects and deactivates this one through ActivateObject.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NewGameConfirm.cs
/// Prevents overwriting a user's save
/// </summary>
[RequireComponent(typeof(LoadScene))]
[RequireComponent(typeof(ResetSaveGame))]
public class NewGameConfirm : MonoBehaviour {
	
	public GUISkin customSkin;
	public GUISkin customAltSkin;
	public GUISkin customSkinBold;
	
	public List<GameObject> activateThese = new List<GameObject>();
	
	void Start () {
		if(!PlayerPrefs.HasKey("hub_Unlocked")) {
			RunNewGame();
		}
	}
	
	void OnGUI () {
		if(PlayerPrefs.HasKey("hub_Unlocked")) {
			GUI.skin = customSkin;
			GUI.Box(new Rect(80, 90, Screen.width-80-80, 220), string.Empty);
			
			GUI.skin = customSkinBold;
			GUI.Label(new Rect(100, 90, Screen.width-80-80, 50), "Are you sure?");
			
			GUI.skin = customSkin;
			DodgyLabel(100, 140, Screen.width-200, 100, EconomyManager.GetCallSignComplete()+" already has a game in progress. Continuing will overwrite this progress.");
			
			
			if (GUI.Button (new Rect (Screen.width-80-80-150, 270, 100, 30), "Continue")) 
			{
				audio.Play();
				RunNewGame();
			}
			
			
			if (GUI.Button (new Rect (Screen.width-80-80-40, 270, 100, 30), "Back")) 
			{
				audio.Play();
				GoBack();
			}
		}
		
	}

	/// <summary>
	/// Draws the text twice, first in the alternate skin shifted one pixel right and down, then in
	/// the main skin on top, giving an offset shadow.
	/// </summary>
	void DodgyLabel (float x, float y, float w, float h, string s) {

		int offset = 1;
		GUI.skin = customAltSkin;
		GUI.Label(new Rect(x+offset, y+offset, w+offset, h+offset), s);
		
		GUI.skin = customSkin;
		GUI.Label(new Rect(x, y, w, h), s);
	}
	
	public void RunNewGame() {
		
		Debug.Log("Let's make a new game");
		
		gameObject.GetComponent<ResetSaveGame>().DoResetSaveGame();
		gameObject.GetComponent<LoadScene>().DoLoadSceneName("cs_intro_major_set");
	}
	
	public void GoBack() {
		
		ActivateObject ao = gameObject.GetComponent<ActivateObject>();
		

		for (int i = 0; i < activateThese.Count; i++)
		{
			ao.DoActivateObject(activateThese[i]);
		}
		
		ao.DoDeactivateObject(gameObject);
	}
}
