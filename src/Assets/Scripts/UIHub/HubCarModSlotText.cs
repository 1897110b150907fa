/*
 * Each frame labels the text with the car slot that holds the parent button's mod, checking Front,
 * then Side, then Rear. The text is cleared when the mod is in no slot.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class HubCarModSlotText : MonoBehaviour
{
	public HudModButton parentBtn;

	public void Update()
	{
		TextMesh tm = GetComponent<TextMesh>();
		
		if(PlayerPrefs.GetString("PlayerCar_FrontMod") == parentBtn.ModName)
		{
			tm.text = "Front";	
		}
		else if(PlayerPrefs.GetString("PlayerCar_MiddleMod") == parentBtn.ModName)
		{
			tm.text = "Side";	
		}
		else if(PlayerPrefs.GetString("PlayerCar_RearMod") == parentBtn.ModName)
		{
			tm.text = "Rear";	
		}
		else {
			tm.text = string.Empty;	
		}
	}
}
