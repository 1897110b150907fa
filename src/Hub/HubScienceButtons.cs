/*
 * Start clones the button prefab at each child of buttonsRoot, parents the clone here and copies
 * the reference child's name. That name decides each button's mod type, family and save key. Child
 * buttons report selection through DoSelectMod, which stores the key and fires onModSelected.
 */
using UnityEngine;

public class HubScienceButtons : MonoBehaviour {

    public Transform buttonsRoot;
    public GameObject buttonPrefab;

    private GameObject screenInstance;

    public PKEvent onModSelected;

    private string currentMod = string.Empty;

    public string CurrentMod
    {
        get { return currentMod; }
    }
	// Use this for initialization
	public void Start () {
	    for(int i=0; i<buttonsRoot.GetChildCount(); i++) {
            Transform refTransform = buttonsRoot.GetChild(i);

            GameObject go = (GameObject)Object.Instantiate(buttonPrefab, refTransform.transform.position, refTransform.transform.rotation);
            go.transform.parent = transform;
            go.name = refTransform.name;
        }
	}

    public void UpdateButtonStates()
    {
        // BroadcastMessage reaches this object and all its descendants, so every cloned button
        // refreshes its material and lock state.
        BroadcastMessage("UpdateButtonState");
    }

    public void DoSelectMod(string key)
    {
        currentMod = key;
        onModSelected.Exec(this);
    }
}
