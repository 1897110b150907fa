/*
 * Plays a timed sequence of elements. Each element shows a string-table line on the text reader
 * and optionally an image or movie on the image target. Starting schedules one coroutine per
 * element at the running sum of earlier durations, plus a final one that clears the display and
 * fires onComplete.
 */
using System;
using System.Collections;
using UnityEngine;

public class MinigameCutscene : MonoBehaviour
{
	[HideInInspector]
	public PKEvent onStart;
	[HideInInspector]
	public PKEvent onComplete;

	public DialogueScriptReader rhsText;
	public HubMinigameModImage lhsTextureTarget;

	public MinigameCutscene.Element[] elements;
	public bool runOnStart = false;
	public bool clearTexture = true;

	[System.Serializable]
	public class Element
	{
		public string rhsStringId;

		public Texture lhsTexture;
		public bool playLhsMovieTexture;
		public bool loopLhsMovieTexture;

		public float duration;
	}

	public void Start()
	{
		if (runOnStart) StartCutscene();
	}

	public void StartCutscene()
	{
		onStart.Exec(this);
		// Durations 2 and 3 start the elements at 0 and 2 seconds and complete at 5.
		float delay = 0;
		foreach (Element elem in elements)
		{
			StartCoroutine(CutsceneCoroutine(elem, delay));
			delay += elem.duration;
		}
		StartCoroutine(CallComplete(delay));
	}

	public void StopCutscene()
	{
		// Cancels pending elements and the completion, clearing both sides without raising
		// onComplete.
		StopAllCoroutines();
		Clear(true,true);
	}


	IEnumerator CutsceneCoroutine(Element elem, float time)
	{
		yield return new WaitForSeconds(time);
		string textValue;

		// An empty id or a failed lookup leaves the current text in place.
		if (rhsText != null && elem.rhsStringId.Length > 0 && StringTable.Lookup(elem.rhsStringId, "name", out textValue))
		{
			rhsText.RunScript(textValue);
		}
	

		//do LHS image
		if (lhsTextureTarget != null && elem.lhsTexture != null)
		{
			Debug.Log("Minigame cutscene: setting mod image to " + elem.lhsTexture.name);

			lhsTextureTarget.SetImage(elem.lhsTexture.name);
		}
	
		if (lhsTextureTarget != null && elem.playLhsMovieTexture)
		{
			Debug.Log("Minigame cutscene: playing movie");

			lhsTextureTarget.PlayMovie(elem.loopLhsMovieTexture);
		}
	}

	IEnumerator CallComplete(float time)
	{
		if (time > 0)
		{
			yield return new WaitForSeconds(time);
		}
		// Text is always cleared; the texture only when clearTexture is set.
		Clear(true, clearTexture);
		onComplete.Exec(this);
	}

	void Clear(bool text, bool texture)
	{
		if (rhsText != null && text)
		{
			rhsText.RunScript(string.Empty);
		}

		if (lhsTextureTarget != null && texture)
		{
			lhsTextureTarget.BlankImage();
		}
	}
}
