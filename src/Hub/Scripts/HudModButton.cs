/*
 * Button for one car mod, identified by modType and modFamily. Its level comes from which mod
 * names EconomyManager reports as unlocked. DoUpdateStatus lights one light per level and offers
 * an upgrade while pods outnumber the level and the level is below 3. Selecting the mod writes its
 * name under the slot key received through OnSlotSelected, and focus changes set or clear
 * PlayerPrefs flags for it.
 */
using UnityEngine;

public class HudModButton : MonoBehaviour
{	
	public	enum	EventTargets
	{
		Self,
		Parent
	}
	
	/// <summary>
	/// Self and Parent carry EventTargets values, the enum type named on onUpgradeAttempt's
	/// attribute.
	/// </summary>
	[PKEventSource(EventTargets.Self)]
	public GameObject Self {
		get {
			return gameObject;	
		}
	}
	[PKEventSource(EventTargets.Parent)]
	public GameObject Parent {
		get {
			return (transform.parent != null ? transform.parent.gameObject : null);	
		}
	}
	
	public PodToResearchData podDataPrefab;
	
    public CarModData.Type modType;
    public ModFamily modFamily;
	
	[PKEventField(typeof(EventTargets))]
	public PKEvent		onUpgradeAttempt;
	
	public	PKEvent		onAppliedToCar;
	public	PKEvent		onRemovedFromCar;
	public	PKEvent		onSlotSelected;
	
	public	GameObject[]	levelLights;
	public	GameObject  upgradeButton;
	
	
	public enum ModFamily {
		ModFamilyA,
		ModFamilyB,
		ModFamilyC,
	}

	/// <summary>
	/// Empty until OnSlotSelected arrives; while empty, AssignMod writes no slot.
	/// </summary>
	string	slotPrefKey = string.Empty;

	public string FirstLevelModName {
		get {
			return CalcFirstLevelModName();
		}
	}
	
	public string NextUpgradeName {
		get {
			return CalcNextUpgradeName();	
		}
	}
	
    public string ModName {
        get {
            return CalcModName();
        }
    }

    public int ModLevel {
        get {
            return CalcModLevel();
        }
    }

    public string TypeName {
        get {
            return CalcTypeName();
        }
    }
    

    public string FamilyName {

        get {
            return CalcFamilyName();
        }
    }
	
	public void OnActivate() {
		DoUpdateStatus();
	}
	
	public void DoUpdateStatus() {
		int modLevel = ModLevel;
		int podCount = GetPodCount();
		
		// Every levelLights entry must be set; at level 2, lights 0 and 1 turn on and the rest
		// turn off.
		for(int i=0;i< levelLights.Length; i++)
		{
			levelLights[i].SetActiveRecursively( (i<modLevel));
		}
		
		if (upgradeButton != null) {
            // With 3 pods and level 2 the button shows; at level 3 it hides whatever the pod
            // count.
            upgradeButton.SetActiveRecursively(podCount > modLevel && modLevel < 3);
		}
	}
	
	public void DoAttemptUpgrade()
	{
		onUpgradeAttempt.Exec(this);
	}
	
	public void DoSelectMod()
	{
		AssignMod();
		onAppliedToCar.Exec(this);
	}
	
	public void OnSlotSelected(string prefKeyName) {
		slotPrefKey = prefKeyName;
		onSlotSelected.Exec(this);
	}
	
	string CalcFamilyName() {
        switch (modFamily)
        {
            case ModFamily.ModFamilyA:
                return "A";
            case ModFamily.ModFamilyB:
                return "B";
            case ModFamily.ModFamilyC:
                return "C";
        }
        // Reached only for a value outside the three named families.
        return "INVALID";		
	}
	
    string CalcTypeName() {
        switch (modType)
        {
            case CarModData.Type.Boost:
                return "Boost";
            case CarModData.Type.Handling:
                return "Handling";
            case CarModData.Type.Power:
                return "Power";
        }
        return "INVALID";
    }

	/// <summary>
	/// e.g. Power in family B at level 2 gives CarMod_Power_B_Lvl2; at level 0 it gives a Lvl0
	/// name.
	/// </summary>
	string CalcModName() {
        return string.Format("CarMod_{0}_{1}_Lvl{2}", TypeName, FamilyName, ModLevel);
	}

    string CalcNextUpgradeName() {
        return string.Format("CarMod_{0}_{1}_Lvl{2}", TypeName, FamilyName, ModLevel + 1);
    }
	
	string CalcFirstLevelModName() {
		// Unlike the other names, this one is fixed at Lvl1 and ends in _unlocked.
		return string.Format("CarMod_{0}_{1}_Lvl1_unlocked", TypeName, FamilyName);
	}
	
	/// <summary>
	/// Counts consecutive unlocked levels from Lvl1 and stops at the first locked one, so a locked
	/// level hides any later ones. The loop checks Lvl1 to Lvl4, so the result ranges from 0 to 4.
	/// </summary>
	int CalcModLevel() {
		int level = 0;
		
		for (; level <= 3; level++) {
			string modName = string.Format("CarMod_{0}_{1}_Lvl{2}", TypeName, FamilyName, level+1);
			if (!EconomyManager.HasModBeenUnlocked(modName)) {
				break;
			}
		}
		
		
		return level;
	}

	public void OnChildGainFocus(UIObjectBehaviour child) {
		SetSparkyKeyState(true);
	}
	public void OnChildGainFocusLocked(UIObjectBehaviour child) {
		SetSparkyKeyState(true);
	}
	public void OnChildLoseFocus(UIObjectBehaviour child) {
		SetSparkyKeyState(false);
	}
	public void OnChildLoseFocusLocked(UIObjectBehaviour child) {
		SetSparkyKeyState(false);
	}
	/// <summary>
	/// Clears the flags when the button is disabled, so they don't persist once the button is
	/// hidden.
	/// </summary>
	public void OnDisable() {
		SetSparkyKeyState(false);
	}

	public void SetSparkyKeyState(bool enabled) {
		// e.g. family A with type Boost gives ModA_Boost_Selected. Mod_Selected is shared, so any
		// button losing focus or being disabled deletes it.
		string key = string.Format("Mod{0}_{1}_Selected",CalcFamilyName(), CalcTypeName());
        Debug.Log(string.Format("Mod Button: {0} {1}", key, enabled ? "true": "false"));
		if (enabled) {
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.SetInt("Mod_Selected", 1);
		}
		else {
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.DeleteKey("Mod_Selected");
		}
	}

	int GetPodCount() {
		// Asks EconomyManager for the pod count for this type and family, passing podDataPrefab
		// along.
		return EconomyManager.GetPodCount(podDataPrefab, new PodToResearchData.PodData(modType, modFamily));
	}
	
	void AssignMod() {
		string modName = ModName;
        Debug.Log(string.Format("HudAssignMod: assigning mod {0} to slot {1}", modName, slotPrefKey));
		// Removing the name from all three slot keys first keeps one mod from sitting in two
		// slots.
		string[] oldModPrefsKeys = new string[]{"PlayerCar_FrontMod", "PlayerCar_MiddleMod", "PlayerCar_RearMod"};
		foreach (string k in oldModPrefsKeys) {
			if (PlayerPrefs.GetString(k) == modName) {
				PlayerPrefs.DeleteKey(k);	
			}
		}
		// With no slot chosen, the mod is only removed from its old slot.
		if (slotPrefKey.Length > 0)
			PlayerPrefs.SetString(slotPrefKey, modName);
	}
}
