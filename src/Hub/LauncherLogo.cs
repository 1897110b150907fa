/*
 * Draws the logo at its native size in the bottom-right corner on every GUI pass.
 */
using UnityEngine;

public class LauncherLogo : MonoBehaviour 
{
    public Texture2D logo;

    void OnGUI()
    {
        GUI.DrawTexture(new Rect(Screen.width - logo.width, Screen.height - logo.height, logo.width, logo.height), logo);
    }
}
