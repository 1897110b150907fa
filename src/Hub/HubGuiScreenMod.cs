/*
 * Placeholder mod screen: "Coming Soon" only logs its title, and the bottom-right button returns
 * to the entry screen.
 */
using UnityEngine;

public class HubGuiScreenMod : HubGuiScreen {

    public void OnEnable() {
    }

    public void OnGUI ()
    {
        leftRect = new Rect(Screen.width / 2 - 25, Screen.height / 2 - 50, 100, 50);
        rightRect = new Rect(Screen.width - 100, Screen.height - 50, 100, 50);
        
        GUI_Start();
        Button(leftRect, "Coming Soon");
        Button(rightRect, "Go to Entry", "GoToLab");
    }
}
