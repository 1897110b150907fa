/*
 * Research screen. It switches the minigame object on when enabled and off when disabled, and
 * draws an info box and a button back to the entry screen. Three level buttons send SetState with
 * 0, 1 or 2 to the minigame.
 */
using UnityEngine;

public class HubGuiScreenMiniGame : HubGuiScreen {

    public GameObject minigame;
    
    public void OnEnable() {
        if (minigame != null) minigame.active = true;
        
        // Set only on enable, so the return button does not follow resolution changes while the
        // screen is open.
        rightRect = new Rect(Screen.width - 100, Screen.height - 50, 100, 50);
    }

    public void OnDisable()
    {
        if (minigame != null) minigame.active = false;
    }
    
    public void OnGUI ()
    {        
        GUI_Start();
        Rect infoRect = new Rect(Screen.width * 0.025f, Screen.height * 0.1f, Screen.width * 0.95f, Screen.height * 0.75f);
        GUI.Box(infoRect, "This is the Research screen..\nSelect a level and use the arrow buttons to decrypt the code and unlock the next mod.");
        
        Button(rightRect, "Go to Entry", "GoToLab");
        
        // On an 800-pixel width the three buttons start at x 315, 370 and 425. Each is 50 wide,
        // leaving 5-pixel gaps.
        Rect button1Rect = new Rect(Screen.width / 2 - 50 -35, Screen.height - 100, 50, 25);
        Rect button2Rect = new Rect(Screen.width / 2 - 30, Screen.height - 100, 50, 25);
        Rect button3Rect = new Rect(Screen.width / 2 + 25, Screen.height - 100, 50, 25);
        
        Rollover(button1Rect);
        if (GUI.Button(button1Rect, "Level 1"))
        {
            int state = 0;
            minigame.SendMessage("SetState", state); 
        }
        
        Rollover(button2Rect);
        if (GUI.Button(button2Rect, "Level 2"))
        {
            minigame.SendMessage("SetState", 1);
        }
        
        Rollover(button3Rect);
        if (GUI.Button(button3Rect, "Level 3"))
        {
            minigame.SendMessage("SetState", 2);
        }
    }
}
