/*
 * At start, shows newObject once RaceSupportCounter.RaceProgress reaches switchAtSupport (0.5 by
 * default), otherwise defaultObject, and hides the other one.
 */
using UnityEngine;

public class RaceObjectSwapper : MonoBehaviour {

    public GameObject defaultObject;
    public GameObject newObject;
    public float switchAtSupport = 0.5f;

    // Use this for initialization
	public void Start ()
    {
        if (RaceSupportCounter.RaceProgress >= switchAtSupport)
        {
            SwitchObjects(defaultObject, newObject);
        }
        else
        {
            SwitchObjects(newObject, defaultObject);
        }
	}

    // Switch out the objects we have
    private static void SwitchObjects(GameObject off, GameObject on)
    {
        if (off != null)
        {
            off.SetActiveRecursively(false);
        }

        if (on != null)
        {
            // The shown object is activated only when it has no parent or its parent is active, so
            // it is not turned on under a parent that is inactive.
            if (on.transform.parent == null || on.transform.parent.gameObject.active)
            {
                on.SetActiveRecursively(true);
            }
        }
    }
}
