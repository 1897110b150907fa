/*
 * Each frame, turns looping off and, once the source has stopped, plays a random clip from loops.
 * The same clip can play twice in a row.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MusicLoop : MonoBehaviour {
	public AudioClip[] loops;
	
	public void Update(){
		audio.loop = false;
		if(!audio.isPlaying && loops.Length > 0){
			audio.clip = loops[Random.Range(0,loops.Length)];
			audio.Play();
		}
	}
	
	public void StartMusicLoop () {
	}
}
