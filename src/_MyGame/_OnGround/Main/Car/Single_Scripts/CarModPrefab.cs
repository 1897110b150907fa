/*
 * Lets a prefab carry one CarModData, which CarModSetupData reads from its three slots.
 */
using UnityEngine;

public class CarModPrefab : MonoBehaviour
{
	public CarModData data;
}
