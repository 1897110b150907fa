/*
 * Registers itself as the static instance on enable, which lets HubScreen show or hide it. A click
 * reopens the active screen's tutorial.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {
	public static TutorialButton instance;

    public void OnEnable() {
		instance = this;
	}
	
	public void OnMouseDown() {
		if (HubScreen.activeScreen) {
			HubScreen.activeScreen.ShowTutorial();
		}
	}
}
