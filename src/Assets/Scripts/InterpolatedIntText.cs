/*
 * Counts the integer shown on a TextMesh from fromValue up or down to targetValue over blendTime
 * seconds, after an optional delay. SetValue stops any running count and starts a new one, which
 * also begins at fromValue. The text goes to the assigned textMesh, or to a TextMesh on the same
 * object if none is set.
 */
using UnityEngine;
using System.Collections;

public class InterpolatedIntText : MonoBehaviour
{
	public int fromValue;
	public int targetValue;
	public float blendTime = 1;
	public float startDelay = 0;
	public TextMesh textMesh;
	public bool runOnStart = false;
	public int zeros = 6;

	public void Start()
	{
		if(runOnStart)
		{
			StartCoroutine( InterpolateCoroutine() );
		}
	}

	public void SetValue( int newValue )
	{
		targetValue = newValue;

		StopAllCoroutines();
		StartCoroutine( InterpolateCoroutine() );
	}

	private IEnumerator InterpolateCoroutine()
	{		
		if(startDelay > 0)
		{
			yield return new WaitForSeconds( startDelay );
		}

		float t = 0;

		while(t < 1.0f)
		{
			SetTextValue( (int) Mathf.Lerp(fromValue, targetValue, t ));

			t += Time.deltaTime / blendTime;
			yield return new WaitForEndOfFrame();
		}

		// The cast truncates the lerped value, so the last loop frame can fall short of the
		// target; this write shows the exact value.
		SetTextValue( targetValue );
	}

	private void SetTextValue( int newValue )
	{
		// Zero-pads to the zeros digit count, so 42 with zeros 6 becomes 000042.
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
