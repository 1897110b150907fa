/*
 * Runs the player's car during a race. A coroutine polls every quarter second and moves checkpoint
 * focus messages as the car's next checkpoint changes. Each frame, Update shows or hides the reset
 * prompt, handles the R reset key and turns changes in PlayerStats flags into start and stop
 * events. A reset puts the car on spline-following autopilot, and EndResetAutopilot removes it two
 * seconds later unless the race has finished, in which case autopilot stays on.
 */
using System.Collections;

using UnityEngine;

[RequireComponent(typeof(RaceCompeditor))]
public class RacePlayerCar : RaceControllerItem {
    
    public PKEvent onGainingPowerStart;
    public PKEvent onGainingPowerStop;
    public float onGainingPowerStopDelay = 0.5f;
    
    public PKEvent onSellingToGridStart;
    public PKEvent onSellingToGridStop;
    
    /// <summary>
    /// Last seen PlayerStats flags; Update compares against them so each start or stop event fires
    /// once per change rather than every frame.
    /// </summary>
    private bool isPowerGenOn = false;
    private bool isPowerSellToGridOn = false;
    
    /// <summary>
    /// Stays true once set, so PlayerFinished is sent only once even though later checkpoints keep
    /// calling ReachCheckpoint.
    /// </summary>
    private bool hasFinished;
    /// <summary>
    /// Set by the R key so the prompt stays hidden while the missed-checkpoint flag is still true;
    /// cleared once that flag goes false.
    /// </summary>
    private bool m_resetting;

    public void Awake() {
        // Runs for the object's lifetime; nothing in this class stops it.
        StartCoroutine(FocusCheckpointCoroutine());
        
        var setup = GetComponent<CarSetupBehaviour>();
        if (RacePlayerModLoader.Instance != null && setup != null) {
            // Mods are applied only when both the loader singleton and a CarSetupBehaviour exist.
            RacePlayerModLoader.Instance.LoadMods(setup);
        }
    }

    public void ReachCheckpoint(RaceCheckpoint checkpoint) {
        var compeditor = GetComponent<RaceCompeditor>();
        // The checkpoint argument plays no part; finishing is read from the RaceCompeditor
        // instead.
        if (compeditor != null && compeditor.IsFinished && !hasFinished) {
            hasFinished = true;
            Controller.SendMessage("PlayerFinished");
        }
    }
    
    private IEnumerator FocusCheckpointCoroutine() {
        RaceCheckpoint current = null;
        
        while (true) {
            yield return new WaitForSeconds(0.25f);
            
            var compeditor = GetComponent<RaceCompeditor>();
            if (compeditor == null) continue;
            
            // current remembers the last focused checkpoint, so focus messages go out only when
            // the next checkpoint changes. The old one loses focus, the new one gains focus and
            // the one after it gets soft focus.
            if (current != compeditor.NextCheckpoint) {
                if (current != null) current.BroadcastMessage("OnLoseFocus");
                if (compeditor.NextCheckpoint != null) compeditor.NextCheckpoint.BroadcastMessage("OnGainFocus");
                if (compeditor.NextNextCheckpoint != null) compeditor.NextNextCheckpoint.BroadcastMessage("OnGainSoftFocus");
                current = compeditor.NextCheckpoint;
            }
        }
    }
    
    public void OnGUI_Disabled() {
        var car = GetComponent<CarBehaviour>();
        var compeditor = GetComponent<RaceCompeditor>();
        
        // Debug readout of gear, RPM, torque and the car's nearest spline parameter, which
        // searches the whole race spline.
        GUILayout.Label(string.Format("Gear: {0}\nRPM:{1}\nTorque:{2}\nT:{3}", car.Engine.gearId, car.Engine.engineRPM,
                                        car.Engine.engineTorque, compeditor.Controller.GetComponent<RaceData>().raceSpline.GetNearestT(transform.position)));
    }
    
    public void OnEnterPowerZone(RacePowerZone pz) {
        PlayerStats.Instance.OnEnterPowerZone(pz);   
    }
    
    public void OnExitPowerZone(RacePowerZone pz) {
        PlayerStats.Instance.OnExitPowerZone(pz);   
    }

    void UpdateResetPrompt()
    {
        if (!PlayerHUDResetPrompt.Instance)
        {
            return;
        }

        var compeditor = GetComponent<RaceCompeditor>();
        // Shows the prompt while a checkpoint is missed, unless a reset is already under way.
        if (compeditor.HasMissedCheckpoint)
        {
            if (!m_resetting)
            {
                PlayerHUDResetPrompt.Instance.Show();
            }
        }
        else
        {
            m_resetting = false;
            PlayerHUDResetPrompt.Instance.Hide();
        }
    }
    
    public void Update() {
        var compeditor = GetComponent<RaceCompeditor>();

        UpdateResetPrompt();

        if (Input.GetKeyDown(KeyCode.R))
        {
            if (PlayerHUDResetPrompt.Instance) PlayerHUDResetPrompt.Instance.Hide();
            m_resetting = true;
            // The autopilot is scheduled by name, so the string passed to Invoke must match the
            // EndResetAutopilot method name.
            compeditor.ResetCompeditorOffset(-0.05f);
            EnableAutoPilot();
            Invoke("EndResetAutopilot", 2.0f);
        }

        // After the finish this runs every frame. EnableAutoPilot adds a component only when none
        // exists, so the repeated calls do not stack.
        if (compeditor.IsFinished) {
            EnableAutoPilot();
        }
        
        if (PlayerStats.Instance != null) {
            if (PlayerStats.Instance.IsBoostFilling != isPowerGenOn) {
                isPowerGenOn = PlayerStats.Instance.IsBoostFilling;
                if (isPowerGenOn) onGainingPowerStart.Exec(this);
                else onGainingPowerStop.Exec(this);
            } 
            
            if (PlayerStats.Instance.IsSellingToGrid != isPowerSellToGridOn) {
                isPowerSellToGridOn = PlayerStats.Instance.IsSellingToGrid;
                if (isPowerSellToGridOn) onSellingToGridStart.Exec(this);
                else onSellingToGridStop.Exec(this);
                
            }
        }
    }
    
    [ContextMenu("Enable Autopilot")]
    public void EnableAutoPilot() {
        RaceCompeditor compeditor = GetComponent<RaceCompeditor>();
        var autopilot = GetComponent<AISteerSpline>();
        var myCar = GetComponent<CarBehaviour>();
        
        if (autopilot == null) {
            autopilot = gameObject.AddComponent<AISteerSpline>();
            autopilot.spline = compeditor.Controller.spline;
            autopilot.minSpeed = 0.5f;
            autopilot.maxSpeed = 0.75f;
        }
        
        myCar.directInput = false;
    }
    
    [ContextMenu("Disable Autopilot")]
    public void DisableAutoPilot() {
        var autopilot = GetComponent<AISteerSpline>();
        var myCar = GetComponent<CarBehaviour>();
        
        if (autopilot != null) {
            Destroy(autopilot);
        }
        myCar.directInput = true;
    }

    public void EndResetAutopilot()
    {
        var compeditor = GetComponent<RaceCompeditor>();
        // Returning here when the race is finished keeps the car on autopilot after the finish
        // line.
        if (compeditor == null || compeditor.IsFinished)
        {
            return;
        }

        DisableAutoPilot();
    }

}
