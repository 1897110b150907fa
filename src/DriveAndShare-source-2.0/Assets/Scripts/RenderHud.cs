/*
 * Renders hudCamera manually right after this object's camera finishes rendering.
 */
using UnityEngine;

public class RenderHud: MonoBehaviour {
    public Camera hudCamera;
    
    public void OnPostRender() {
        if (hudCamera != null) {
            hudCamera.Render();
        }
    }
}
