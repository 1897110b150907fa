using UnityEngine;


/// <summary>
/// Default comes first, so an unset CarStateType value reads as Default.
/// </summary>
public enum CarStateType
{
    /// <summary>
    /// When a car is at neutral
    /// </summary>
    Default,

    /// <summary>
    /// When a car is in boost mode
    /// </summary>
    Boost,

    /// <summary>
    /// When a car is in handbrake mode
    /// </summary>
    Handbrake
}
