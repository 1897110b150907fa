/*
 * Types a script into a TextMesh from a coroutine, a few characters at a time, and acts on tilde
 * escapes along the way. OnFinished fires when the text runs out or the typing is stopped.
 * StartScript stops any running pass before it begins a new one, so only one typing coroutine runs
 * at a time. The running flag is shared by the coroutine and StopScript, which makes OnFinished
 * fire once per pass.
 */
using UnityEngine;
using System.Collections;

public class DialogueScriptReader : MonoBehaviour
{
	public delegate void LineFinishedDelegate(DialogueScriptReader line);
	
	private bool running;
	private bool stop;
	public float readDelay;
	public string script;
	public TextMesh output;
	public bool writeOnStart;
	public bool useForContinueGameDialogue;
	public float defaultPauseTime = 1f;
	public int charWriteCount = 1;
	public LineFinishedDelegate OnFinished;
	 
	public bool Running{
		get		{ return running; }
	}
	
	public void Start()
	{
		if(useForContinueGameDialogue) {
			// When this is set, the continue-game line replaces any script set in the inspector.
			script = "Continue as " + EconomyManager.GetCallSignComplete();
		}
		if(writeOnStart)
		{
			StartScript();
		}
	}
		
	public void SetScript(string newScript)
	{
		script = newScript;
	}
	
	public void RunScript(string newScript)
	{
		script = newScript;
		StartScript();
	}
	
	public void StartScript()
	{
		if(Running)
		{
			StopScript();
		}
		StartCoroutine(CalcTextCoroutine());
	}
	
	public void StopScript()
	{
		StopAllCoroutines();
		if(running)
		{
			running = false;
			FireOnFinishedEvent();
		}
	}
	
	private IEnumerator CalcTextCoroutine()
	{
		running = true;
		stop = false;
		char[] scriptArray = script.ToCharArray();
		output.text = string.Empty;
		int printCount = charWriteCount;
		for(int i = 0; i < script.Length; i++)
		{
			if(stop) { break; }
			
			// Escapes: ~~ writes a tilde, ~c~ clears the text and ~pN~ waits N seconds. For
			// example, "Hi~p0.5~!" writes Hi, waits half a second, then writes the exclamation
			// mark. An escape that is not recognised is dropped, and so is a lone unclosed tilde.
			if(scriptArray[i] == '~')
			{		
				int exit = -1;
				for(int j = i+1; j < script.Length; j++)
				{
					if(scriptArray[j] == '~')
					{
						exit = j;
						break;
					}
				}
				if(exit != -1)
				{
					string contents = new string(scriptArray, i+1, exit-i-1);
					float pauseTime = 0f;
					// Jumping i to the closing tilde makes the loop's increment resume right after
					// the escape.
					i = exit;
					
					if(IsEscape_Tilde(contents))
					{
						output.text += '~';
					}
					else if(IsEscape_Clear(contents))
					{
						output.text = string.Empty;
					}
					else if(IsEscape_Pause(contents, out pauseTime))
					{
						yield return new WaitForSeconds(pauseTime);
					}
				}	
			}
			else
			{
				output.text += scriptArray[i];
			}
			
			// An escape counts as one printed character. With charWriteCount 2 and readDelay 0.1,
			// the reader waits 0.1 s after every second character or escape. With a readDelay of
			// zero, everything is written in one frame except explicit pauses.
			printCount--;
			if(readDelay > 0.0f && printCount <= 0)
			{
				yield return new WaitForSeconds(readDelay);
				printCount = charWriteCount;
			}
		}
		running = false;
		
		FireOnFinishedEvent();
	}
	
	private void FireOnFinishedEvent()
	{
		if(OnFinished != null) {
			OnFinished(this);
		}
	}
	
	private bool IsEscape_Tilde(string contents)
	{
		return contents.Length == 0;
	}
	
	private bool IsEscape_Clear(string contents)
	{
		return contents.ToLower() == "c";
	}
	
	private bool IsEscape_Pause(string contents, out float pauseTime)
	{
		pauseTime = 0f;	
		if(!contents.ToLower().StartsWith("p"))
		{
			return false;
		}
		
		string number = contents.Substring(1);
		if(!float.TryParse(number, out pauseTime))
		{
			// A bare ~p~ or a number that does not parse falls back to defaultPauseTime.
			pauseTime = defaultPauseTime;
		}
		return true;
	}
}
