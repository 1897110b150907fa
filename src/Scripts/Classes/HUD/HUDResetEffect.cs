/*
 * Plays the assigned animation clip whenever the R key is pressed.
 */
using UnityEngine;

public class HUDResetEffect : MonoBehaviour {
    public AnimationClip clip;
	
	public void Update(){
		if(Input.GetKeyDown(KeyCode.R))
			animation.Play(clip.name);
	}
}
