/*
 * Holds CarStateData on a prefab. Awake logs an error and throws if an instance is ever woken.
 */
using UnityEngine;

public class CarStatePrefab : MonoBehaviour
{
	public CarStateData data;
 
	public void Awake()
	{
		Debug.LogError("Program instantiating a prefab only behavior!!");
		throw new System.NotImplementedException();
	}
}
