/*
 * Drives the hub's screen state machine. Screens are indexed in enum order: ENTRY 0, MAP 1, MOD 2,
 * MINIGAME 3. Start sets the tween defaults, hides every screen and then shows the one for the
 * current state, which is ENTRY by default. Screens call the GoTo methods by message, passing
 * their own GameObject. That GameObject is hidden, the state is set to TRANSITION so no screen is
 * shown, and the camera tweens to the target screen's camPos. SetState is then called with the
 * target state, which shows that screen.
 */
using UnityEngine;

public class HubGuiController : MonoBehaviour {

    public GameObject[] screens;
    public enum StateName { ENTRY, MAP, MOD, MINIGAME, TRANSITION };
    StateName state;
    
    void Start()
    {
        SetTweenDefaults();

        foreach (GameObject sc in screens)
        {
            sc.active = false;
        }
        
        ActivateScreen();
    }
    
    void ActivateScreen()
    {
        // Only activates a screen and never hides one, so the previous screen must already be
        // hidden by the GoTo caller.
        switch(state)
        {
            case StateName.ENTRY:
                screens[0].active = true;
                break;
            case StateName.MAP:
                screens[1].active = true;
                break;
            case StateName.MOD:
                screens[2].active = true;
                break;
            case StateName.MINIGAME:
                screens[3].active = true;
                break;
            case StateName.TRANSITION:
                break;
        }
    }
    
    void GoToLab(GameObject g)
    {
        g.active = false;
        SetAndTweenCamera(StateName.ENTRY);
    }

    void GoToMap(GameObject g)
    {
        g.active = false;
        SetAndTweenCamera(StateName.MAP);
    }

    void GoToMod(GameObject g)
    {
        g.active = false;
        SetAndTweenCamera(StateName.MOD);
    }

    void GoToMiniGame(GameObject g)
    {
        g.active = false;
        SetAndTweenCamera(StateName.MINIGAME);
    }
    
    void GoToLevel(string s)
    {
        Application.LoadLevel(s);
    }
    
    void SetState(StateName s)
    {
        state = s;
        ActivateScreen();
    }
    
    void SetTweenDefaults()
    {
        iTween.moveDefaultTransition = iTween.EasingType.easeInOutQuart;
        iTween.rotateDefaultTransition = iTween.EasingType.easeInOutQuart;
        iTween.moveDefaultTime = 1.5f;
        iTween.rotateDefaultTime = 1.5f;
    }
    
    void SetAndTweenCamera(StateName s)
    {
        SetState(StateName.TRANSITION);
        
        // The screens array must follow the enum order and each entry needs a HubGuiScreen with
        // camPos set, because the enum value is used directly as the index.
        Transform target = screens[(int)s].GetComponent<HubGuiScreen>().camPos;
        iTween.RotateToWorld(gameObject, null, 0, target.eulerAngles);
        // Hands "SetState" and the target state to the move tween as a callback name and argument,
        // so the new screen appears once the move ends.
        iTween.moveToWorld(gameObject, null, 0, target.position, null, "SetState", s);
    }
}
