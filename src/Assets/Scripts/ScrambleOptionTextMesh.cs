/*
 * Each frame writes into the target a character-by-character blend of stringA and stringB at
 * progress t. The random reveal order it uses is rebuilt whenever the longer string's length
 * changes.
 */
using UnityEngine;

public class ScrambleOptionTextMesh : MonoBehaviour
{
	public TextMesh target;
	public string stringA;
	public string stringB;
	public float t = 0;
	
	private float[] order;
	
	public void Start()
	{
		order = StringOps.CreateOrderArray(Mathf.Max(stringA.Length, stringB.Length));
	}
	
	public void Update()
	{
		if(target == null)
			return;
		
		int cachedLength = Mathf.Max(stringA.Length, stringB.Length);
		if(cachedLength != order.Length)
		{
			order = StringOps.CreateOrderArray(cachedLength);
		}
		
		target.text = StringOps.StrLerp(stringA, stringB, t, order);
	}
}
