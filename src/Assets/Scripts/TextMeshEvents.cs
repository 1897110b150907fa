/*
 * Shows an integer after intPrefix, zero-padded to intZeros digits; with the defaults, 42 becomes
 * "$ 00000042".
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshEvents : MonoBehaviour
{
	public int intZeros = 8;
	public string intPrefix = "$ ";

	public void SetText(int intVal)
	{
		TextMesh tm = GetComponent<TextMesh>();
		tm.text = string.Format("{0}{1:D" + intZeros + "}", intPrefix, intVal);
	}

}
