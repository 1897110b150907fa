/*
 * Shows a login prompt only while the player is not logged in. Awake finds or creates a
 * SocialManager and hides all child renderers. After one second, Check repeats the lookup and
 * either deactivates the whole object when logged in or turns the renderers back on. Triggering
 * the prompt opens the login level.
 */
using UnityEngine;
using System.Collections;

public class HubNavLogin : MonoBehaviour {
	public SocialManager socialManager;
	public GameObject socialManagerPrefab;

	public void Awake() {
		
		//////////////////////////////////////////////////////////////////
		if (SocialManager.Instance == null) {
			//try to instantiate a Social Manager
			GameObject created = Instantiate(socialManagerPrefab) as GameObject;
			// A null result from the instantiate cast leaves socialManager null.
			socialManager = created != null ? created.GetComponent<SocialManager>() : null;
		}
		else {
			socialManager = SocialManager.Instance;
		}
		//////////////////////////////////////////////////////////////////
		//turn it off
		Renderer[] renders = this.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer mr in renders) {
			mr.enabled = false;
		}
		
		// Check runs once after one second; it contains no yield, so it runs like an ordinary
		// method.
		Invoke("Check", 1);
	}	
	
	public IEnumerator Check() {
		//////////////////////////////////////////////////////////////////
		if (SocialManager.Instance == null) {
			//try to instantiate a Social Manager
			GameObject created = Instantiate(socialManagerPrefab) as GameObject;
			socialManager = created != null ? created.GetComponent<SocialManager>() : null;
		}
		else {
			socialManager = SocialManager.Instance;
		}
		//////////////////////////////////////////////////////////////////
		if (socialManager.IsLoggedIn())
			this.gameObject.SetActiveRecursively(false);
		else {
			// Not logged in: reveal the renderers hidden in Awake.
			Renderer[] renders = this.gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer mr in renders) {
				mr.enabled = true;
			}
		}
		
		return null;
	}

	public void OnTrigger() {
			socialManager.LaunchLoginLevel();
	}
}
