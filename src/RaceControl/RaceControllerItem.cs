/*
 * Holds the RaceController passed to Register and exposes it read-only; overrides of Register
 * extend this setup.
 */
using UnityEngine;

public class RaceControllerItem : MonoBehaviour
{
    private RaceController controller;

    // Get the controller
    public RaceController Controller { get { return controller; } }

    // Register this item
    public virtual void Register(RaceController _controller)
    {
        controller = _controller;
    }
}
