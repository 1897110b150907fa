/*
 * Base for hub GUI items, holding a focus flag and a DrawGUI that draws nothing unless overridden.
 */
using UnityEngine;

public class HubGuiElement : MonoBehaviour {

    public bool isFocused;

	public virtual void DrawGUI () {
	}
}
