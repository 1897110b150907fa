/*
 * Map screen: "Level 1" asks the controller to load the scene "map_01", and the bottom-right
 * button returns to the entry screen.
 */
using UnityEngine;

public class HubGuiScreenMap : HubGuiScreen {

    public void OnEnable() {
    }
    
    public void OnGUI ()
    {
        leftRect = new Rect(Screen.width * 0.3f, Screen.height * 0.7f, 100, 50);
        rightRect = new Rect(Screen.width - 100, Screen.height - 50, 100, 50);
        
        GUI_Start();
        Button(leftRect, "Level 1", "GoToLevel", "map_01");
        Button(rightRect, "Go to Entry", "GoToLab");
    }
}
