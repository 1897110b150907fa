/*
 * Research mod button whose behaviour comes from its object name. The name selects the mod type
 * and family, and it is also the save key: the mod counts as unlocked when PlayerPrefs holds the
 * name plus "_unlocked". After enabling, it sets its material from the family data for its type,
 * sets the emission by lock state, and fires the locked or unlocked event. DoSelectMod reports the
 * name to the parent.
 */
using UnityEngine;
using System.Collections;

public class HubScienceButton : MonoBehaviour {

    [System.Serializable]
    public class ModFamilyData
    {
        public Material boostMaterial;
        public Material powerMaterial;
        public Material handlingMaterial;
    }

    public PKEvent onInitLocked;
    public PKEvent onInitUnlocked;

    public ModFamilyData familyA;
    public ModFamilyData familyB;
    public ModFamilyData familyC;

    public void OnEnable()
    {
        StartCoroutine(InitCoroutine());
    }

    public CarModData.Type ModType
    {
        get
        {
            // Anything without "Boost" or "Handling" counts as Power. For example,
            // "Mod_B_Handling" gives Handling in family B, and a name without "_A_" or "_B_" falls
            // to family C.
            if (name.Contains("Boost")) return CarModData.Type.Boost;
            else if (name.Contains("Handling")) return CarModData.Type.Handling;
            return CarModData.Type.Power;
        }
    }

    public HudModButton.ModFamily ModFamily
    {
        get
        {
            if (name.Contains("_A_")) return HudModButton.ModFamily.ModFamilyA;
            else if (name.Contains("_B_")) return HudModButton.ModFamily.ModFamilyB;
            return HudModButton.ModFamily.ModFamilyC;
        }
    }

    public string ModKey
    {
        get { return name; }
    }

    public bool Unlocked
    {
        // Only the key's existence is checked, not its value.
        get { return PlayerPrefs.HasKey(ModKey + "_unlocked"); }
    }

    public void UpdateButtonState()
    {
        switch (ModFamily)
        {
            case HudModButton.ModFamily.ModFamilyA:
                SetButtonMaterial(familyA);
                break;
            case HudModButton.ModFamily.ModFamilyB:
                SetButtonMaterial(familyB);
                break;
            case HudModButton.ModFamily.ModFamilyC:
                SetButtonMaterial(familyC);
                break;
        }
        if (Unlocked)
        {
            onInitUnlocked.Exec(this);
        }
        else
        {
            onInitLocked.Exec(this);
        }
    }

    IEnumerator InitCoroutine()
    {
        // Waiting one frame matters because HubScienceButtons renames each clone after
        // Instantiate, which has already run OnEnable. Reading the name immediately would see the
        // prefab's clone name.
        yield return 0;
        UpdateButtonState();
    }

    public void SetButtonMaterial(ModFamilyData data)
    {
        // Only renderers on this object are changed, not those on its children.
        Renderer[] renderers = GetComponents<Renderer >();

        Material mat = null;
        switch (ModType)
        {
            case CarModData.Type.Boost:
                mat = data.boostMaterial;
                break;
            case CarModData.Type.Handling:
                mat = data.handlingMaterial;
                break;
            case CarModData.Type.Power:
                mat = data.powerMaterial;
                break;
        }

        foreach (Renderer r in renderers)
        {
            r.material = mat;
            // Unlocked buttons get a dim gray emission; locked ones get none.
            r.material.SetColor("_Emission", (Unlocked ? new Color(0.3f, 0.3f, 0.3f, 1f) : Color.black));
        }
    }

    public void DoSelectMod()
    {
        transform.parent.SendMessage("DoSelectMod", ModKey);
    }

}
