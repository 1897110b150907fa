/*
 * Fires onKeyExists or onKeyNotExists, passing itself, depending on whether the PlayerPrefs key
 * exists when DoKeyCheck runs.
 */
using UnityEngine;

public class PlayerPrefsKeyCheck : MonoBehaviour
{
	public string key;
	public PKEvent onKeyExists;
	public PKEvent onKeyNotExists;
	
	public void DoKeyCheck()
	{
		if(PlayerPrefs.HasKey(key))
		{
			onKeyExists.Exec(this);
		}
		else
		{
			onKeyNotExists.Exec(this);
		}
	}
}
