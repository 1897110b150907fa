/*
 * Recomputes the car's stats from its mods every frame and sends each stat, mapped through scale
 * and offset, to its bar object as a broadcast "SetValue" message. Bars left unassigned are
 * skipped.
 */
using UnityEngine;

public class HubCarStatsGraph : MonoBehaviour {

    public CarSetupBehaviour car;

    public GameObject topSpeed;
    public GameObject acceleration;
    public GameObject grip;
    public GameObject drift;
    public GameObject boostSpeed;
    public GameObject boostTime;

    CarStatsObject stats;

    float offset = 0.2f;
    float scale = 2f;

    public void Update()
    {
        stats = car.mods.CalcStats();
        // The bar value is 2 × stat + 0.2, so a topSpeed of 0.3 becomes 0.8; HubScaleBar then
        // clamps the value to 0–1.
        if ( topSpeed != null) topSpeed.BroadcastMessage("SetValue", scale * stats.topSpeed + offset);
        if ( acceleration != null) acceleration.BroadcastMessage("SetValue", scale * stats.acceleration + offset);
        if ( grip != null) grip.BroadcastMessage("SetValue", scale * stats.grip + offset);
        if ( drift != null) drift.BroadcastMessage("SetValue", scale * stats.drift + offset);
        if ( boostSpeed != null) boostSpeed.BroadcastMessage("SetValue", scale * stats.boostSpeed + offset);
        if ( boostTime != null) boostTime.BroadcastMessage("SetValue", scale * stats.boostEffiency + offset);
    }
}
