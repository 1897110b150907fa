/*
 * Erases every PlayerPrefs key and value when DoResetSaveGame is called.
 */
using UnityEngine;

public class ResetSaveGame : MonoBehaviour {

	public void DoResetSaveGame()
	{
		PlayerPrefs.DeleteAll();
	}
}
