using UnityEngine;

// Plays the host's part: builds a level as Unity's scene would hold it and runs the frame loop.
static class Program
{
	static void Main()
	{
		Host.Reset();
		Host.Load("proto_hub", () => new GameObject("Cash").AddComponent<EconomyCashCounter>().text = new GameObject("Text").AddComponent<TextMesh>());
		Host.Step(1f);
		System.Console.WriteLine(GameObject.Find("Text").GetComponent<TextMesh>().text);
	}
}
