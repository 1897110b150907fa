/*
 * Draws a panel of progress and economy cheat buttons, shown only in the editor and only after R
 * has toggled it on. Progress is kept as PlayerPrefs flags: a key holding 1 means unlocked, and a
 * missing key means locked. SetChapter and SetKey write those flags through the key names
 * EconomyManager builds, while the pod, mod and cash buttons call EconomyManager directly. Buttons
 * are grouped in 100-pixel columns around the horizontal centre of the bottom edge.
 */
using UnityEngine;

public class HubCheats : MonoBehaviour {

    private bool displayCheats;

    void OnGUI() {
        // Both checks run on every GUI pass, so the panel stays hidden in builds even if R was
        // pressed.
        if (!displayCheats) return;
        if (!Application.isEditor) return;

        if( GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height - 30, 100, 30), "reset all")) {
            // DeleteAll wipes every saved preference, not only progress, and then re-unlocks the
            // first race of map 1 so the starting race stays open.
            PlayerPrefs.DeleteAll();
            SetKey(EconomyManager.GetRaceUnlockedKey(1, 1), true);
        }

        // The "finish" buttons pass true, which also opens the first race of the next chapter; the
        // "unlock races" buttons pass false and open only chapters 1 to N.
        if(GUI.Button(new Rect(Screen.width / 2, Screen.height - 16, 100, 16), "finish chapter 3")) {
            SetChapter(3, true);
        }
        if (GUI.Button(new Rect(Screen.width / 2, Screen.height - 30, 100, 16), "finish chapter 2"))
        {
            SetChapter(2, true);
        }
        if (GUI.Button(new Rect(Screen.width / 2, Screen.height - 46, 100, 16), "finish chapter 1"))
        {
            SetChapter(1, true);
        }
        if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height - 16, 100, 16), "unlock races ch3"))
        {
            SetChapter(3, false);
        }
        if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height - 30, 100, 16), "unlock races ch2"))
        {
            SetChapter(2, false);
        }
        if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height - 46, 100, 16), "unlock races ch1"))
        {
            SetChapter(1, false);
        }
    
        if( GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height - 30, 100, 30), "give all pods")) {
            EconomyManager.CheatGiveAllPods();
        }
        
        if( GUI.Button(new Rect(Screen.width / 2 - 300, Screen.height - 16, 100, 16), "Give Mods Lvl3")) {
            EconomyManager.CheatGiveAllMods( 3 );
        }

        if( GUI.Button(new Rect(Screen.width / 2 - 300, Screen.height - 30, 100, 16), "Give Mods Lvl2")) {
            EconomyManager.CheatGiveAllMods( 2 );
        }

        if( GUI.Button(new Rect(Screen.width / 2 - 300, Screen.height - 46, 100, 16), "Give Mods Lvl1")) {
            EconomyManager.CheatGiveAllMods( 1 );
        }

        if( GUI.Button(new Rect(Screen.width / 2 + 200, Screen.height - 16, 100, 16), "$1mil")) {
            EconomyManager.Cash += 1000000;
        }
        
        if( GUI.Button(new Rect(Screen.width / 2 + 200, Screen.height - 32, 100, 16), "$1000")) {
            EconomyManager.Cash += 1000;
        }
    }
    
    void resetAll() {
        setProgress(false);
    }
    
    void unlockAll() {
        setProgress(true);
    }
    
    /// <summary>
    /// Always opens the hub, map 1 and race 1 of map 1; all other maps and races are set or removed
    /// according to the unlocked flag.
    /// </summary>
    void setProgress(bool unlocked) {
        SetKey("hub_Unlocked", true);
        SetKey(EconomyManager.GetMapUnlockedKey(1), true);
        SetKey(EconomyManager.GetMapUnlockedKey(2), unlocked);
        SetKey(EconomyManager.GetMapUnlockedKey(3), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(1, 1), true);
        SetKey(EconomyManager.GetRaceUnlockedKey(1, 2), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(1, 3), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(2, 1), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(2, 2), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(2, 3), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(3, 1), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(3, 2), unlocked);
        SetKey(EconomyManager.GetRaceUnlockedKey(3, 3), unlocked);
    }
    
    /// <summary>
    /// Unlocking stores 1, while locking deletes the key rather than storing 0, so code that checks
    /// for the key's existence sees it as locked.
    /// </summary>
    public void SetKey(string key, bool unlocked) {
        if(unlocked) {
            PlayerPrefs.SetInt(key, 1);
        } else {
            PlayerPrefs.DeleteKey(key);
        }
    }

    /// <summary>
    /// Unlocks maps 1 to chapter together with all three of their races. For example, SetChapter(2,
    /// true) unlocks maps 1–2 with races 1–3, then map 3 and its race 1. With chapter 3 and nextMap
    /// true, the keys for map 4 are written as well.
    /// </summary>
    public void SetChapter(int chapter, bool nextMap)
    {

        for (int i = 1; i <= chapter; i++)
        {
            SetKey(EconomyManager.GetMapUnlockedKey(i), true);
            SetKey(EconomyManager.GetRaceUnlockedKey(i, 1), true);
            SetKey(EconomyManager.GetRaceUnlockedKey(i, 2), true);
            SetKey(EconomyManager.GetRaceUnlockedKey(i, 3), true);
        }

        if (nextMap == true)
        {
            SetKey(EconomyManager.GetMapUnlockedKey(chapter + 1), true);
            SetKey(EconomyManager.GetRaceUnlockedKey(chapter + 1, 1), true);
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            displayCheats = !displayCheats;
        }
    }
}
