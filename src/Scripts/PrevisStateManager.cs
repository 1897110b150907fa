/*
 * Exposes the most recently enabled manager statically so button lists can reach its states.
 */
using UnityEngine;

public class PrevisStateManager : MonoBehaviour
{
	public StateManager states;
	public static PrevisStateManager instance;

	public void OnEnable()
	{
		instance = this;
	}

	public void OnDisable()
	{
		states.Disable();
	}

	public void SetState(int i)
	{
		states.SetState(i);
	}
}
