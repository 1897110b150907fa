/*
 * Renders mainCamera manually just before this object's camera renders.
 */
using UnityEngine;

public class RenderMainCamera: MonoBehaviour {
    public Camera mainCamera;
    
    public void OnPreRender() {
        if (mainCamera != null) {
            mainCamera.Render();
        }
    }
}
