/*
 * Keeps a vertical column of trick items in step with the list that a subclass returns from
 * GetItems. At the end of every frame, a coroutine matches each entry to a child by object name.
 * It then updates that child's message, slot and position. If no live child matches, it creates
 * one from the prefab. Slot i sits at offset times i.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class PlayerHUDStack : MonoBehaviour
{
	public PlayerHUDTrickItem trickTextPrefab;
	public Vector3 offset;

	public void Start()
	{
		StartCoroutine(UpdateCoroutine());
	}
	
	private IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();

			if (PlayerStats.Instance == null)
			{
				continue;
			}

			List<PlayerStats.Trick> tricks = GetItems();
			foreach (PlayerStats.Trick trick in tricks)
			{
				bool found = false;
				int i = 0;
				for (; i < transform.GetChildCount(); i++)
				{
					Transform child = transform.GetChild(i);
					if (child == null)
					{
						continue;
					}

					PlayerHUDTrickItem item = child.GetComponent<PlayerHUDTrickItem>();
					// A matching item that is being destroyed is skipped. If it is the only match,
					// a fresh item is created for the entry.
					if (item == null || item.name != trick.name || item.isDestroying)
					{
						continue;
					}

					found = true;
					// The child index is the slot, and the target position is offset times that
					// index. For example, index 2 with an offset of (0,-1,0) gives (0,-2,0).
					item.SetMessage(trick.message, i, offset * i, true);
					break;
				}
				
				if (found)
				{
					continue;
				}

				AddTrick(trick.name, trick.message);
			}
		}
	}

	private PlayerHUDTrickItem AddTrick(string name, string message)
	{
		if (trickTextPrefab == null)
		{
			Debug.LogError("Can't add trick, no trick prefab registered");
			return null;
		}
		
		PlayerHUDTrickItem trick = (PlayerHUDTrickItem)Instantiate(trickTextPrefab);
		GameObject trickObject = trick.gameObject;
		SetupSubObject(name, trickObject);
		
		// Set verticle pos
		int i = 0;
		// The new item's slot is its index among the children, found after SetupSubObject has
		// parented it here.
		for (; i < transform.GetChildCount(); i++)
		{
			if (transform.GetChild(i) == trickObject.transform)
			{
				trick.id = i;
				break;
			}
		}
		trickObject.transform.localPosition = offset * i;
		
		return trick;
	}


	private void SetupSubObject(string objectName, GameObject newObject)
	{
		newObject.name = objectName;
		newObject.transform.parent = transform;
		newObject.transform.localPosition = Vector3.zero;
		newObject.transform.localRotation = Quaternion.identity;
		newObject.transform.localScale = Vector3.one;
	}

	public abstract List<PlayerStats.Trick> GetItems();
}
