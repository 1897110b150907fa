/*
 * Shows an integer in a TextMesh as the value lerped between fromValue and targetValue by t,
 * recomputed every frame and padded with leading zeros.
 */
using UnityEngine;

public class AnimInterpolatedText : MonoBehaviour
{
	public int fromValue;
	public int targetValue;
	public TextMesh textMesh;
	public int zeros = 6;

	public float t = 0;

	public void SetValue( int newValue )
	{
		targetValue = newValue;
	}

	public void Update()
	{


		SetTextValue( (int) Mathf.Lerp(fromValue, targetValue, t) );
	}

	private void SetTextValue( int newValue )
	{
		// With zeros = 6, the value 42 prints as 000042.
		string txt = newValue.ToString( "D"+zeros );

		if(textMesh != null)
		{
			textMesh.text = txt;
		}
		else
		{
			TextMesh mesh = GetComponent<TextMesh>();
			if(mesh != null)
			{
				mesh.text = txt;
			}
		}
	}
}
