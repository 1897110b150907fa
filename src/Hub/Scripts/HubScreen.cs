/*
 * Hub menu screen in a navigation tree. ActivateChild enables a child and records this screen as
 * its parent, unless the child is already this screen's parent. It then deactivates this screen
 * and broadcasts OnPreActivate and then OnActivate through the child. On activation a screen
 * becomes the static activeScreen, fires onActivate, and shows its tutorial the first time,
 * remembered by a PlayerPrefs flag per tutorial name.
 */
using UnityEngine;

public class HubScreen : MonoBehaviour {
	public	HubScreen		parent;
	public	HubScreen		tutorialScreen;
	
	public	HubScreen[]	multiTutorialScreens;
	public	string	multiTutorialPrefKey;
	
	public	PKEvent		onActivate;
	public	PKEvent		onDeactivate;
	
	 
	public static HubScreen activeScreen;
	
	public	bool		delayTutorial;
	public	float		delayTutorialAmount;
	
	public void ActivateChild(HubScreen child) {
		if (child != this && child != null) {
			// Skipping the assignment when going back up keeps a parent from being made the child
			// of its own child.
			if (child != parent) {
				child.parent = this;
			}
			child.gameObject.SetActiveRecursively(true);
			BroadcastMessage("OnDeactivate", SendMessageOptions.DontRequireReceiver);
			gameObject.SetActiveRecursively(false);
			child.gameObject.BroadcastMessage("OnPreActivate", SendMessageOptions.DontRequireReceiver);
			child.gameObject.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
		}
	}
	
		
	public void OnActivate() {
		Debug.Log("activating hub screen " + name);
		activeScreen = this;
		onActivate.Exec(this);
		
		HubScreen tut = GetTutorial();
		string screenKey = string.Empty;
		
		if (tut) {
			screenKey = "hubtutorial_"+tut.name;
			// GetInt gives 0 for a missing key, so an unseen tutorial shows once and is then
			// flagged with 1.
			if (PlayerPrefs.GetInt(screenKey) == 0) {
				Debug.Log("Showing tutorial screen " + screenKey);
				if (delayTutorial) {
					// ShowTutorial is invoked by name after delayTutorialAmount seconds, while the
					// seen flag is set at once.
					Invoke("ShowTutorial", delayTutorialAmount);
				} else {
					ShowTutorial();
				}
				PlayerPrefs.SetInt(screenKey, 1);		
			}
		}
		if (TutorialButton.instance) {
			// Shows the tutorial button only when this screen has a tutorial flagged as seen,
			// which after the block above includes the first visit.
			TutorialButton.instance.gameObject.SetActiveRecursively(tut != null && PlayerPrefs.GetInt(screenKey) != 0);	
		}
	}
	
	HubScreen GetTutorial() {
		HubScreen tut = null;
		
		// A missing key gives index 0, so the first multi-tutorial entry is the default; an
		// out-of-range index or a null entry falls back to tutorialScreen.
		int index = PlayerPrefs.GetInt(multiTutorialPrefKey);
		if (multiTutorialScreens.Length > index && index >= 0) {
			tut = multiTutorialScreens[index];
		}
		if (!tut) {
			tut = tutorialScreen;
		}
		return tut;
	}
	
	public void ShowTutorial() {
		HubScreen tut = GetTutorial();
		
		if (tut) {
			if (HubTutorialBackground.instance) {
				HubTutorialBackground.instance.SetActiveRecursively(true);	
			}
			tut.gameObject.SetActiveRecursively(true);
			// Because tut is a HubScreen, this also runs its OnActivate, which makes it the
			// activeScreen.
			tut.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void HideTutorialBackground() {
		if (HubTutorialBackground.instance) {
			HubTutorialBackground.instance.SetActiveRecursively(false);	
		}
	}
	
	public void OnDeactivate() {
		onDeactivate.Exec(this);
	}	
}
