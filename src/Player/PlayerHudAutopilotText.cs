/*
 * Scales this object up and plays its animation when the player's car is driven by AI steering. It
 * scales the object back to zero and stops the animation when the car is not. The visible flag
 * makes each transition run once per change rather than every frame.
 */
using UnityEngine;

/// <summary>
/// PlayerHudAutopilotText.cs
/// Shows or hides an autopilot warning GUI on screen.
/// </summary>
[RequireComponent(typeof(Animation))]
public class PlayerHudAutopilotText : MonoBehaviour {
	
	private bool visible = false;
	
	public void Start() {
		visible = false;
		transform.localScale = Vector3.zero;
	}
	
	public void Update() {
		
		// Show or hide in regards to autopilot
		if(IsPlayerAI()) {
			if(!visible) {
				iTween.stop(gameObject);
				iTween.scaleTo(gameObject, 0.5f, 0, Vector3.one);
				animation.Play();
				visible = true;
			}
		}
		else {
			if(visible) {
				iTween.stop(gameObject);
				iTween.scaleTo(gameObject, 0.5f, 0, Vector3.zero);
				animation.Stop();
				visible = false;
			}
		}
		
	}
	
	bool IsPlayerAI() {
		
		if(PlayerStats.Instance==null) {
			return false;
		}
		
		GameObject playerCar = PlayerStats.Instance.playerCar;
		if(playerCar==null) {
			return false;
		}
		
		CarBehaviour carBehaviour = playerCar.GetComponent<CarBehaviour>();
		if(carBehaviour==null) {
			return false;
		}
		
		// Direct input, or a missing AISteerSpline, counts as player control.
		if(carBehaviour.directInput || playerCar.GetComponent<AISteerSpline>()==null) {
			return false;
		}
		return true;
	}
}
