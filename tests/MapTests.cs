/*
 * Builds the first race map with RaceLevel.Build and checks the components that react to it:
 * environment and crowd swappers driven by supporter progress, the editor's debug progress, mod
 * pods and checkpoint focus animation. Setting and Pod are factories for a fog prefab and a
 * trigger pod. Each test sets EconomyManager's saved supporters or pods before loading, because
 * the scene reads them when it starts, then steps time and inspects the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
	static RaceEnvironmentSettingPrefab Setting(float minProgress, Color fog)
	{
		RaceEnvironmentSettingPrefab setting = Host.Prefab("Sky " + minProgress).AddComponent<RaceEnvironmentSettingPrefab>();
		setting.minProgress = minProgress;
		setting.fog = true;
		setting.fogColor = fog;
		setting.fogDensity = minProgress;
		return setting;
	}

	[Fact]
	public void TheMapChangesWithItsSupporters()
	{
		// These placements for races 1 and 2 of map 1 give the map progress of 11/18 and the race
		// progress of 5/6 asserted below.
		EconomyManager.AssignSupportersForPlace("m1r1", 1);
		EconomyManager.AssignSupportersForPlace("m1r2", 0);
		RaceMultiSwapper crowd = null;
		GameObject bare = null, banners = null;
		Host.Load("5_map1", () =>
		{
			RaceLevel.Build(1);
			GameObject race = GameObject.Find("Race");
			race.AddComponent<RaceSupportCounter>();
			race.AddComponent<RaceEnvSwapper>().envStates = new[] { Setting(0f, Color.gray), Setting(0.5f, Color.blue), Setting(0.9f, Color.white) };
			crowd = race.AddComponent<RaceMultiSwapper>();
			crowd.swaps = new[] { 1f, 0f, 0.5f }.Select(p => new RaceMultiSwapper.Entry { swapObject = new GameObject("Crowd " + p), supportPercent = p }).ToList();
			RaceObjectSwapper swapper = race.AddComponent<RaceObjectSwapper>();
			swapper.defaultObject = bare = new GameObject("Bare Stand");
			swapper.newObject = banners = new GameObject("Banners");
			swapper.switchAtSupport = 0.8f;
		});
		Host.Step(0.02f);
		Assert.Equal(11f / 18f, RaceSupportCounter.MapProgress, 4);
		Assert.Equal(5f / 6f, RaceSupportCounter.RaceProgress, 4);
		// Map progress of 11/18, about 0.611, passes the 0.5 threshold but not 0.9, so the blue
		// setting is in force.
		Assert.Equal(Color.blue.ToString(), RenderSettings.fogColor.ToString());
		Assert.Equal(new[] { false, true, false }, crowd.swaps.Select(e => e.swapObject.activeSelf));
		// As built, index 1 held 0, so the swapper is expected to reorder its entries by support
		// to 0, 0.5, 1. At race progress 5/6, only the 0.5 crowd is active.
		Assert.Equal(0.5f, crowd.swaps[1].supportPercent);
		// The 0.8 switch point lies below the race progress of about 0.833 and above the map
		// progress of about 0.611, so the banners replacing the bare stand tie this swapper to
		// race progress.
		Assert.False(bare.activeSelf);
		Assert.True(banners.activeSelf);
	}

	[Fact]
	public void TheEditorUsesTheCountersDebugProgress()
	{
		Host.Editor(true, true);
		Host.Load("5_map1", () =>
		{
			RaceLevel.Build(1);
			RaceSupportCounter counter = GameObject.Find("Race").AddComponent<RaceSupportCounter>();
			counter.debugMapProgress = 0.25f;
			counter.debugRaceProgress = 0.75f;
		});
		Host.Step(0.02f);
		// In this editor mode the counter's debug values replace the progress computed from saved
		// supporters.
		Assert.Equal(0.25f, RaceSupportCounter.MapProgress);
		Assert.Equal(0.75f, RaceSupportCounter.RaceProgress);
	}

	static RaceModPod Pod(int id)
	{
		RaceModPod pod = Scene.Add<RaceModPod>("Pod " + id);
		pod.podId = id;
		BoxCollider box = pod.gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// As a trigger the box detects cars passing through instead of blocking them.
		box.size = new Vector3(1, 3, 1);
		return pod;
	}

	[Fact]
	public void APodGoesWhenFoundElseThePlayersCarCollectsItAndSparkyNamesItsTechnology()
	{
		// Pod 0 of race 1 is already marked found, so that pod removes itself on load.
		EconomyManager.AssignFoundPod("m1r1", 0);
		RaceModPod found = null, fresh = null;
		SparkyWidget sparky = null;
		Host.Load("5_map1", () =>
		{
			RaceLevel.Build(1);
			sparky = GameObject.Find("Sparky").GetComponent<SparkyWidget>();
			RacePlayerModLoader loader = Scene.Add<RacePlayerModLoader>("Mod Loader");
			loader.podToResearchData = Host.Prefab("Pods").AddComponent<PodToResearchData>();
			loader.podToResearchData.map1.race1.pod1 = new PodToResearchData.PodData(CarModData.Type.Handling, HudModButton.ModFamily.ModFamilyB);
			found = Pod(0);
			fresh = Pod(1);
		});
		Host.Step(0.02f);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// detect.
		Assert.True(found == null);
		RaceController race = GameObject.Find("Race").GetComponent<RaceController>();
		race.playerCar.EnableAutoPilot();
		// Autopilot and five seconds get the field moving before the pod is placed.
		Host.Step(5f);
		Transform opponent = race.Compeditors.First(c => c.GetComponent<RacePlayerCar>() == null).transform;
		// A pod six units ahead of an opponent stays put and unrecorded. Only the player's car
		// collects it.
		fresh.transform.position = opponent.position + opponent.forward * 6;
		Host.Step(1f);
		Assert.True(fresh != null);
		Assert.False(EconomyManager.HasPodBeenFound("m1r1", 1));

		Transform player = race.playerCar.transform;
		fresh.transform.position = player.position + player.forward * 6;
		Host.Step(1f);
		Assert.True(fresh == null);
		Assert.True(EconomyManager.HasPodBeenFound("m1r1", 1));
		// The research data maps race 1 pod 1 to the Handling B mod, which Sparky announces as
		// torque vectoring.
		Assert.EndsWith(" You found the torque vectoring pod!", sparky.mainLine.output.text);
	}

	[Fact]
	public void CheckpointsAnimateAsTheyGainAndLoseTheFocus()
	{
		List<Animation> gates = new List<Animation>();
		Host.Load("5_map1", () =>
		{
			RaceLevel.Build(1);
			foreach (RaceCheckpoint checkpoint in GameObject.Find("Checkpoints").GetComponentsInChildren<RaceCheckpoint>())
			{
				RaceCheckpointFocusAniamtion focus = checkpoint.gameObject.AddComponent<RaceCheckpointFocusAniamtion>();
				focus.gainFocusClip = new AnimationClip { length = 5f };
				focus.loseFocusClip = new AnimationClip { length = 5f };
				checkpoint.animation.AddClip(focus.gainFocusClip, "Glow");
				checkpoint.animation.AddClip(focus.loseFocusClip, "Dim");
				focus.focusEffectPrefab = Host.Prefab("Beacon");
				gates.Add(checkpoint.animation);
			}
		});
		Host.Step(0.5f);
		// Sorting by lap progress makes the expected states independent of the order
		// GetComponentsInChildren returns.
		Animation[] byLap = gates.OrderBy(g => g.GetComponent<RaceCheckpoint>().lapProgress).ToArray();
		// The first two checkpoints play Glow and the third plays Dim. The 5 second clips are
		// still playing at 0.5 seconds.
		Assert.True(byLap[0].IsPlaying("Glow"));
		Assert.True(byLap[1].IsPlaying("Glow"));
		Assert.True(byLap[2].IsPlaying("Dim"));
		// Exactly one focus effect exists, and it sits on the first checkpoint.
		Assert.Single(GameObject.Find("Checkpoints").GetComponentsInChildren<Transform>(), t => t.name == "FocusEffect");
		Assert.Equal(byLap[0].transform.position, GameObject.Find("FocusEffect").transform.position);
	}
}
