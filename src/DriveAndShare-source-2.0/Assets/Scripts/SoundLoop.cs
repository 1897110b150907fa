/*
 * Plays an optional start clip, then a looping clip until StopLoop is called, then an optional
 * stop clip, all on the required AudioSource. Afterwards it destroys the object if autoDestruct is
 * set. Start can begin playback immediately or after a random delay.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundLoop : MonoBehaviour {
    public float minStartDelay;
    public float maxStartDelay;
    
    public bool playOnStart = true;
    public bool autoDestruct = true;
    
    public AudioClip start;
    public AudioClip loop;
    public AudioClip stop;
    
    /// <summary>
    /// The coroutine sets this flag itself, so StartLoop ignores calls while a loop is already
    /// running.
    /// </summary>
    private bool keepLooping = false;

    public void Start() {
        audio.playOnAwake = false;

        if (playOnStart) {
            // A delay is used only when maxStartDelay is positive, and it is chosen between
            // minStartDelay and maxStartDelay.
            if (maxStartDelay > 0) {
                Invoke("StartLoop", Random.Range(minStartDelay, maxStartDelay));
            }
            else {
                StartLoop();
            }
        }
    }

    public void StartLoop() {
        if(!keepLooping) {
            StartCoroutine(SoundLoopCoroutine());
        }
    }

    public void StopLoop() {
        keepLooping = false;
    }
    
    private IEnumerator SoundLoopCoroutine() {
        keepLooping = true;
        
        if (start != null) {
            audio.Stop();
            audio.clip = start;
            audio.loop = false;
            audio.Play();
            
            // Waits for the full start clip before switching to the loop clip. If StopLoop is
            // called during this wait, the loop phase is skipped and the stop clip follows.
            yield return new WaitForSeconds(start.length);
        }
        
        if (loop != null) {
            audio.Stop();
            audio.clip = loop;
            audio.loop = true;
            audio.Play();
        }
        
        // Checks at each frame end and restarts playback whenever it has stopped.
        while (keepLooping) {
            if (!audio.isPlaying) audio.Play(); 
            yield return new WaitForEndOfFrame();
        }
        
        if (stop != null) {
            audio.Stop();
            audio.clip = stop;
            audio.loop = false;
            audio.Play();
            
            yield return new WaitForSeconds(stop.length);
        }
        
        audio.Stop();
        if (autoDestruct) {
            GameObject.Destroy(gameObject);
        }
    }
}
