using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// PlayerHUDCountdown.cs
/// This component shows the race countdown text, scaling it
/// in and out of view as the text changes.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class PlayerHUDCountdown : MonoBehaviour {
	
	private string oldString = string.Empty;
	private float scaleTime = 0.5f;
	
	public void Start() {
		
		StartCoroutine(UpdateCoroutine());
	}
	
	private IEnumerator UpdateCoroutine() {
		while(true) {
			
			// Wait until the next frame
			yield return new WaitForEndOfFrame();
			
			// Do we have a player?
			if(PlayerStats.Instance==null) {
				continue;
			}
			
			GameObject playerCar = PlayerStats.Instance.playerCar;
			if(playerCar==null) {
				continue;
			}
			
			// Do we have a race?
			RaceCompeditor raceCompeditor = playerCar.GetComponent<RaceCompeditor>();
			if(raceCompeditor==null) {
				continue;
			}

			// Sample the countdown as the string changes.
			TextMesh textMesh = GetComponent<TextMesh>();
			String newString = raceCompeditor.Controller.CountdownString;
			if(oldString!=string.Empty && newString==string.Empty) {
				iTween.scaleTo(gameObject, scaleTime, 0, Vector3.zero, iTween.EasingType.easeOutExpo);
				yield return new WaitForSeconds(scaleTime);
			}
			else if((oldString==string.Empty && newString!=string.Empty ) || oldString!=newString) {
				textMesh.text = newString;
				iTween.scaleFrom(gameObject, scaleTime, 0, Vector3.zero, iTween.EasingType.bounce);
				yield return new WaitForSeconds(scaleTime);
			}
			oldString = newString;
		}
	}
	
	public void SetVisible(bool visible) {
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs) {
			r.enabled = visible;
		}
	}
}
