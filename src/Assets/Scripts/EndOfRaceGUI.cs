/*
 * Keeps an activated flag: onActivate fires on every Activate, but onDeactivate fires only when
 * Deactivate is called while activated.
 */
using UnityEngine;

public class EndOfRaceGUI : MonoBehaviour
{
	public PKEvent onActivate;
	public PKEvent onDeactivate;

	protected bool activated;
	public bool Activated { get { return activated; } }

	public virtual void Activate()
	{
		activated = true;
		onActivate.Exec( this );
	}

	public virtual void Deactivate()
	{
		if(activated)
		{
			onDeactivate.Exec( this );
		}
		activated = false;
	}
}
