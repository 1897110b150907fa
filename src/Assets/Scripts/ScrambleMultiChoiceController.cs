/*
 * Holds inspector-edited lines, each with a format, its options and the index of the correct
 * option.
 */
using UnityEngine;

public class ScrambleMultiChoiceController : MonoBehaviour
{
	[System.Serializable]
	public class Line {
		public string format;
		public string[] options;
		public int correctOption;
	}
	public Line[] lines;
}
