/*
 * A trigger volume that sends OnEnterPowerZone and OnExitPowerZone, with itself as the argument,
 * to the rigidbody of each collider crossing it; receivers are optional. OnPowerDrained marks the
 * zone drained. OnBeginRecharge starts a 30-second timer, and when it fires, OnRecharged is sent
 * to this object's components and drained is cleared.
 */
using UnityEngine;

public class RacePowerZone : MonoBehaviour {
    
    public bool drained = false;
    public string powerName = "solar";
    public float energy = 0.5f;
    private float rechargeTime = 30.0f;
    
    public void OnTriggerEnter(Collider other) {
        other.attachedRigidbody.SendMessage("OnEnterPowerZone", this, SendMessageOptions.DontRequireReceiver);
    }
    
    public void OnTriggerExit(Collider other) {
        other.attachedRigidbody.SendMessage("OnExitPowerZone", this, SendMessageOptions.DontRequireReceiver);   
    }
    
    public void OnPowerDrained() {
        drained = true;   
    }
    
    public void OnBeginRecharge() {
        Invoke("Recharge", rechargeTime);
    }
    
    private void Recharge() {
        CancelInvoke("Recharge");
        SendMessage("OnRecharged");   
        drained = false;
    }
}
