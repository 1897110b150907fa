/*
 * Scrolls the renderer's main texture offset by speed per second, keeping each component in (-1,
 * 1) with % 1.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour 
{
	private Material material;
	public Vector2 speed = Vector2.zero;
	
	void Start ()
	{
		material = renderer.material;
	}

	void Update ()
	{
		Vector2 offset = material.mainTextureOffset + speed * Time.deltaTime;
		material.mainTextureOffset = new Vector2(offset.x % 1, offset.y % 1);
	}
}//End of UVScroller
