using UnityEngine;

/// <summary>
/// This component will create a shadow for a text mesh
/// </summary>
[RequireComponent(typeof(TextMesh))]
[RequireComponent(typeof(MeshRenderer))]
public class HUDShadowText : MonoBehaviour {
	GameObject shadow;
	Material shadowSource;
	
	public Color shadowColor = Color.black;
	public Vector3 shadowOffset = Vector3.forward*0.15f;
	
	public void Start() {
		
		// The clone also carries this component; its parent check stops it from making a shadow of
		// its own, and its null shadow makes its Update return at once.
		if (shadow == null && (transform.parent == null || transform.parent.GetComponent<HUDShadowText>() == null)) {
			
			// Create a clone of the object we are casting a shadow of
			shadow = (GameObject)Instantiate(gameObject);
			shadow.name = "shadow";
			
			shadow.transform.parent = transform;
			shadow.transform.localPosition = Vector3.zero;
			shadow.transform.localRotation = Quaternion.identity;
			shadow.transform.localScale = Vector3.one;
		}
		
	}
	
	public void Update() {
		
		if (shadow == null ) {
			return;
		}
		
		// Load to objects
		TextMesh textMesh = GetComponent<TextMesh>();
		TextMesh shadowTextMesh = shadow.GetComponent<TextMesh>();
		Renderer shadowRenderer = shadow.GetComponent<Renderer>();
		
		if(shadowTextMesh==null || shadowRenderer==null) return;
		
		
		// Update the shadow if necessary
		shadowTextMesh.text = textMesh.text;
		if (shadowSource != renderer.sharedMaterial) {
			shadowSource = renderer.sharedMaterial;
			shadowRenderer.material = shadowSource;
		}
		// The shadow keeps the text material's alpha so it fades along with the text.
		shadowRenderer.material.color = new Color(shadowColor.r, shadowColor.g, shadowColor.b, shadowSource.color.a);
		shadow.transform.localPosition = shadowOffset;
	}
}
