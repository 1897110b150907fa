/*
 * Shows end-of-race rewards: prize money for the player's place, grid cash from PlayerStats, and
 * icon rows for supporters and pods. Counts come from EconomyManager, keyed by the race's key
 * prefix. Start activates the first icons of each row at once with no delays. Activate sets the
 * cash displays through SendMessage and runs the icon coroutine again with staggered delays,
 * skipping icons whose EndOfRaceGUI already reports Activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceRewardScreen : EndOfRaceGUI
{
	/// <summary>
	/// Pause between successive icon activations when the screen is activated.
	/// </summary>
	private const float rewardIconDelay = 0.25f;
	
	
	

	public GameObject raceCashObject;
	public GameObject gridCashObject;
	public GameObject[] supportersCounters;
	public GameObject[] podCounters;
	public float podIconDelay;
	public float supportersIconDelay;
	
	private int SupportersCount
	{
		get
		{
			return EconomyManager.GetSupportersForRace(RaceData.Instance.raceKeyPrefix);
		}
	}
	private int PodCount
	{
		get
		{			
			return EconomyManager.GetNumPodsForRace(RaceData.Instance.raceKeyPrefix);
		}
	}
	
	public void Start()
	{
		StartCoroutine(UpdateCounterObjectsCoroutine(SupportersCount, supportersCounters, 0, 0));
		StartCoroutine(UpdateCounterObjectsCoroutine(PodCount, podCounters, 0, 0));
	}
	
	public override void Activate()
	{
		base.Activate();
		
		// Place is zero-based and is passed straight to GetPrizeMoney; the cash objects receive
		// their values by SendMessage("SetValue").
		int moneyAmount = RaceData.Instance.raceConfigPrefab.GetPrizeMoney(PlayerStats.Instance.Place);
		raceCashObject.SendMessage("SetValue", moneyAmount);
		
		int gridCash = PlayerStats.Instance.GetGridCash();
		gridCashObject.SendMessage("SetValue", gridCash);
		
		UpdateCounters();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
	}
	
	private void UpdateCounters()
	{
		Debug.Log("RewardScreen: Updating counters supporters:" + SupportersCount + " Mods:" + PodCount);
	
		
		// The supporters and pods rows run as separate coroutines, so they animate in parallel,
		// each after its own initial delay.
		StartCoroutine(UpdateCounterObjectsCoroutine(SupportersCount, supportersCounters, RaceRewardScreen.rewardIconDelay, supportersIconDelay));
		
		StartCoroutine(UpdateCounterObjectsCoroutine(PodCount, podCounters, RaceRewardScreen.rewardIconDelay, podIconDelay));
	}
	
	/// <summary>
	/// Waits initialDelay, then activates up to min(count, counterObjects.Length) icons, so a count
	/// of 5 with 3 icons activates 3. Null slots are skipped, and icons that are already activated
	/// are skipped without waiting.
	/// </summary>
	private static IEnumerator UpdateCounterObjectsCoroutine(int count, GameObject[] counterObjects, float delay, float initialDelay)
	{
		if (initialDelay > 0)
		{
			yield return new WaitForSeconds(initialDelay);
		}
		
		for (int i = 0; i < Mathf.Min(count, counterObjects.Length); ++i)
		{
			GameObject item = counterObjects[i];
			if (item == null)
				continue;
			
			EndOfRaceGUI guiItem = item.GetComponent<EndOfRaceGUI>();
			if (guiItem != null && guiItem.Activated)
				continue;
			
			item.SendMessage("Activate");
			
			if (delay > 0)
				yield return new WaitForSeconds(delay);
		}
	}
}
