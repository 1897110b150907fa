/*
 * Keeps a vertical stack of position labels, one child item per competitor, ordered as in the race
 * controller's Compeditors array. Once per frame, at end of frame, it reaches that controller
 * through PlayerStats and the player car's RaceCompeditor, skipping the frame if any link is null.
 * For the competitor at index i, it moves the matching child item to slot i. If no child matches,
 * it instantiates one from the player or other prefab at offset * i.
 */
using UnityEngine;
using System.Collections;

public class PlayerHudPositionStack : MonoBehaviour
{
	public PlayerHUDPositionStackItem playerStackPrefab;
	public PlayerHUDPositionStackItem otherStackPrefab;
	
	/// <summary>
	/// This is the spacing between slots. The default puts each slot one unit lower, so index 3
	/// sits at (0, -3, 0).
	/// </summary>
	public Vector3 offset = Vector3.up * -1.0f;
	
	
	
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

			GameObject playerCar = PlayerStats.Instance.playerCar;
			if (playerCar == null)
			{
				continue;
			}

			RaceCompeditor playerRC = PlayerStats.Instance.playerCar.GetComponent<RaceCompeditor>();
			if (playerRC == null)
			{
				continue;
			}

			RaceController rcon = playerRC.Controller;
			if (rcon == null)
			{
				continue;
			}
			
			RaceCompeditor[] compeditors = rcon.Compeditors;
			for (int i = 0; i < compeditors.Length; i++)
			{
				RaceCompeditor compeditor = compeditors[i];
				bool found = false;
				// Children are matched to a competitor by reference, through each child's
				// PlayerHUDPositionStackItem.
				for (int j = 0; j < transform.GetChildCount(); j++)
				{
					Transform child = transform.GetChild(j);
					if (child == null)
					{
						continue;
					}

					PlayerHUDPositionStackItem item = child.GetComponent<PlayerHUDPositionStackItem>();
					if (item == null || item.compeditor != compeditor)
					{
						continue;
					}
					
					found = true;
					item.SetPos(i, offset * i, true);
					break;
				}
				
				if (found)
				{
					continue;
				}
				
				// Add new place label item.
				PlayerHUDPositionStackItem prefab = compeditor == playerRC ? playerStackPrefab : otherStackPrefab;
				// This runs only when no child matched. The player's own entry uses
				// playerStackPrefab.
				AddItem(compeditor, prefab, i);
			}
		}
	}
	
	private PlayerHUDPositionStackItem AddItem(RaceCompeditor compeditor, PlayerHUDPositionStackItem prefab, int pos)
	{
		if (prefab == null)
		{
			Debug.LogError("Can't add trick, no trick prefab registered");
			return null;
		}
		
		PlayerHUDPositionStackItem newItem = (PlayerHUDPositionStackItem)Instantiate(prefab);
		newItem.compeditor = compeditor;
		newItem.SetName(compeditor.name);

		GameObject newObject = newItem.gameObject;
		// SetupSubObject resets the local position to zero, so the slot position has to be
		// assigned after it.
		SetupSubObject(compeditor.name, newObject);
		
		// Set verticle pos
		newObject.transform.localPosition = offset * pos;
		return newItem;
	}
	
	
	/// <summary>
	/// Also resets local rotation, so each label takes the stack's orientation.
	/// </summary>
	private void SetupSubObject(string objectName, GameObject newObject)
	{
		newObject.name = objectName;
		newObject.transform.parent = transform;
		newObject.transform.localPosition = Vector3.zero;
		newObject.transform.localRotation = Quaternion.identity;
		newObject.transform.localScale = Vector3.one;
	}
}
