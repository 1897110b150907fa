/*
 * Draws a column of HubGuiElement items inside area and moves keyboard focus between them with the
 * arrow keys. When the focus index changes, the old element's isFocused flag is cleared and the
 * new element's flag is set.
 */
using UnityEngine;

public class HubGui : MonoBehaviour {

    public int focus;
    public HubGuiElement[] elements;
    public Rect area = new Rect();

    public void OnGUI()
    {

        GUILayout.BeginArea(area);
        foreach (HubGuiElement el in elements)
        {
            el.DrawGUI();
        }
        GUILayout.EndArea();
    }
	
    public void Update() {

        if (elements.Length == 0) return;

        int oldVal = focus;

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            focus++;
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            focus--;
        }

        // Clamping keeps focus inside the array. Pressing Down on the last element leaves focus
        // unchanged, so no flags are flipped.
        focus = Mathf.Clamp(focus, 0, elements.Length - 1);

        if (oldVal != focus)
        {
            elements[oldVal].isFocused = false;
            elements[focus].isFocused = true;
        }
	}
}
