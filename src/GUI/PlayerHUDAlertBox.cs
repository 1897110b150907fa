using UnityEngine;
using System.Collections;

public class PlayerHUDAlertBox : MonoBehaviour {
	
	public GameObject prefab;
	public string title;
	public string message;
	public Font font;
	
	private GameObject instance = null;
	private GameObject titleTextObject = null;
	private GameObject messageTextObject = null;
	
	#region Unity Start and Update

	/// <summary>
	/// Called before visible
	/// </summary>
	public void Start() {
		
		// Setup the base prefab
		if(prefab!=null) {
			instance = (GameObject)Instantiate(prefab);
		}
		if(instance!=null) {
			SetupSubObject("instance", instance);
		}
		
		// Title
		titleTextObject = new GameObject();
		if(titleTextObject!=null) {
			SetupSubObject("title", titleTextObject);
			AddTextToSubObject(titleTextObject, title, font, 0.5f);
		}
		
		// Message
		messageTextObject = new GameObject();
		if(messageTextObject!=null) {
			SetupSubObject("message", messageTextObject);
			AddTextToSubObject(messageTextObject, message, font, 0.5f);
		}
	}
	
	#endregion

	/// <summary>
	/// Called when we want to write the string out to the textMesh
	/// </summary>
	private IEnumerator TypeMessageCoroutine(string source, TextMesh target, float typeRate) {
		while(target.text.Length<source.Length) {
			target.text = source.Substring(0, target.text.Length+1);
			yield return new WaitForSeconds(typeRate);
		}
	}
	
	#region TextManipulation
	
	/// <summary>
	/// Sets default transforms and parent for a subobject
	/// </summary>
	private void SetupSubObject(string objectName, GameObject newObject) {
		newObject.name = objectName;
		newObject.transform.parent = transform;
		
		newObject.transform.localPosition = Vector3.zero;
		newObject.transform.localRotation = Quaternion.identity;
		newObject.transform.localScale = Vector3.one;
	}
	
	private void AddTextToSubObject(GameObject subObject, string text, Font textFont, float textRate) {
		
		// Attach and setup the text mesh for the object
		TextMesh textMesh = subObject.AddComponent<TextMesh>();
		textMesh.font = textFont;
		
		// Attach the material and the mesh renderer
		MeshRenderer meshRenderer = subObject.AddComponent<MeshRenderer>();
		meshRenderer.material = font.material;
		
		// Setup text
		StartCoroutine(TypeMessageCoroutine(text, textMesh, textRate));
	}
	
	#endregion
}
