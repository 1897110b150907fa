/*
 * Pauses by setting the time scale to zero, optionally only once per component. Calling UnPause,
 * or disabling the component while paused, resumes at normal speed.
 */
using UnityEngine;

public class PauseEvent : MonoBehaviour
{
	public bool onlyTriggerOnce;
	
	private bool triggered = false;
	
	public static bool IsPaused
	{
		get { return Time.timeScale < float.Epsilon; }
	}
	
	public void Pause()
	{
		if (onlyTriggerOnce && triggered)
		{
			return;
		}
		
		Time.timeScale = 0.0f;
		triggered = true;
	}
	
	public void UnPause()
	{
		if (IsPaused)
		{
			// Time scale goes back to 1, not to whatever scale was set before the pause.
			Time.timeScale = 1.0f;
		}
	}
	
	public void OnDisable()
	{
		if (IsPaused)
		{
			UnPause();
		}
	}
}
