/*
 * Looks up a string table entry's text field, replaces its newlines with ~p2~~c~, appends a final
 * ~p2~ and shows the result through SparkyWidget. With onlyTriggerOnce set, only the first call of
 * either method shows anything, because both share the triggered flag.
 */
using UnityEngine;

public class SparkyTextEvent : MonoBehaviour {
    public string messageId;
    public bool onlyTriggerOnce = false;
    
    private bool triggered = false;
    
    public void DoSparkyText() {
        if (onlyTriggerOnce && triggered) return;

        string text;
        StringTable.Lookup(messageId, "text", out text);
        text = StringOps.ReplaceNewlines(text, "~p2~~c~") + "~p2~";
        
        SparkyWidget.ShowSparkyText(text);
        
        triggered = true;
    }
    /// <summary>
    /// Works like DoSparkyText but takes the id as an argument and logs the looked-up text first.
    /// </summary>
    public void DoSparkyTextEx(string id) {
        if (onlyTriggerOnce && triggered) return;

        string text;
        StringTable.Lookup(id, "text", out text);
        Debug.Log("Sparky Text:" + text);
        
        text = StringOps.ReplaceNewlines(text, "~p2~~c~") + "~p2~";
        
        SparkyWidget.ShowSparkyText(text);
        
        triggered = true;
    }
}
