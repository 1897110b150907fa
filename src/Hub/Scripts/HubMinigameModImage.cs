/*
 * Shows one texture, chosen by name from the textures array, on the renderer, and calls
 * onImageChanged each time the image is shown or hidden. Enabling the component hides the renderer
 * until a texture is set. PlayMovie restarts a movie only when the renderer's shared material
 * already holds a MovieTexture.
 */
using UnityEngine;

public class HubMinigameModImage : MonoBehaviour {
	public Texture[] textures;
	
	public Renderer renderer;
	
	public Material baseMaterial;
	public Material originalMaterial;

	public PKEvent onImageChanged;
	
	public void SetImage(string id) {
		// If no texture has this name, FindTexture returns null and ApplyTexture hides the
		// renderer.
		ApplyTexture(FindTexture(id));
	}
	
	public void OnEnable() {
		BlankImage();
	}
	
	public void PlayMovieLooped() {
		PlayMovie(true);
	}
	
	public void PlayMovie(bool loop) {
		if (renderer == null) {
			Debug.LogWarning("No renderer specified. Called from " + gameObject.name);
			return;
		}
		MovieTexture mt = renderer.sharedMaterial.mainTexture as MovieTexture;
		
		if (mt == null) {
			Debug.Log("There is no movie renderer");	
			return;
		}
		mt.loop = loop;
		// MovieTexture.Stop rewinds the movie, so playback always starts from the beginning.
		mt.Stop();
		mt.Play();
	}
	
	public void BlankImage() {
		if (renderer == null) {
			Debug.LogWarning("No renderer specified");	
			return;
		}
		renderer.enabled = false;
		onImageChanged.Exec(this);
	}
	
	Texture FindTexture(string texName) {
		foreach(Texture t in textures) {
			if (t.name == texName) {
				return t;	
			}
		}
		Debug.Log("Couldn't find the texture " + texName);
		return null;
	}
	
	public void ApplyTexture(Texture tex) {
		if (renderer == null) {
			Debug.LogWarning("No renderer specified. Called from " + gameObject.name);	
			return;
		}
		if (baseMaterial != null)
			renderer.material = baseMaterial;
		// A null texture hides the renderer instead of showing the material with no texture.
		renderer.enabled = (tex != null);
		renderer.material.mainTexture = tex;
		onImageChanged.Exec(this);
	}
}
