/*
 * Helpers that blend one string into another and that turn line breaks into a given text.
 */
using UnityEngine;

public static class StringOps
{	
	public static string StrLerp(string a, string b, float t)
	{
		float[] order = CreateOrderArray(Mathf.Max(a.Length, b.Length));
		return StrLerp(a, b, t, order);
	}
	
	public static string StrLerp(string a, string b, float t, float[] order)
	{
		t = Mathf.Clamp01(t);
		char[] output = new char[order.Length];
		for(int i = 0; i < order.Length; ++i)
		{
			// The shorter string is padded with spaces, so the result is as long as the order
			// array.
			char charA = i < a.Length ? a[i] : ' ';
			char charB = i < b.Length ? b[i] : ' ';
			
			output[i] = order[i] <= t ? charB : charA;
		}
		return new string(output);
	}
	
	public static float[] CreateOrderArray(int length)
	{
		float[] array = new float[length];
		for(int i = 0; i < array.Length; ++i)
		{
			// Before shuffling, the thresholds are evenly spaced. For length 4 they are 0.25, 0.5,
			// 0.75 and 1, so t of 0.5 shows two characters of b, t of 1 shows all of b and t of 0
			// shows only a.
			array[i] = (i + 1f) / array.Length;
		}
		
		for(int i = 0; i < array.Length; ++i)
		{
			// Each slot swaps with a random slot. The Min keeps the index in range when
			// Random.value returns 1.
			int j = Mathf.Min((int)(UnityEngine.Random.value * array.Length), array.Length - 1);	
			float temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
		
		return array;
	}
	
	public static string ReplaceNewlines(string blockOfText, string replaceWith)
	{
		// \r\n is replaced first, so a Windows line ending gives one replacement rather than two.
		return blockOfText.Replace("\r\n",replaceWith).Replace("\n", replaceWith).Replace("\r", replaceWith);
	}
}
