/*
 * Holds no data or behaviour; it only marks the object it is attached to.
 */
using UnityEngine;

public class AIWaypoint : MonoBehaviour
{
}
