/*
 * A trigger volume on the course. When a rigidbody carrying a RaceCompeditor enters, that
 * competitor is sent ReachCheckpoint with this checkpoint. The player car also triggers a one-shot
 * sound. The marker objects are hidden at start, shown on focus or soft focus, and hidden again
 * when focus is lost.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class RaceCheckpoint : RaceControllerItem
{
	public float lapProgress = 0.0f;
	public GameObject[] markersToCheckpoint;

	public AudioClip playerSound;



	public void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = new Color(0.5f, 0.0f, 0.0f, 0.125f);

		// Draws a translucent box that matches the trigger in local space, but only for box
		// colliders.
		BoxCollider box = collider as BoxCollider;
		if (box)
		{
			Gizmos.DrawCube(Vector3.zero, box.size);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		RaceCompeditor compeditor = other.attachedRigidbody.GetComponent<RaceCompeditor>();
		if (compeditor != null)
		{
			// SendMessage goes to every component on the competitor's object that has a
			// ReachCheckpoint method.
			compeditor.SendMessage("ReachCheckpoint", this);
		}

		if (other.attachedRigidbody.gameObject.GetComponent<RacePlayerCar>() != null) 
			audio.PlayOneShot(playerSound);
	}

	private void ShowMarkers()
	{
		if (markersToCheckpoint != null)
		{
			foreach(GameObject obj in markersToCheckpoint)
			{
				if( obj )
				{
					obj.SetActiveRecursively(true);
				}
			}
		}
	}

	private void HideMarkers()
	{
		if (markersToCheckpoint != null)
		{
			foreach(GameObject obj in markersToCheckpoint)
			{
				if( obj )
				{
					obj.SetActiveRecursively(false);
				}
			}
		}
	}
	
	public void Start()
	{
		// An AudioSource is added if none exists, so PlayOneShot has a source.
		if (!audio)
		{
			gameObject.AddComponent<AudioSource>();
		}
		HideMarkers();
	}

	public void OnGainSoftFocus()
	{
		ShowMarkers();
	}

	public void OnGainFocus()
	{
		ShowMarkers();
	}

	public void OnLoseFocus()
	{
		HideMarkers();
	}
}
