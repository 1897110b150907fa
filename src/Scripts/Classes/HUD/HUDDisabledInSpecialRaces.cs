/*
 * At Start, deactivates this object and all its children when the race's map number is 0 or 4.
 */
using UnityEngine;

public class HUDDisabledInSpecialRaces : MonoBehaviour {
    public void Start()
    {
        int map = RaceData.Instance.MapNumber;
		if (map == 0 || map == 4)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
