using UnityEngine;

public class HubMinigameLine : MonoBehaviour {
	
	public	string[]	optionStringKeys;
	public	float		snapDistance = 0.1f;
	
	private	float		value;
	
	// From the first option (0) to the last.
	public float optionValue {
		get { return value; }
		set { this.value = Mathf.Clamp(value, 0, Mathf.Max(0, optionStringKeys.Length - 1)); }
	}
	
	// The option the value rests on, or -1 between options.
	public int AtOption {
		get {
			int option = Mathf.RoundToInt(value);
			return Mathf.Abs(value - option) <= snapDistance ? option : -1;
		}
	}
}
