/*
 * Entry screen with three buttons at one quarter, one half and three quarters of the width, at 75%
 * of the height. They route to the map, mod and research screens.
 */
using UnityEngine;

public class HubGuiScreenEntry : HubGuiScreen {

    public void OnEnable() {
    }
    
    public void OnGUI ()
    {
        // Rects are rebuilt on each GUI pass, so they follow changes in resolution.
        leftRect = new Rect(Screen.width / 4 - 50, Screen.height * 0.75f - 25, 100, 50);
        rightRect = new Rect(Screen.width / 4 * 3 - 50, Screen.height * 0.75f - 25, 100, 50);
        
        GUI_Start();
        Button(leftRect, "Race", "GoToMap");
        Button(new Rect(Screen.width / 2 - 50, Screen.height * 0.75f - 25, 100, 50), "Car Customise", "GoToMod");
        Button(rightRect, "Research", "GoToMiniGame");
    }
}
