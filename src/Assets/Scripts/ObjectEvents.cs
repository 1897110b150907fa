/*
 * Relays Unity lifecycle messages to PKEvent fields, so other components can react when this
 * object initializes or is toggled.
 */
using UnityEngine;

[AddComponentMenu("Prototyping/Events/ObjectEvents")]
public class ObjectEvents : MonoBehaviour
{
	public PKEvent onStart;
	public PKEvent onAwake;
	public PKEvent onEnable;
	public PKEvent onDisable;
	
	public void OnEnable()
	{
			onEnable.Exec(this);
	}
	
	public void OnDisable()
	{
			onDisable.Exec(this);
	}
	
    // Use this for initialization
    public void Start()
    {
            onStart.Exec(this);
    }

    /// <summary>
    /// Unity calls Awake before OnEnable and Start, so onAwake fires first.
    /// </summary>
    public void Awake()
    {
			onAwake.Exec(this);
    }
}
