/*
 * Draws its content as a layout button, white when focused and gray otherwise. The GUI.color set
 * here stays in effect for anything drawn after it.
 */
using UnityEngine;

[System.Serializable]
public class HubGuiButton : HubGuiElement {

    public GUIContent content;

    public override void DrawGUI()
    {
        if (isFocused)
        {
            GUI.color = Color.white;
        }
        else
        {
            GUI.color = Color.gray;
        }

        GUILayout.Button(content);
    }
}
