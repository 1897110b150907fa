/*
 * Checks the saved progress that EconomyManager keeps in PlayerPrefs: supporters and best places
 * per race, found research pods and the mod keys they lead to, mod unlocks, call-sign and
 * selection keys, level records and the editor cheats. Each test starts from the empty world that
 * SceneTest gives. Several tests build a scene with Host.Load, then advance time with Host.Step so
 * the components' frame updates run before the asserts. Places are zero-based throughout, so place
 * 0 is a win.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : SceneTest
{
	[Fact]
	public void CountersShowTheCashAndSupportersWon()
	{
		EconomyCashCounter cash = null;
		EconomySupportersCounter fans = null;
		Host.Load("proto_hub", () =>
		{
			cash = Scene.Add<EconomyCashCounter>("Cash");
			cash.text = cash.gameObject.AddComponent<TextMesh>();
			fans = Scene.Add<EconomySupportersCounter>("Fans");
			fans.text = fans.gameObject.AddComponent<TextMesh>();
		});
		// First place in m1r1 gives 6 supporters and second place in m2r3 gives 5, so the counter
		// shows 11 padded to eight digits; cash is padded the same way after a dollar sign.
		EconomyManager.AssignSupportersForPlace(1, 1, 0);
		EconomyManager.AssignSupportersForPlace(2, 3, 1);
		EconomyManager.Cash += 1500;
		// The counters' text is read only after one frame has run.
		Host.Step(0.02f);
		Assert.Equal("$00001500", cash.text.text);
		Assert.Equal("00000011", fans.text.text);
	}

	[Fact]
	public void OnlyABetterPlaceInTheTopThreeChangesTheSupporters()
	{
		// Place 2, a third place, is worth 3 supporters.
		EconomyManager.AssignSupportersForPlace("m1r2", 2);
		Assert.Equal(3, EconomyManager.GetSupportersForRace(1, 2));
		// Place 3 is outside the top three and the second place 2 only equals the best, so neither
		// changes anything and the best place stays 2.
		EconomyManager.AssignSupportersForPlace("m1r2", 3);
		EconomyManager.AssignSupportersForPlace("m1r2", 2);
		Assert.Equal(2, EconomyManager.GetBestPlace("m1r2"));
		// Moving m1r2 up to a win replaces its 3 supporters with 6; with 5 for second place in
		// m1r3 map 1 holds 11, and m3r1 adds 5 more for a total of 16.
		EconomyManager.AssignSupportersForPlace("m1r2", 0);
		EconomyManager.AssignSupportersForPlace("m1r3", 1);
		EconomyManager.AssignSupportersForPlace("m3r1", 1);
		Assert.Equal(11, EconomyManager.GetSupportersForMap(1));
		Assert.Equal(16, EconomyManager.TotalSupporters);
		// A race that was never placed reports int.MaxValue, which any real place beats.
		Assert.Equal(int.MaxValue, EconomyManager.GetBestPlace("m2r1"));
	}

	[Fact]
	public void PodsCountPerRaceMapAndModKind()
	{
		PodToResearchData pods = Scene.Add<PodToResearchData>("Pods");
		// Only these two pods are Power B; every other pod keeps the default PodData.
		pods.map1.race2.pod1 = new PodToResearchData.PodData(CarModData.Type.Power, HudModButton.ModFamily.ModFamilyB);
		pods.map2.race1.pod0 = new PodToResearchData.PodData(CarModData.Type.Power, HudModButton.ModFamily.ModFamilyB);
		PodToResearchData.PodData powerB = new PodToResearchData.PodData(CarModData.Type.Power, HudModButton.ModFamily.ModFamilyB);

		// With no pod of that kind found the key names level 1; the level is the found count plus
		// one.
		Assert.Equal("CarMod_Power_B_Lvl1", EconomyManager.GetKeyForModPod(pods, powerB));
		EconomyManager.AssignFoundPod("m1r2", 1);
		EconomyManager.AssignFoundPod("m1r2", 2);
		EconomyManager.AssignFoundPod("m1r3", 0);
		Assert.Equal(2, EconomyManager.GetNumPodsForRace(1, 2));
		Assert.Equal(3, EconomyManager.GetNumPodsForMap(1));
		// Of the three found pods only m1r2 pod 1 is Power B, so the count is 1 and the key moves
		// up to level 2.
		Assert.Equal(1, EconomyManager.GetPodCount(pods, powerB));
		Assert.Equal("CarMod_Power_B_Lvl2", EconomyManager.GetKeyForModPod(pods, powerB));
		// m1r2 pod 2 and m1r3 pod 0 were never given data, so they count as the default kind.
		Assert.Equal(2, EconomyManager.GetPodCount(pods, new PodToResearchData.PodData()));
		// Unassigning takes the pod back out of the race and map totals, so map 1 drops from 3 to
		// 2.
		EconomyManager.UnassignFoundPod("m1r2", 2);
		Assert.False(EconomyManager.HasPodBeenFound("m1r2", 2));
		Assert.Equal(2, EconomyManager.GetNumPodsForMap(1));
	}

	[Fact]
	public void CheatModsUnlockUpToTheLevelAndLockTheRest()
	{
		// Each call sets every mod against the given level, so calling with 1 after 2 locks the
		// level 2 keys again.
		EconomyManager.CheatGiveAllMods(2);
		Assert.True(EconomyManager.HasModBeenUnlocked("CarMod_Handling_C_Lvl2"));
		Assert.False(EconomyManager.HasModBeenUnlocked("CarMod_Handling_C_Lvl3"));
		EconomyManager.CheatGiveAllMods(1);
		Assert.True(EconomyManager.HasModBeenUnlocked("CarMod_Boost_A_Lvl1"));
		Assert.False(EconomyManager.HasModBeenUnlocked("CarMod_Boost_A_Lvl2"));
	}

	[Fact]
	public void InitialUnlocksSetTheirKeysOnAwakeAndTestingClearsTheOthers()
	{
		// A key left from an earlier save, which testing mode has to clear.
		PlayerPrefs.SetInt("Map2_unlocked", 1);
		Host.Editor(true, true);
		Host.Load("proto_hub", () =>
		{
			HubInitialUnlocks unlocks = Scene.Add<HubInitialUnlocks>("Unlocks");
			unlocks.map1 = unlocks.m1r1 = true;
			unlocks.testingMode = true;
		});
		// Awake writes the hub key and the keys of the flags set to true; Map2 was not flagged,
		// and testing mode removed it.
		Assert.True(PlayerPrefs.HasKey("hub_Unlocked"));
		Assert.True(EconomyManager.IsMapUnlocked("Map1"));
		Assert.True(EconomyManager.IsRaceUnlocked("m1r1"));
		Assert.False(EconomyManager.IsMapUnlocked("Map2"));
	}

	[Fact]
	public void KeyChecksFireTheirEventsAtTheTarget()
	{
		Scene.Probe probe = Scene.Add<Scene.Probe>("Probe");
		PrefKeyExists exists = Scene.Add<PrefKeyExists>("Exists");
		exists.prefKey = "CallSign1";
		// Passing the prefKey member as the argument makes Receive record the key name itself.
		Scene.Wire(exists.onPrefKeyExists, probe.gameObject, "Receive", "prefKey");
		Scene.Wire(exists.onPrefKeyNotExist, probe.gameObject, "Ping");
		PlayerPrefsKeyCheck check = exists.gameObject.AddComponent<PlayerPrefsKeyCheck>();
		check.key = "CallSign1";
		Scene.Wire(check.onKeyNotExists, probe.gameObject, "Ping");

		// Setting a call sign writes the CallSign1 key, so the first check takes the exists
		// branch.
		EconomyManager.SetCallSign("Comet", "Volt");
		exists.CheckPrefKey();
		// After the save reset the key is gone, so the second check and PlayerPrefsKeyCheck both
		// fire their not-exists events, and each records a Ping.
		exists.gameObject.AddComponent<ResetSaveGame>().DoResetSaveGame();
		exists.CheckPrefKey();
		check.DoKeyCheck();
		Assert.Equal(new[] { "CallSign1", "Ping", "Ping" }, probe.heard);
	}

	[Fact]
	public void SparkyKeysMarkTheSelectedMapAndRace()
	{
		Host.Load("proto_hub", () => Scene.Add<SparkyHubPrefKeyController>("Keys"));
		// Map3_Selected is left over and must be removed once map 2 is current.
		PlayerPrefs.SetInt("Map3_Selected", 1);
		PlayerPrefs.SetInt("CurrentMap", 2);
		// CurrentMap is used as the map number but CurrentRace counts from zero, so race index 2
		// sets Race3_Selected.
		PlayerPrefs.SetInt("CurrentRace", 2);
		Host.Step(0.02f);
		Assert.True(PlayerPrefs.HasKey("Map2_Selected"));
		Assert.False(PlayerPrefs.HasKey("Map3_Selected"));
		Assert.True(PlayerPrefs.HasKey("Race3_Selected"));
		Assert.False(PlayerPrefs.HasKey("Race1_Selected"));
	}

	[Fact]
	public void LevelRecordsKeepTheirValuesInPrefsAndSyncTheBetterOne()
	{
		// The constructor writes the record straight to PlayerPrefs under the SOLMEREN_race_4
		// keys; the invariant culture set by SceneTest keeps the decimal in the value list as
		// 95.5.
		LevelRecord local = new LevelRecord(4, 95.5f, 1, 2, 5);
		Assert.Equal(95.5f, PlayerPrefs.GetFloat("SOLMEREN_race_4_time"));
		Assert.Equal("1,2,5,95.5", local.GetValueList());
		Assert.Equal("race_4_time,race_4_place,race_4_pods,race_4_supporters", local.GetFieldList());

		LevelRecord server = new LevelRecord(4, 99f, 1, 2, 5);
		// A lower time is better, and an equal time is not.
		Assert.True(local.BetterThan(server));
		Assert.False(server.BetterThan(new LevelRecord(4, 99f, 1, 2, 5)));
		// Syncing takes the better local record, so the stored time stays 95.5 and local no longer
		// beats server.
		server.Sync(local);
		Assert.Equal(95.5f, PlayerPrefs.GetFloat("SOLMEREN_race_4_time"));
		Assert.False(local.BetterThan(server));
	}

	[Fact]
	public void EditorCheatsShowAfterRAndChangeTheProgress()
	{
		Host.Editor(true, true);
		Host.Load("proto_hub", () => Scene.Add<HubCheats>("Cheats"));
		Host.Step(0.02f);
		// Nothing is drawn until R is pressed.
		Assert.Empty(Host.Shown);
		Host.Press(KeyCode.R);
		Host.Step(0.02f);
		Assert.Contains("give all pods", Host.Shown);

		Host.Click("$1mil");
		Host.Click("finish chapter 2");
		Host.Click("Give Mods Lvl3");
		Host.Step(0.02f);
		// Finishing chapter 2 unlocks up to m2r3 and the first race of map 3, but not m3r2.
		Assert.Equal(1000000, EconomyManager.Cash);
		Assert.True(EconomyManager.IsRaceUnlocked("m2r3"));
		Assert.True(EconomyManager.IsRaceUnlocked("m3r1"));
		Assert.False(EconomyManager.IsRaceUnlocked("m3r2"));
		Assert.True(EconomyManager.HasModBeenUnlocked("CarMod_Power_B_Lvl3"));

		Host.Click("give all pods");
		Host.Step(0.02f);
		Assert.Equal(9, EconomyManager.GetNumPodsForMap(4));
		Host.Click("reset all");
		Host.Step(0.02f);
		// Reset all keeps m1r1 open but locks Map1 and empties the cash.
		Assert.True(EconomyManager.IsRaceUnlocked("m1r1"));
		Assert.False(EconomyManager.IsMapUnlocked("Map1"));
		Assert.Equal(0, EconomyManager.Cash);
	}
}
