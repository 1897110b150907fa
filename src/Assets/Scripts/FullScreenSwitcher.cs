/*
 * Draws a button showing the last listed screen resolution above the current window size. Each
 * press flips fullscreen, then applies that resolution in fullscreen or an 800 x 450 window.
 */
using UnityEngine;

public class FullScreenSwitcher : MonoBehaviour {
	
	/// <summary>
	/// Cached in Start, and OnGUI reads its last entry.
	/// </summary>
	Resolution[] resolutions;
	bool fullscreen;
	
	// Use this for initialization
	void Start () {
		resolutions = Screen.resolutions;
	}

	
	void OnGUI()
	{
		if(GUI.Button(new Rect(0,0,150,30), resolutions[resolutions.Length-1].width + " x " + resolutions[resolutions.Length-1].height + "\n" + Screen.width + " x " + Screen.height))
		{
			Screen.fullScreen = !Screen.fullScreen;
			fullscreen = Screen.fullScreen;
			
			if(fullscreen)
			{
				Screen.SetResolution(resolutions[resolutions.Length-1].width, resolutions[resolutions.Length-1].height, true);
			} 
			else
			{
				Screen.SetResolution(800, 450, false);
			}
		}
	
	}
}
