/*
 * Builds text entries from string-table rows whose ids start with baseId. Every frame it registers
 * with the loop controller each entry whose PlayerPrefs conditions hold, and it withdraws each
 * entry that no longer meets them. An entry qualifies when every listed on-key exists and no
 * listed off-key exists. Disabling the component withdraws all of its entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class SparkyHubTextLoopItem : MonoBehaviour
{
	[System.Serializable]
	public class Entry {
		
		public string[] onPrefKeys;
		public string[] offPrefKeys;
		public string sparkyScript;
		
		public Entry()
		{
		}
		
		public Entry(string text, string[] onKeys, string[] offKeys)
		{
			sparkyScript = text;
			onPrefKeys = onKeys;
			offPrefKeys = offKeys;
		}
		
		public bool OffKeySet
		{
			get {
				// Empty key names are ignored, so an entry with no off keys is never blocked.
				foreach(string key in offPrefKeys) {
					if(key.Length > 0 && PlayerPrefs.HasKey(key)) {
						return true;	
					}
				}
				return false;
			}
		}
		
		public bool OnKeysSet
		{
			get {
				// With no on keys this is true, so an entry with no keys at all always qualifies.
				foreach(string key in onPrefKeys) {
					if(key.Length > 0 && !PlayerPrefs.HasKey(key)) {
						return false;	
					}
				}
				return true;
			}
		}
	}
	
	public string baseId;
	private List<Entry> items = new List<Entry>();
	
	public void Start()
	{
		string[] ids = StringTable.GetIdsStartingWith(baseId);
		for(int i = 0; i < ids.Length; ++i)
		{
			string stringTableId = ids[i];
			string text;
			StringTable.Lookup(stringTableId, "text", out text);
			// Line breaks become a one-second pause plus a clear, written in
			// DialogueScriptReader's escape syntax, and a two-second pause is added at the end.
			// For example, "Hi\nBye" becomes "Hi~p1~~c~Bye~p2~".
			text = StringOps.ReplaceNewlines(text, "~p1~~c~") + "~p2~";
			
			string offKeys;
			if(!StringTable.Lookup(stringTableId, "offkeys", out offKeys)) {
				offKeys = string.Empty;
			}
			// An empty separator array splits on whitespace and empty pieces are dropped, so the
			// keys are read as a space-separated list.
			string[] off = offKeys.Split(new char[]{}, System.StringSplitOptions.RemoveEmptyEntries);
			
			string onKeys;
			if(!StringTable.Lookup(stringTableId, "onkeys", out onKeys)) {
				onKeys = string.Empty;
			}
			string[] on = onKeys.Split(new char[]{}, System.StringSplitOptions.RemoveEmptyEntries);
			
			items.Add(new Entry(text, on, off));
		}
	}
	
	public void OnDisable()
	{
		foreach(Entry item in items)
		{
			SparkyHubTextLoopController.Instance.RemoveItem(item);
		}
	}
	
	public void Update()
	{
		if(SparkyHubTextLoopController.Instance == null) {
			return;
		}
		
		foreach(Entry item in items)
		{
			bool offKeySet = item.OffKeySet;
			bool onKeySet = item.OnKeysSet;
			if(SparkyHubTextLoopController.Instance.HasItem(item))
			{
				if(offKeySet || !onKeySet) 
				{			
					SparkyHubTextLoopController.Instance.RemoveItem(item);
					Debug.Log("removing : " + item.sparkyScript);
				}
			}
			else
			{				
				if(!offKeySet && onKeySet)
				{					
					SparkyHubTextLoopController.Instance.AddItem(item);
					Debug.Log("adding : " + item.sparkyScript);
				}
			}
		}
		// A hub with no entries stops any line Sparky is still speaking.
		if(items.Count == 0 && SparkyWidget.IsMainLineRunning)
		{
			SparkyWidget.StopSparkyText();
		}
	}
}
