/*
 * Switches the hub to another screen. If a screen is active, it goes through that screen's
 * ActivateChild. Otherwise it activates the target's hierarchy and sends it OnActivate directly.
 */
using UnityEngine;

public class HubNavChange : MonoBehaviour {

    public HubScreen activateScreen;
    
    public HubScreen currentHubScreen;

    public void DoHubChange(HubScreen to) {

        // A null target is ignored.
        if (to == null) {
            return;
        }
        
        Debug.Log("HubNavChange: DoHubChange " + to.name);
        
        if (HubScreen.activeScreen != null) {
            HubScreen.activeScreen.ActivateChild(to);
        } else {
            to.gameObject.SetActiveRecursively(true);
            to.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
        }
    }
}
