/*
 * Animates a checkpoint's focus state. Soft focus and full focus both play the gain clip, but only
 * full focus spawns the effect object; soft focus removes it. Losing focus plays the lose clip and
 * destroys the effect. Start applies that lost-focus state first.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class RaceCheckpointFocusAniamtion : MonoBehaviour
{
	public AnimationClip gainFocusClip;
	public AnimationClip loseFocusClip;

	public GameObject focusEffectPrefab;
	private GameObject focusEffectInstance;


	
	public void Start()
	{
		OnLoseFocus();
	}

	public void OnGainSoftFocus()
	{
		PlayFocusAnim();
		DestroyEffectInstance();
	}
	
	public void OnGainFocus()
	{
		PlayFocusAnim();
		CreateEffectInstance();
	}

	public void OnLoseFocus()
	{
		// The name lookup returns null for a clip not added to the Animation component, and then
		// nothing is played.
		if (loseFocusClip != null && animation[loseFocusClip.name] != null)
		{
			// Stopping first ends whatever clip was playing before the new one starts.
			animation.Stop();
			animation.Play(loseFocusClip.name);
		}

		DestroyEffectInstance();
	}

	private void CreateEffectInstance()
	{
		// At most one effect instance exists, so gaining full focus again keeps the current one.
		if (focusEffectPrefab == null || focusEffectInstance != null)
		{
			return;
		}

		focusEffectInstance = (GameObject)Instantiate(focusEffectPrefab);
		SetupSubObject("FocusEffect", focusEffectInstance);
	}
	
	private void PlayFocusAnim()
	{
		if (gainFocusClip != null && animation[gainFocusClip.name] != null)
		{
			animation.Stop();
			animation.Play(gainFocusClip.name);
		}
	}
	
	private void DestroyEffectInstance()
	{
		if (focusEffectInstance == null)
		{
			return;
		}
		
		Destroy(focusEffectInstance);
		focusEffectInstance = null;
	}
	
	private void SetupSubObject(string objectName, GameObject newObject)
	{
		newObject.name = objectName;
		// The effect is placed at this object's position but parented to its parent, so it is a
		// sibling and does not follow this object's own animated transform.
		newObject.transform.parent = transform.parent;
		newObject.transform.position = transform.position;
		newObject.transform.localRotation = Quaternion.identity;
		newObject.transform.localScale = Vector3.one;
	}
}
