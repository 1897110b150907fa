/*
 * Fires onPrefKeyExists or onPrefKeyNotExist depending on whether PlayerPrefs holds prefKey, and
 * only when CheckPrefKey is called.
 */
using UnityEngine;

public class PrefKeyExists : MonoBehaviour {
	
	public PKEvent onPrefKeyExists;
	public PKEvent onPrefKeyNotExist;
	
	public string prefKey = string.Empty;
	
	public void CheckPrefKey()
	{
		if(PlayerPrefs.HasKey(prefKey))
		{
			onPrefKeyExists.Exec(this);
		}
		else
		{
			onPrefKeyNotExist.Exec(this);
		}
	}
	
}
