/*
 * A stack entry that holds a name label and a slot index, and tweens to a new position when its
 * slot changes.
 */
using UnityEngine;

public class PlayerHUDPositionStackItem : MonoBehaviour
{
	public TextMesh nameText;
	public float moveTime = 0.5f;
	
	public int id;
	public RaceCompeditor compeditor;



	public void SetName(string name)
	{
		if (nameText != null)
		{
			nameText.text = name;
		}
	}
	
	/// <summary>
	/// The move starts only when the slot index differs, so repeat calls with the same slot leave a
	/// running move alone.
	/// </summary>
	public void SetPos(int posId, Vector3 pos, bool tween)
	{
		if (id != posId)
		{
			iTween.moveTo(this.gameObject, moveTime, 0.0f, pos);
		}
		this.id = posId;
	}
}
