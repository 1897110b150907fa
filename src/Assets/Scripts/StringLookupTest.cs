/*
 * On start, puts the string-table value for id and key into this object's TextMesh, if it has one.
 */
using UnityEngine;

public class StringLookupTest : MonoBehaviour
{
	public string id;
	public string key;
	
	public void Start()
	{
		TextMesh tm = GetComponent<TextMesh>();
		if(tm == null) {
			return;
		}	
		
		string text = string.Empty;
		StringTable.Lookup(id, key, out text);
		tm.text = text;
	}
}
