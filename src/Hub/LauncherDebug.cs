/*
 * Debug launcher that draws a button for each level and loads the matching scene when it is
 * clicked. levels and level_titles are paired by index, so level_titles needs at least as many
 * entries as levels.
 */
using UnityEngine;

public class LauncherDebug : MonoBehaviour {
    public string[] levels;
    public string[] level_titles;
    
    Rect[] rects;
    public GUISkin style;
    
    public Texture2D logo;
    
    public Color highlight = new Color(1, 1, 0);
    public Color inactive = new Color(0.5f, 0.5f, 0.5f);
    
    // Use this for initialization
    void Start () 
    {
        rects = new Rect[levels.Length];
        
        float x = Screen.width;
        float y = Screen.height;
        float h = 30;
        
        // For a 1200×600 screen with 4 levels: x becomes 900 and y becomes 100, then 25. Each rect
        // is (150, 50 + 30i, 300, 30).
        x -= x/4;
        y /= 6;
        
        y /= rects.Length;
        
        for (int i = 0; i < rects.Length; i++)
        {
            rects[i] = new Rect(x / 6, y * 2 + h * i, x / 3, h);
        }
    }
    
    void OnGUI()
    {
        GUI.skin = style;
        
        GUI.DrawTexture(new Rect(Screen.width - logo.width, Screen.height - logo.height, logo.width, logo.height), logo);
        
        for (int i = 0; i < rects.Length; i++)
        {
            bool button = GUI.Button(rects[i], level_titles[i]);
            
            if (button)
            {
                Application.LoadLevel(levels[i]);
            }
        }
    }
    
    public void Rollover(Rect r)
    {
        GUI.color = r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) ? highlight : inactive;
    }
}
