/*
 * In the editor outside Play mode, renames each direct child to baseName plus its index, such as
 * child0 and child1, on every Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoRenameChildren : MonoBehaviour
{
	public string baseName = "child";
	
	public void Update()
	{
		if(!Application.isEditor || Application.isPlaying)
		{
			return;
		}
		
		for(int i = 0; i < transform.GetChildCount(); ++i)
		{
			string name = baseName + i;
			
			if(transform.GetChild(i).gameObject.name != name)
			{
				transform.GetChild(i).gameObject.name = baseName + i;
			}
		}
	}
}
