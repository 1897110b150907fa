/*
 * Drives the controls for a HubMinigameLine each frame. While this control is focused, the arrow
 * keys nudge the line's optionValue. The light whose index equals line.AtOption is switched on,
 * the dial turns in proportion to optionValue, and a slider animation is scrubbed to the matching
 * spot. All three visuals read the same optionValue.
 */
using UnityEngine;

public class HubMinigameLineDial : UIObjectBehaviour {
	
	public	HubMinigameLine		line;
	public	GameObject	dialObject;
	public	GameObject[] optionLights;
	public	Animation sliderObject;

	public void Update () {
		Update_KeyboardInput();
		Update_OptionLights();
		Update_DialRotation();

        if (sliderObject != null && sliderObject.clip != null) {
            if (!sliderObject.isPlaying) {
                sliderObject.Play();
            }
            // Speed zero holds the clip still so normalizedTime can be set by hand; e.g. with 5
            // option keys and optionValue 2, normalizedTime is 2/4 = 0.5, the clip's midpoint.
            sliderObject[sliderObject.clip.name].speed = 0.0f;
            sliderObject[sliderObject.clip.name].normalizedTime = (line.optionValue / (line.optionStringKeys.Length - 1));
        }
	}
	
	void Update_KeyboardInput() {
		if (!IsFocused() || line == null)
			return;
		if (Input.GetKey(KeyCode.LeftArrow)) {
			TurnLeft();
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			TurnRight();
		}
	}

	public void TurnLeft() {
		// The change follows frame time, so holding a key moves optionValue by one unit per
		// second; this method does no clamping.
		line.optionValue -= Time.deltaTime;
	}
	
	public void TurnRight() {
		line.optionValue += Time.deltaTime;
	}

	public void SnapToValue() {
		// An AtOption of -1 leaves optionValue where it is; any other index snaps it exactly to
		// that option.
		if (line.AtOption != -1) {
			line.optionValue = line.AtOption;
		}
	}
	
	void Update_OptionLights() {
		if (optionLights == null || line == null)
			return;
		for (int i = 0; i < optionLights.Length; i ++) {
			if (optionLights[i] == null)
				continue;
			if (line.AtOption == i) {
				optionLights[i].SetActiveRecursively(true);
			}
			else {
				optionLights[i].SetActiveRecursively(false);	
			}
		}
	}

	void Update_DialRotation() {
		if (dialObject == null || line == null || line.optionStringKeys.Length == 0)
			return;
		
		// One full turn spans all options: with 4 option keys, optionValue 1 gives 90 degrees
		// about the forward axis.
		float degrees = line.optionValue / line.optionStringKeys.Length * 360;
		dialObject.transform.localRotation = Quaternion.AngleAxis(degrees, Vector3.forward);
	}
}
