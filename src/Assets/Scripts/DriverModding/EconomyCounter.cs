using UnityEngine;

/**
 * Abstract class for onscreen counters to keep stats
 * update every frame. Player currency, supporters, 
 * that kind of thing.
 */
public abstract class EconomyCounter : MonoBehaviour {
	public TextMesh text;
	
	public abstract string GetText();
	
	public void Update()
	{
		if(text != null)
		{
			text.text = GetText();
		}
	}
}
