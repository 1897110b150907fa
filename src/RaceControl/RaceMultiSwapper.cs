/*
 * At start, activates at most one swap object, the one with the highest supportPercent not above
 * RaceSupportCounter.RaceProgress, and deactivates every other entry; if no threshold is reached,
 * all are deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceMultiSwapper : MonoBehaviour
{
    // N pairs of objects
    [Serializable]
    public class Entry : IComparable<Entry>
    {
        public GameObject swapObject;
        public float supportPercent;

        public int CompareTo(Entry other)
        {
            return supportPercent.CompareTo(other.supportPercent);
        }
    }

    public List<Entry> swaps;

    // Use this for initialization
    public void Start()
    {
        // Sort the list
        swaps.Sort();

        Entry swapToEnable = null;
        float support = RaceSupportCounter.RaceProgress;
        foreach (Entry e in swaps)
        {
            // Stopping early works only because the list was sorted ascending; with thresholds 0,
            // 0.5 and 0.8 and progress 0.6, the 0.5 entry is picked.
            if (e.supportPercent > support)
                break;

            swapToEnable = e;
        }

        foreach (Entry e in swaps)
        {
            if (e.swapObject == null)
                continue;

            e.swapObject.SetActiveRecursively(e == swapToEnable);
        }
    }
}
