/*
 * Drives whole races through the host. LoadRace loads the hub, then a level built by
 * RaceLevel.Build, and the tests check the countdown, the racers, the rewards paid into
 * EconomyManager and the scene that follows. FinishInPlace uses the editor's finish keys to end a
 * race at a chosen place and then clicks to leave the results, so each test can see which scene
 * loads next. Other tests move the player's car off the track to check the missed-checkpoint
 * prompt, the reset key and reset regions, and one checks which race object the selector leaves
 * active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : SceneTest
{
	/// <summary>
	/// Set by LoadRace and used by the tests after it.
	/// </summary>
	RaceController race;
	RacePlayerCar player;

	// Level 5_map1 as the example builds it, one lap, loaded and started.
	void LoadRace(string level = "5_map1")
	{
		Host.Level("proto_hub", () => { });
		Host.Load(level, () => RaceLevel.Build(1));
		// One frame runs so the race objects exist before they are looked up.
		Host.Step(0.02f);
		race = GameObject.Find("Race").GetComponent<RaceController>();
		player = race.playerCar;
	}

	void Finish()
	{
		// Steps at most 60 one-second frames and stops as soon as the player has finished.
		for (int i = 0; i < 60 && !PlayerStats.Instance.IsFinished; i++) Host.Step(1f);
	}

	[Fact]
	public void TheRaceRunsFromTheCountdownToTheRewards()
	{
		LoadRace();
		Assert.Equal(3, GameObject.Find("Racers").GetComponentsInChildren<AISteerSpline>().Length);
		// Checkpoint progress is rounded to two places before it is compared with the values the
		// level was built from.
		Assert.Equal(RaceLevel.Checkpoints, race.checkpoints.Select(c => (float)System.Math.Round(c.lapProgress, 2)));
		player.EnableAutoPilot();
		List<string> countdown = new List<string>();
		for (int i = 0; i < 200; i++)
		{
			Host.Step(0.02f);
			if (race.CountdownString.Length > 0 && !countdown.Contains(race.CountdownString)) countdown.Add(race.CountdownString);
			// While the countdown shows 1 the player's car must not move, even with the autopilot
			// on.
			if (race.CountdownString == "1") Assert.Equal(Vector3.zero, player.rigidbody.velocity);
		}
		Assert.Equal(new[] { "3", "2", "1", "Go!" }, countdown);

		// Ten seconds in, the car is still on its first lap, since Lap counts from 0, and is 30%
		// to 60% of the way round.
		Host.Step(10f);
		Assert.Equal(0, player.GetComponent<RaceCompeditor>().Lap);
		Assert.InRange(player.GetComponent<RaceCompeditor>().LapProgress, 0.3f, 0.6f);
		Finish();
		Host.Step(4f);
		// The player on autopilot wins, the AI cars follow in this order, and every racer finishes
		// in under 40 seconds.
		Assert.Equal(new[] { "Player", "Blaze", "Comet", "Nova" }, race.Compeditors.Select(c => c.name));
		Assert.True(race.Compeditors.All(c => c.IsFinished && c.FinishTime < 40f));

		// A win is place 0 and pays 6 supporters and 50000 cash; it opens the map's next race but
		// not the next map, and the record is stored under race number 1.
		Assert.Equal(0, EconomyManager.GetBestPlace("m1r1"));
		Assert.Equal(6, EconomyManager.GetSupportersForRace("m1r1"));
		Assert.Equal(50000, EconomyManager.Cash);
		Assert.True(EconomyManager.IsRaceUnlocked("m1r2"));
		Assert.False(EconomyManager.IsMapUnlocked("Map2"));
		Assert.Equal("And the grid thanks you for the power.", GameObject.Find("Sparky Line").GetComponent<TextMesh>().text);
		Assert.Equal(0, PlayerPrefs.GetInt("SOLMEREN_race_1_place"));
		Assert.Equal(6, PlayerPrefs.GetInt("SOLMEREN_race_1_supporters"));

		// A mouse press on the results returns to the hub.
		Host.MouseButton(0, true);
		Host.Step(0.02f);
		Assert.Equal("proto_hub", Application.loadedLevelName);
	}

	// The editor's quick finish keys end the race with the player in a given place.
	void FinishInPlace(KeyCode key, string level = "5_map1")
	{
		Host.Editor(true, true);
		// The button is released first so that the press after the finish key starts a new click.
		Host.MouseButton(0, false);
		LoadRace(level);
		// Named cutscenes let the test tell which one the race loads afterwards.
		RaceData.Instance.raceConfigPrefab.unlockCutsceneScene = "cs_map2_unlocked";
		RaceData.Instance.raceConfigPrefab.fullSupportersCutsceneScene = "cs_map1_supporters";
		// Alpha1 to Alpha4 end the race in first to fourth place.
		Host.Press(key);
		Host.Step(0.02f);
		Host.MouseButton(0, true);
		Host.Step(0.04f);
	}

	[Fact]
	public void PlacingWellInTheMapsRacesUnlocksTheNextMapAndAFullMapPlaysItsCutscene()
	{
		// With m1r2 second (5) and m1r3 first (6), a win in m1r1 (6) brings map 1 to 17 and
		// unlocks Map2, which plays the unlock cutscene and destroys RaceData.
		EconomyManager.AssignSupportersForPlace("m1r2", 1);
		EconomyManager.AssignSupportersForPlace("m1r3", 0);
		FinishInPlace(KeyCode.Alpha1);
		Assert.True(EconomyManager.IsMapUnlocked("Map2"));
		Assert.True(RaceData.Instance == null);
		Assert.Equal("cs_map2_unlocked", Application.loadedLevelName);

		// m1r2 moves to first, Map2 is locked again, and the m1r1 best place is dropped so the
		// next finish counts anew.
		EconomyManager.AssignSupportersForPlace("m1r2", 0);
		EconomyManager.Lock("Map2");
		PlayerPrefs.DeleteKey("m1r1_bestPlace");
		// Second place in m1r1 gives 6 + 6 + 5 = 17 again, and Map2 unlocks once more.
		FinishInPlace(KeyCode.Alpha2);
		Assert.Equal(17, EconomyManager.GetSupportersForMap(1));
		Assert.Equal("cs_map2_unlocked", Application.loadedLevelName);
		// A win then puts every race of map 1 at first place, so the supporters cutscene plays;
		// Map4 stays locked because maps 2 and 3 hold nothing.
		FinishInPlace(KeyCode.Alpha1);
		Assert.Equal("cs_map1_supporters", Application.loadedLevelName);
		Assert.False(EconomyManager.IsMapUnlocked("Map4"));
	}

	[Fact]
	public void FullSupportInTheFirstThreeMapsUnlocksTheFinale()
	{
		for (int map = 1; map <= 3; map++)
			for (int r = 1; r <= 3; r++)
				if (map > 1 || r > 1) EconomyManager.AssignSupportersForPlace(map, r, 0);
		FinishInPlace(KeyCode.Alpha1);
		Assert.True(EconomyManager.IsMapUnlocked("Map4"));
	}

	[Fact]
	public void ThirdAndLastPlacesEarnLessAndUnlockNothing()
	{
		FinishInPlace(KeyCode.Alpha3);
		// Third place pays 3 supporters and 25000 and unlocks nothing, so the race returns to the
		// hub.
		Assert.Equal(3, EconomyManager.GetSupportersForRace("m1r1"));
		Assert.Equal(25000, EconomyManager.Cash);
		Assert.False(EconomyManager.IsRaceUnlocked("m1r2"));
		Assert.Equal("proto_hub", Application.loadedLevelName);

		FinishInPlace(KeyCode.Alpha4);
		// Fourth place keeps the 3 supporters from the earlier, better place but still adds 12500
		// cash, for 37500; the stored place becomes 3.
		Assert.Equal(3, EconomyManager.GetSupportersForRace("m1r1"));
		Assert.Equal(37500, EconomyManager.Cash);
		Assert.Equal(3, PlayerPrefs.GetInt("SOLMEREN_race_1_place"));
	}

	[Fact]
	public void TheQualifierGoesBackToTheLoginWithoutARecordOrSparky()
	{
		// The qualifier level pays the win's cash but writes no record and goes to the login
		// scene.
		FinishInPlace(KeyCode.Alpha1, "2_map0");
		Assert.Equal("1_SOLMEREN_login", Application.loadedLevelName);
		Assert.Equal(50000, EconomyManager.Cash);
		Assert.False(PlayerPrefs.HasKey("SOLMEREN_race_1_place"));
	}

	[Fact]
	public void AMissedCheckpointPromptsAResetAndRPutsTheCarBackOnAutopilot()
	{
		LoadRace();
		Host.Level("5_map1", () => { });
		PlayerHUDResetPrompt prompt = Scene.Add<PlayerHUDResetPrompt>("Reset Prompt");
		Host.Step(4f);
		RaceSpline track = RaceData.Instance.raceSpline;
		// The car is moved outward from the track point at 10% of the lap, so it misses its
		// checkpoint within half a second.
		player.transform.position = track.GetPoint(0.1f) * 1.3f + Vector3.up * 0.1f;
		Host.Step(0.5f);
		Assert.True(prompt.Showing);
		Assert.True(player.GetComponent<RaceCompeditor>().HasMissedCheckpoint);

		Host.Press(KeyCode.R);
		Host.Step(0.02f);
		Assert.False(prompt.Showing);
		// R puts the car back within one unit of the track's start point, with an autopilot
		// attached.
		Assert.InRange(Vector3.Distance(player.transform.position, track.GetPoint(0f)), 0f, 1f);
		Assert.NotNull(player.GetComponent<AISteerSpline>());
		// The autopilot brings the car up to speed, then after about two seconds hands control
		// back to the player and deactivates the prompt object.
		Host.Step(1f);
		Assert.InRange(player.rigidbody.velocity.magnitude, 2f, 10f);
		Host.Step(1.1f);
		Assert.Null(player.GetComponent<AISteerSpline>());
		Assert.True(player.GetComponent<CarBehaviour>().directInput);
		Assert.False(prompt.gameObject.activeSelf);
	}

	[Fact]
	public void RPutsTheCarOnAutopilotInALevelWithoutAResetPrompt()
	{
		LoadRace();
		Host.Step(4f);
		Host.Press(KeyCode.R);
		Host.Step(0.02f);
		// With no prompt in the scene, R still attaches the autopilot.
		Assert.NotNull(player.GetComponent<AISteerSpline>());
	}

	[Fact]
	public void AResetRegionPutsACarThatEntersItBackOnTheTrack()
	{
		LoadRace();
		RaceSpline track = RaceData.Instance.raceSpline;
		RaceResetRegion region = Scene.Add<RaceResetRegion>("Reset Region");
		BoxCollider box = region.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(10, 10, 10);
		// The trigger sits outward from the track point at 12% of the lap; a car moved into it is
		// sent back to the track point at its own lap progress.
		region.transform.position = track.GetPoint(0.12f) * 1.15f;
		player.EnableAutoPilot();
		Host.Step(4f);
		player.transform.position = track.GetPoint(0.12f) * 1.15f + Vector3.up * 0.1f;
		Host.Step(0.04f);
		RaceCompeditor racer = player.GetComponent<RaceCompeditor>();
		Assert.InRange(Vector3.Distance(player.transform.position, track.GetPoint(racer.LapProgress)), 0f, 1f);
	}

	[Fact]
	public void TheRaceSelectorActivatesTheChosenRace()
	{
		// CurrentRace counts from zero, so 1 leaves only the second of the three race objects
		// active.
		PlayerPrefs.SetInt("CurrentRace", 1);
		GameObject[] races = null;
		Host.Load("5_map1", () =>
		{
			races = new[] { new GameObject("Race 1"), new GameObject("Race 2"), new GameObject("Race 3") };
			Scene.Add<RaceSelector>("Selector").races = races;
		});
		Assert.Equal(new[] { false, true, false }, races.Select(r => r.activeSelf));
	}
}
