/*
 * Sells one mod for cash. SetStringId picks the mod and reloads its price from the string table.
 * AttemptPurchase unlocks the mod and deducts the cost when EconomyManager.Cash covers it, firing
 * onPurchaseSuccess or onPurchaseFailure.
 */
using UnityEngine;
using PigeonCoopToolkit.Utillities;

public class HubModPurchaseScreen : MonoBehaviour {

	public	string 		purchaseModId;

	public PKEvent onOpenScreen;
	public PKEvent onCloseScreen;
	public PKEvent onPurchaseSuccess;
	public PKEvent onPurchaseFailure;
    
    public int purchaseCost = 5000;

    public bool CanPurchase {
        get {
            return EconomyManager.Cash >= purchaseCost;
        }
    }

	public void SetStringId(string modId) {
		purchaseModId = modId;
		LoadCostSettings();
	}

	public void OpenScreen() {
		onOpenScreen.Exec(this);			
	}

	public void CloseScreen() {
		Debug.Log("Closing purchase screen");
		onCloseScreen.Exec(this);
	}

	public void AttemptPurchase() {
        if (CanPurchase) {
            
            // Sets the FirstPod_Built flag before the unlock and the cash deduction.
            PlayerPrefs.SetInt("FirstPod_Built",1);
            
            EconomyManager.Unlock(purchaseModId);
            EconomyManager.Cash -= purchaseCost;
            onPurchaseSuccess.Exec(this);
        }
        else {
            onPurchaseFailure.Exec(this);
        }
	}
	
	void LoadCostSettings() {
        string str;
		// With no entry, purchaseCost keeps its previous value; on a parse failure TryParse writes
		// 0 into it before the warning.
		if ( StringTable.Lookup(purchaseModId, "purchasecost",out str) ) {
			// try and parse the value
            if (!int.TryParse(str, out purchaseCost)) {
                Debug.LogWarning( string.Format("PURCHASE SCREEN: {0} doesn't have a valid purchase cost", purchaseModId));
            }
        }
    }
}
