/*
 * On start, places an 80 by 20 rectangle at the screen's bottom-right corner.
 */
using UnityEngine;

public class GUIBackToLevelSelect : MonoBehaviour {
	Rect backButton;
	
	// Use this for initialization
	void Start () {
		backButton = new Rect(
			Screen.width - 80,
			Screen.height - 20,
			80,
			20
		);
	}
}
