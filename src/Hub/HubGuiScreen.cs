/*
 * Base for hub screens. Start takes a child camera as this screen's camera target and switches
 * that camera off. It also finds the sibling "Main Camera", which acts as the controller. The
 * Button overloads tint by mouse rollover and, when clicked, either log, send a message with this
 * screen's GameObject, or send a message with a string.
 */
using UnityEngine;

public class HubGuiScreen : MonoBehaviour {
    public Color highlight = new Color(1, 1, 0);
    public Color inactive = new Color(0.5f, 0.5f, 0.5f);
    
    public Rect containerRect;
    public Rect leftRect;
    public Rect rightRect;
    
    GameObject controller;
    public Transform camPos;
    public GUISkin style;
    
    public void Start()
    {
        Camera cam = transform.GetComponentInChildren<Camera>();
        
        if (cam != null)
        {
            camPos = cam.transform;
            cam.gameObject.active = false;
        } else
        {
            Debug.Log("Screen doesn't have camera!!!");
        }
        
        // Looks up "Main Camera" among the parent's children, so the screen and the controller
        // camera must be siblings.
        controller = transform.parent.FindChild("Main Camera").gameObject;
        
        Start_SetupRects();
    }

    void Start_SetupRects()
    {
        // On an 800×600 screen, containerRect is (200,250,400,100), leftRect is (200,275,100,50)
        // and rightRect is (500,275,100,50).
        containerRect = new Rect(Screen.width/2 - 200, Screen.height/2 - 50, 400, 100);
        float x = Screen.width / 2f - 200;
        float y = Screen.height / 2f - 25;
        leftRect = new Rect(x, y, 100, 50);
        rightRect = new Rect(x + 300, y, 100, 50);
    }

    public void GUI_Start()
    {
        GUI.skin = style;
    }

    public void Rollover(Rect r)
    {
        // Input.mousePosition counts y from the bottom while GUI rects count it from the top, so y
        // is flipped before the hit test.
        GUI.color = r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) ? highlight : inactive;
    }

    public void Button(Rect r, string title)
    {
        Rollover(r);
        if (GUI.Button(r, title))
        {
            Debug.Log(title);
        }
    }
    
    public void Button(Rect r, string title, string message)
    {
        Rollover(r);
        if (GUI.Button(r, title))
        {
            Debug.Log("sending " + message);
            // Passes this screen's GameObject, which the controller's GoTo methods deactivate
            // before moving the camera.
            controller.SendMessage(message, gameObject);
        }
    }

    public void Button(Rect r, string title, string message, string stringData)
    {
        Rollover(r);
        if (GUI.Button(r, title))
        {
            Debug.Log("sending " + message);
            controller.SendMessage(message, stringData);
        }
    }
}
