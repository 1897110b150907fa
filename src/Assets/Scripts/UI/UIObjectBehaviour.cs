using UnityEngine;

public class UIObjectBehaviour : MonoBehaviour
{
	public bool focusOnAwake;
	
	public string unlockKey;
	public string[] unlockKeys;
	public bool forceLocked = false;
	
	public PKEvent onActivate;
	public PKEvent onGainFocus;
	public PKEvent onLoseFocus;
	public PKEvent onTrigger;
	
	public PKEvent onActivateLocked;
	public PKEvent onGainFocusLocked;
	public PKEvent onLoseFocusLocked;
	public PKEvent onTriggerLocked;
	
	public bool Locked {
		get { 
			if(forceLocked) {
				return true;
			}
			// forceLocked wins. Any present key in unlockKeys unlocks, and unlockKeys must not be
			// null. Otherwise the object is locked only when unlockKey is non-empty and not
			// stored.
			foreach(string key in unlockKeys) {
				if(PlayerPrefs.HasKey(key)) {
					return false;
				}
			}
			
			return unlockKey.Length != 0 && !PlayerPrefs.HasKey(unlockKey); 
		}
		
	}
	
	public void SetUIObjectUnlockKey(string key) {
		unlockKey = key;
	}
	
	public void SetLocked() {
		forceLocked = true;	
	}
	
	public void SetUnlocked() {
		forceLocked = false;
	}
	
	public void OnActivate()
	{			
		Debug.Log("OnActivate: " + name);
		if(Locked) {
			onActivateLocked.Exec(this);
		} else {
			onActivate.Exec(this);
		}
		if(focusOnAwake) {
			Debug.Log("focusing " + name);
			// The previous holder loses focus before this one gains it, and no lose event is sent
			// when it is already this object.
			if(UIFocusManager.Instance.focus != null && UIFocusManager.Instance.focus != this) {
				UIFocusManager.Instance.focus.LoseFocusEvent();
			}
			UIFocusManager.Instance.focus = this;
			GainFocusEvent();	
		}
	}
	
	public void OnDrawGizmos()
	{
	}
	
	private void OnDrawGizmos_DrawLink(UIObjectBehaviour other, Color cubeColor)
	{
		if(other != null)
		{
			// Only the middle half of the segment is drawn. The cube sits at the quarter point
			// nearest this object, so it shows which end the link starts from.
			Vector3 start = Vector3.Lerp(transform.position, other.transform.position, 0.25f);
			Vector3 end = Vector3.Lerp(transform.position, other.transform.position, 0.75f);
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(start, end);
			Gizmos.color = cubeColor;
			Gizmos.DrawWireCube(start, Vector3.one * 0.1f);
		}
	}
	
	public void OnMouseEnter()
	{
		TakeFocus();
	}
	
	public void TakeFocus()
	{
		UIFocusManager.Instance.SetFocus(this);	
	}
	
	public void OnMouseDown()
	{
		TriggerEvent();
	}
	
	public bool IsFocused()
	{
		return UIFocusManager.Instance != null && UIFocusManager.Instance.focus == this;
	}
	
	private void Bump()
	{
		// Skips while any tween runs so bumps don't stack. The scale grows from half size over
		// 0.15 seconds.
		if(iTween.tweenCount(this.gameObject) > 0)
			return;
		
		iTween.scaleFrom(this.gameObject, 0.15f, 0f, this.transform.localScale * 0.5f);
	}
	
	public void GainFocusEvent()
	{
		// Locked decides which set of events fires. The parent also receives the matching OnChild
		// message with this object as its argument.
		if(!Locked)
		{
			SendMessage("OnGainFocus", SendMessageOptions.DontRequireReceiver);
			onGainFocus.Exec(this);
			
			if(transform.parent) {
				transform.parent.SendMessage("OnChildGainFocus", this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			onGainFocusLocked.Exec(this);
			SendMessage("OnGainFocusLocked", SendMessageOptions.DontRequireReceiver);
			if(transform.parent) {
				transform.parent.SendMessage("OnChildGainFocusLocked", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void LoseFocusEvent()
	{
		if(!Locked)
		{
			// Here the PKEvent runs before SendMessage, the same order used in TriggerEvent.
			onLoseFocus.Exec(this);
			SendMessage("OnLoseFocus", SendMessageOptions.DontRequireReceiver);
			
			if(transform.parent) {
				transform.parent.SendMessage("OnChildLoseFocus", this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			onLoseFocusLocked.Exec(this);
			SendMessage("OnLoseFocusLocked", SendMessageOptions.DontRequireReceiver);
			if(transform.parent) {
				transform.parent.SendMessage("OnChildLoseFocusLocked", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void TriggerEvent()
	{
		// Locked is read once, so handlers that change the lock do not switch branch.
		// OnLateTrigger follows all OnTrigger receivers on this object.
		if(!Locked)
		{
			onTrigger.Exec(this);
			SendMessage("OnTrigger", SendMessageOptions.DontRequireReceiver);
			SendMessage("OnLateTrigger", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			onTriggerLocked.Exec(this);
			SendMessage("OnTriggerLocked", SendMessageOptions.DontRequireReceiver);
		}
	}
}
