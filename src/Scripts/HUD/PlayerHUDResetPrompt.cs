/*
 * This prompt is a singleton that pops in on Show, scaling up with a spring from almost zero. Hide
 * shrinks it again, and its hierarchy is deactivated half a second later.
 */
using UnityEngine;

public class PlayerHUDResetPrompt : MonoBehaviour
{
	public static PlayerHUDResetPrompt Instance;
	
	private bool m_showing = false;
	public bool Showing
	{
		get
		{
			return m_showing;
		}
	}
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		Deactivate();
	}

	public void Show()
	{
		if (!m_showing)
		{
			m_showing = true;
			gameObject.SetActiveRecursively(true);
			transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			iTween.scaleTo(gameObject, 0.5f, 0.0f, Vector3.one, iTween.EasingType.spring);
		}
	}
	
	public void Hide()
	{
		if (m_showing)
		{
			m_showing = false;
			Vector3 scale = new Vector3(0.001f, 0.001f, 0.001f);
			iTween.scaleTo(gameObject, 0.5f, 0.0f, scale, iTween.EasingType.spring);
			// The delay matches the 0.5 s shrink. Deactivate rechecks m_showing, so if Show is
			// called in between, the object stays active.
			Invoke("Deactivate", 0.5f);
		}
	}
	
	private void Deactivate()
	{
		if (!m_showing)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
