/*
 * Static entry point for showing text on one dialogue line. The most recently enabled widget is
 * kept in a static field, and the static Show and Stop calls act on its main line. Starting the
 * main line through ShowSparkyText fires onMainLineStart. While enabled, the widget listens for
 * the line's OnFinished and fires onMainLineFinished. Calls made before any widget has been
 * enabled only log a warning.
 */
using UnityEngine;

public class SparkyWidget : MonoBehaviour
{
	private static SparkyWidget instance = null;
	
	public DialogueScriptReader mainLine;
	public PKEvent onMainLineStart;
	public PKEvent onMainLineFinished;
	
	public static bool IsMainLineRunning
	{
		get {
			// False when no widget has been enabled or it has no main line.
			return instance != null && instance.mainLine != null && instance.mainLine.Running;
		}
	}
	
	public void OnEnable()
	{
		// Whichever widget was enabled last becomes the target of every static call.
		instance = this;
		if(mainLine != null)
		{
			// Subscribing here and unsubscribing in OnDisable keeps the handler from being added
			// twice when the widget is re-enabled.
			mainLine.OnFinished += OnLineFinished;
		}
	}
	
	public void OnDisable()
	{
		if(mainLine != null)
		{
			mainLine.OnFinished -= OnLineFinished;
		}
	}
	
	public void Start()
	{
	}
	
	public static void ShowSparkyText(string str)
	{
		if(instance == null) {
			Debug.LogWarning("No Sparky Widget");
			return;
		}
		
		ShowLine(instance.mainLine, str);
	}
	
	public static void StopSparkyText()
	{
		if(instance == null) {
			Debug.LogWarning("No Sparky Widget");
			return;
		}
		
		if(instance.mainLine != null && instance.mainLine.Running) {
			instance.mainLine.StopScript();
		}
	}
	
	public static void ShowSparkyTextStringTable(string stringTableId, string stringTableKey)
	{
		if(instance == null) {
			Debug.LogWarning("No Sparky Widget");
			return;
		}
		ShowLine(instance.mainLine, stringTableId, stringTableKey);
	}
	
	/// <summary>
	/// Unlike the plain-text overload, this path does not fire onMainLineStart.
	/// </summary>
	private static void ShowLine(DialogueScriptReader line, string stringTableId, string stringTableKey)
	{
		string text;
		StringTable.Lookup(stringTableId, stringTableKey, out text);
		line.RunScript(text);
	}
	
	private static void ShowLine(DialogueScriptReader line, string str)
	{
		if(instance == null) {
			Debug.LogWarning("Line doesn't exist, can't write to it");
			return;
		}
		
		line.RunScript(str);
		
		// Only the main line triggers the start event; other readers just run the text.
		if(line == instance.mainLine)
		{
			instance.onMainLineStart.Exec(instance);
		}
	}
	
	private void OnLineFinished(DialogueScriptReader line)
	{
		// Finish events from any other reader are ignored.
		if(line == mainLine)
		{
			onMainLineFinished.Exec(this);
		}
	}
}
