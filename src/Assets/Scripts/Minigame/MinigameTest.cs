/*
 * Drives a text-decryption puzzle through immediate-mode GUI: on enable it builds
 * MinigameTextModel sections from the inspector settings, assigns them consecutive character
 * ranges and turns typed backslash-n sequences into newlines. Each OnGUI pass draws one row per
 * section with step buttons and a slider, then draws the text tile by tile, colored by section and
 * by progress. Slider moves and held buttons go through SetValue or ChangeValue, which forward
 * only real changes to the model. Held buttons repeat through Invoke with a shrinking delay.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MinigameTestSectionAssignment
{
	/// <summary>
	/// Index into sections; OnEnable skips bindings whose index has no section.
	/// </summary>
	public int sectionId;
	/// <summary>
	/// Number of consecutive characters this binding claims, starting where the previous applied
	/// binding ended.
	/// </summary>
	public int length = 3;
}

[System.Serializable]
public class MinigameTestSection
{
	/// <summary>
	/// Kept in 0..1 and shown as a percentage; pushed into the model section with the same index.
	/// </summary>
	public float currentValue;
	public float median = 0.25f;
	public float width = 0.1f;
	public Color color = Color.white;

	public float maxValue = 0.99f;

	/// <summary>
	/// The curve peaks at median and falls off faster for a smaller width; dividing by a maxValue
	/// below 1 lets values near the peak saturate at full correctness.
	/// </summary>
	public MinigameTextModel.Section Create()
	{
		return new MinigameTextModel.Section(new MinigameTextModel.Curve(median, width, maxValue));
	}
}

public class MinigameTest : MonoBehaviour
{

	public MinigameTestSection[] sections;
	public MinigameTestSectionAssignment[] sectionBindings;

	public string text = "This is a test block of text";
	/// <summary>
	/// Amount added or removed per held-button step; 0.01 is one percentage point on the display.
	/// </summary>
	public float largeStep = 0.01f;
	public float minHeldStepFreq = 0.001f;
	public float maxHeldStepFreq = 0.025f;
	/// <summary>
	/// Added to currentStepFreq after each held step, so a negative value makes repeats speed up
	/// until they reach minHeldStepFreq.
	/// </summary>
	public float heldStepFreqChange = -0.001f;
	/// <summary>
	/// Delay in seconds before the first repeat while a step button is held; later repeats use
	/// currentStepFreq.
	/// </summary>
	public float heldStepFreq = 0.25f;
	public Vector2 displayScale = new Vector2(300,200);
	public Vector2 textSpacing = new Vector2(16,30);
	public bool fadeMode = true;

	public GUIStyle style;

	MinigameTextModel model;

	/// <summary>
	/// Set in OnGUI while a RepeatButton reports pressed and cleared at the start of each pass; the
	/// Invoke chains read these flags to decide whether to continue.
	/// </summary>
	bool upHeld = false;
	bool downHeld = false;
	int heldSection = 0;

	/// <summary>
	/// Current repeat delay; a held step that fires after release resets it to maxHeldStepFreq.
	/// </summary>
	float currentStepFreq = 0.005f;

	[ContextMenu("Restart")]
	public void OnEnable()
	{
		List<MinigameTextModel.Section> modelSections = new List<MinigameTextModel.Section>();

		//instantiate the sections in the model
		for (int i = 0; i != sections.Length; ++i )
		{
			modelSections.Add(sections[i].Create());
		}

		//update the section contents
		int loc = 0;
		// Bindings are laid end to end: (0,3) then (1,4) gives section 0 characters 0–2 and
		// section 1 characters 3–6, and a skipped binding does not advance loc.
		for (int i = 0; i != sectionBindings.Length; ++i )
		{
			MinigameTestSectionAssignment assignment = sectionBindings[i];
			if (assignment.sectionId >= modelSections.Count) continue;
			modelSections[assignment.sectionId].AddSection(assignment.length, loc);
			loc += assignment.length;
		}

		//create real newlines
		List<char> outText = new List<char>();
		// A typed backslash followed by n is two characters in the string, so the pair is
		// collapsed into one newline; a lone trailing backslash is copied unchanged.
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '\\' && i+1 < text.Length && text[i+1] == 'n')
			{
				outText.Add('\n');
				i += 2;
			}
			else
			{
				outText.Add(text[i]);
				++i;
			}
		}
		
		//update the text
		model = new MinigameTextModel(new string(outText.ToArray()), modelSections.ToArray());
	}

	public void OnGUI()
	{
		// Nothing is drawn until OnEnable has built the model.
		if (model == null) return;
		upHeld = false;
		downHeld = false;
	

		// Centers the display area on screen; the border box extends 10 pixels beyond it on each
		// side.
		Rect screenRect = new Rect((Screen.width - displayScale.x)/2, (Screen.height - displayScale.y)/2, displayScale.x, displayScale.y);
		Rect border = new Rect(screenRect.xMin - 10, screenRect.yMin - 10, screenRect.width + 20, screenRect.height + 20);

		GUI.Box(border, " ");

		GUILayout.BeginArea(screenRect);
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal(); //sections + header
		GUILayout.BeginVertical();

		for (int i = 0; i != sections.Length; ++i)
		{
			MinigameTestSection section = sections[i];
			GUI.backgroundColor = Color.Lerp(section.color, Color.black, 0.5f);
			GUILayout.BeginHorizontal();
			// RepeatButton returns true on each GUI pass while it is pressed, so holding it
			// records the direction and section for the Invoke chain below.
			if (GUILayout.RepeatButton("<<"))
			{
				downHeld = true;
				heldSection = i;
			}

			GUIStyle styleHeader = new GUIStyle(style);
			styleHeader.normal.textColor = section.color;
			// Shows the value as a percentage with one decimal, capped at 99.9 so it keeps two
			// integer digits.
			GUILayout.Box(string.Format("{0:00.0}", Mathf.Clamp(section.currentValue*100, 0, 99.9f)), styleHeader);
			if (GUILayout.RepeatButton(">>"))
			{
				upHeld = true;
				heldSection = i;
			}

			GUILayout.EndHorizontal();

			// The slider works in percent, so dividing back gives 0..0.999; SetValue ignores the
			// call when the value has not moved.
			SetValue(GUILayout.HorizontalSlider(section.currentValue*100, 0,99.9f)/100, i);
		}
		GUILayout.EndVertical();
		
		
		//calculate areas for text
		Rect textArea = GUILayoutUtility.GetRect(Screen.width, model.CurrentText.Split('\n').Length*textSpacing.y);
		Vector2 location = new Vector2(textArea.xMin, textArea.yMin);
		Vector2 tileSize = textSpacing;
	


		// Each character gets its own fixed-size tile, so the text is laid out monospaced whatever
		// the style's font; a newline moves back to the left edge one row down.
		for (int i = 0; i != model.CurrentText.Length; ++i)
		{
			if (model.CurrentText[i]=='\n')
			{
				location = new Vector2(textArea.xMin, location.y + tileSize.y);
				continue;
			}
			int sectionId = model.GetSectionId(i);
			GUIStyle charStyle = new GUIStyle(style);
			// Once the text is solved and no button or mouse is held, characters turn white;
			// otherwise they take their section's color, or white if they belong to no section.
			Color sectionColor = model.IsCorrect() && !upHeld && !downHeld && !Input.GetMouseButton(0) ? Color.white : GetSectionColor(sectionId);
			// In fade mode the color moves toward white as the average curve value rises; at 0.5
			// it is halfway between the section color and white.
			Color fadeColor = fadeMode ? Color.Lerp(sectionColor, Color.white, model.GetSolutionDistance()) : sectionColor;

			// Characters that already match the solution are always drawn white.
			charStyle.normal.textColor = model.CurrentText[i] == model.CorrectText[i] ? Color.white : fadeColor;

			Rect pos = new Rect(location.x, location.y, tileSize.x, tileSize.y);
			GUI.backgroundColor = Color.Lerp(sectionColor, Color.black, 0.5f);
			GUI.Label(pos, model.CurrentText[i].ToString(), charStyle);
			location = new Vector2( location.x + tileSize.x, location.y);
		}



		GUILayout.EndHorizontal();

		if (model.IsCorrect() && !upHeld && !downHeld && !Input.GetMouseButton(0))
		{
			GUILayout.Box("Complete!", GUILayout.ExpandWidth(true));
		}
		else
		{
			// GetSolutionDistance is the mean curve value across sections, so 1 means every
			// section sits at its peak.
			GUILayout.Box(string.Format("Decrypting... {0:0.}%", model.GetSolutionDistance() * 100), GUILayout.ExpandWidth(true));
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();


		// Only one direction starts per pass. The first step runs at once and the Invoke starts
		// repeating after heldStepFreq seconds, while IsInvoking prevents a fresh start on every
		// GUI pass.
		if (upHeld && !IsInvoking("UpdateHeldHigher"))
		{
			UpdateHeldHigher();
			Invoke("UpdateHeldHigher", heldStepFreq);
		} 
		else if (downHeld && !IsInvoking("UpdateHeldLower"))
		{
			UpdateHeldLower();
			Invoke("UpdateHeldLower", heldStepFreq);
		}
	}

	/// <summary>
	/// While downHeld stays set, steps the held section down and reschedules itself with the
	/// shortening delay; after release it stops and restores the slowest delay for the next hold.
	/// </summary>
	public void UpdateHeldLower()
	{
		if (sections == null || heldSection >= sections.Length) return;

		if (downHeld)
		{
			ChangeValue(-largeStep, heldSection);
			UpdateHeldStep();
			Invoke("UpdateHeldLower", currentStepFreq);
		}
		else
		{
			currentStepFreq = maxHeldStepFreq;
		}
	}

	/// <summary>
	/// Upward counterpart of UpdateHeldLower.
	/// </summary>
	public void UpdateHeldHigher()
	{
		if (sections == null || heldSection >= sections.Length) return;

		if (upHeld)
		{
			ChangeValue(largeStep, heldSection);
			UpdateHeldStep();
			Invoke("UpdateHeldHigher", currentStepFreq);
		}
		else
		{
			currentStepFreq = maxHeldStepFreq;
		}
	}

	/// <summary>
	/// Forwards to the model only when the clamped value differs, because each model update rerolls
	/// random characters and this is called with the slider value on every GUI pass.
	/// </summary>
	void SetValue(float newValue, int sectionId)
	{
		if (sections.Length <= sectionId) return;
		MinigameTestSection section = sections[sectionId];

		float newClampedVal = Mathf.Clamp01(newValue);
		float oldVal = section.currentValue;
		section.currentValue = newClampedVal;
		
		if (oldVal != section.currentValue)
		{
			model.SetValue(section.currentValue, sectionId);
		}
	}

	/// <summary>
	/// Relative counterpart of SetValue, used by held steps; for example 0.995 + 0.01 clamps to 1.
	/// </summary>
	void ChangeValue(float amount, int sectionId)
	{
		if (sections.Length <= sectionId) return;
		MinigameTestSection section = sections[sectionId];

		float oldVal = section.currentValue;
		section.currentValue = Mathf.Clamp01(section.currentValue + amount);

		if (oldVal != section.currentValue)
		{
			model.SetValue(section.currentValue, sectionId);
		}
	}

	/// <summary>
	/// With the default settings the delay falls by 0.001 per step, from 0.025 down to 0.001 after
	/// 24 steps, and then stays there.
	/// </summary>
	public void UpdateHeldStep()
	{
		currentStepFreq = Mathf.Clamp(currentStepFreq + heldStepFreqChange, minHeldStepFreq, maxHeldStepFreq);
	}

	/// <summary>
	/// Characters outside every section arrive as -1 and get white.
	/// </summary>
	Color GetSectionColor(int sectionId)
	{
		if (sectionId < 0 || sectionId > sections.Length || sections[sectionId] == null) return Color.white;
		return sections[sectionId].color;
	}
}
