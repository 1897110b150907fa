/*
 * On start, fills each assigned text mesh with fixed placeholder labels and puts a copy of the
 * icon prefab under iconTransform. It then animates each stat bar's x scale toward a size taken
 * from its value. Each part is skipped when its references are not assigned.
 */
using UnityEngine;

public class UIModInfo : MonoBehaviour
{
	public TextMesh modNameText;
	public TextMesh modTypeText;
	public TextMesh scienceText;
	public TextMesh statAText;
	public TextMesh statBText;
	
	public Transform statABar;
	public Transform statBBar;
	
	public Transform iconTransform;
	public GameObject iconPrefab;
	
	private string modName = "Mod Name";
	private string modType = "Theme Type Lvl";
	private string science = "Epic science name";
	private string statA = "Stat A";
	private string statB = "Stat B";
	public float statAValue = 1f;
	public float statBValue = 0.5f;
	
	public void Start()
	{
		if(modNameText != null) {			
			modNameText.text = modName;	
		}
		if(modTypeText != null) {
			modTypeText.text = modType;	
		}
		if(scienceText != null) {
			scienceText.text = science;
		}
		if(statAText != null) {
			statAText.text = statA;
		}
		if(statBText != null) {
			statBText.text = statB;
		}
		if(iconPrefab != null && iconTransform != null) {
			GameObject icon = (GameObject)Instantiate(iconPrefab);
			icon.transform.parent = iconTransform;
			// Assigning the parent after Instantiate keeps the world pose. Copying the prefab's
			// local values afterwards places the icon relative to iconTransform the way it sits in
			// the prefab.
			icon.transform.localPosition = iconPrefab.transform.localPosition;
			icon.transform.localRotation = iconPrefab.transform.localRotation;
			icon.transform.localScale = iconPrefab.transform.localScale;
		}
		if(statABar != null) 
		{			
			// Mathf.Lerp clamps the value into a width between 0.01 and 1, so 0.5 gives 0.505 and
			// a zero stat still leaves a sliver.
			iTween.scaleTo(statABar.gameObject, 0.5f, 0f, new Vector3(Mathf.Lerp(0.01f, 1f, statAValue), 1f, 1f));
		}
		if(statBBar != null)
		{
			iTween.scaleTo(statBBar.gameObject, 0.5f, 0f, new Vector3(Mathf.Lerp(0.01f, 1f, statBValue), 1f, 1f));
		}
	}
}
