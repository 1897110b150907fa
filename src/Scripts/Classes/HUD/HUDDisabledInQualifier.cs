/*
 * At Start, deactivates this object and all its children when the race's map number is 0.
 */
using UnityEngine;

public class HUDDisabledInQualifier : MonoBehaviour {
    public void Start()
    {
		int map = RaceData.Instance.MapNumber;
		if (map == 0)
        {
            gameObject.SetActiveRecursively(false);
        }
    }
}
