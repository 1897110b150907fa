/*
 * Cycles Sparky's speech through a list of text entries in order. NextLine shows the entry after
 * the current one. After the last entry it clears the current entry and fires onStopWriting, so
 * the next call starts again at the first. Entries join and leave through AddItem and RemoveItem,
 * and the most recently enabled controller is reached through Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class SparkyHubTextLoopController : MonoBehaviour
{
	public static SparkyHubTextLoopController Instance {
		get { return instance; }
	}
	private static SparkyHubTextLoopController instance;
	
	private List<SparkyHubTextLoopItem.Entry> items = new List<SparkyHubTextLoopItem.Entry>();
	private SparkyHubTextLoopItem.Entry currentItem = null;
	
	public PKEvent onStartWriting;
	public PKEvent onStopWriting;
	
	public void OnEnable()
	{
		instance = this;
	}
	
	public void Start()
	{
		NextLine();
	}
	
	public void NextLine()
	{
		if(items.Count == 0)
		{
			currentItem = null;
			return;
		}
		
		int currentIndex = 0;
		if(currentItem != null)
		{
			// If the current entry was removed, IndexOf gives -1, so adding one restarts from the
			// first entry.
			currentIndex = items.IndexOf(currentItem) + 1;	
		}
		
		if(currentIndex < items.Count)
		{
			// onStartWriting fires only when Sparky is not already speaking a line.
			if(!SparkyWidget.IsMainLineRunning)
			{
				onStartWriting.Exec(this);
			}
			SparkyHubTextLoopItem.Entry item = items[currentIndex];
			currentItem = item;
			SparkyWidget.ShowSparkyText(item.sparkyScript);
		}
		else
		{
			currentItem = null;
			onStopWriting.Exec(this);
		}
	}
	
	public void AddItem(SparkyHubTextLoopItem.Entry item)
	{
		items.Add(item);
		if(!SparkyWidget.IsMainLineRunning)
		{
			NextLine();
		}
	}
	
	public void RemoveItem(SparkyHubTextLoopItem.Entry item)
	{
		items.Remove(item);
		// The speech is stopped when the entry being shown is removed, or when the last entry goes
		// while a line is running.
		if(currentItem == item || (items.Count == 0 && SparkyWidget.IsMainLineRunning == true))
		{
			SparkyWidget.StopSparkyText();
		}
	}
	
	public bool HasItem(SparkyHubTextLoopItem.Entry item)
	{
		return items.Contains(item);	
	}
}
