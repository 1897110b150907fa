/*
 * Drives the end-of-race result and reward screens and the number-counting texts through the scene
 * host, moving simulated time forward with Host.Step and checking texts and activation at chosen
 * moments. The first test lets the autopilot finish a race and then follows the reward screen as
 * it counts the prize and lights supporter icons one after another. The other tests check counter
 * delay and digit padding, and that end-of-race screens fire their events in one matched pair.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndOfRaceTests : SceneTest
{
	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>
	/// Adds T under a new named object and gives it the TextMesh that the counter types write their
	/// digits into.
	/// </summary>
	static T Counter<T>(string name) where T : Component
	{
		T counter = Scene.Add<T>(name);
		counter.gameObject.AddComponent<TextMesh>();
		return counter;
	}

	[Fact]
	public void TheResultAndRewardScreensShowTheRaceAndItsPrizes()
	{
		RaceRewardScreen rewards = null;
		InterpolatedIntText prize = null;
		AnimInterpolatedText grid = null;
		EndOfRaceGUI[] fans = null;
		Host.Load("5_map1", () =>
		{
			RaceLevel.Build(1);
			rewards = Scene.Add<RaceRewardScreen>("Rewards");
			rewards.raceCashObject = (prize = Counter<InterpolatedIntText>("Prize")).gameObject;
			rewards.gridCashObject = (grid = Counter<AnimInterpolatedText>("Grid")).gameObject;
			// t scales the shown value (the next test's 300 shows as 000150 at t 0.5), so t 1 lets
			// the grid counter show its whole value.
			grid.t = 1f;
			fans = Enumerable.Range(0, 6).Select(i => Scene.Add<EndOfRaceGUI>("Fan" + i)).ToArray();
			rewards.supportersCounters = fans.Select(f => f.gameObject).ToArray();
			rewards.supportersIconDelay = 0.5f;
			// Opens the reward screen only when PlayerStats raises onRaceFinished.
			Scene.Wire(GameObject.Find("Player Stats").GetComponent<PlayerStats>().onRaceFinished, rewards.gameObject, "Activate");
		});
		Host.Step(0.02f);
		GameObject.FindGameObjectWithTag("Player").GetComponent<RacePlayerCar>().EnableAutoPilot();
		// At most 3000 frames of 0.02 s (60 simulated seconds) until the race ends, then one more
		// frame before reading the results.
		for (int i = 0; i < 3000 && !PlayerStats.Instance.IsFinished; i++) Host.Step(0.02f);
		Host.Step(0.02f);
		Assert.Equal("Alternator", Text("Name0"));
		Assert.StartsWith("00:25:", Text("Time0"));
		// The other racers are still driving, so row 1 holds placeholders until Blaze finishes
		// some seconds later.
		Assert.Equal(new[] { "Still Racing", "..." }, new[] { Text("Name1"), Text("Time1") });
		Assert.Equal("You came 1st", Text("Your Place"));
		Assert.True(rewards.Activated);
		Assert.InRange(int.Parse(prize.GetComponent<TextMesh>().text), 0, 5000);
		Assert.Equal(0, fans.Count(f => f.Activated));

		Host.Step(1.1f);
		Assert.Equal("050000", prize.GetComponent<TextMesh>().text);
		Assert.Equal("000000", grid.GetComponent<TextMesh>().text);
		// With icons 0.5 s apart, 1.1 s of time is enough for three of the six.
		Assert.Equal(3, fans.Count(f => f.Activated));
		Host.Step(3f);
		Assert.Equal("Blaze", Text("Name1"));
		Assert.Equal(6, fans.Count(f => f.Activated));
	}

	[Fact]
	public void NumberTextsCountToTheirValueAfterTheirDelay()
	{
		InterpolatedIntText count = null;
		AnimInterpolatedText anim = null;
		TextMeshEvents money = null;
		Host.Load("hud", () =>
		{
			count = Counter<InterpolatedIntText>("Count");
			// Worked timing: nothing shows for 0.5 s, so at 0.4 s the text is empty; at 1.5 s the
			// 2 s blend is halfway, near 500; by 2.6 s it reads the full 1000 with 4 digits.
			count.startDelay = 0.5f;
			count.blendTime = 2f;
			count.zeros = 4;
			anim = Counter<AnimInterpolatedText>("Anim");
			money = Scene.Add<TextMeshEvents>("Money");
		});
		count.SetValue(1000);
		anim.SetValue(300);
		money.SetText(1234);
		Host.Step(0.4f);
		Assert.Equal(string.Empty, count.GetComponent<TextMesh>().text);
		Host.Step(1.1f);
		Assert.InRange(int.Parse(count.GetComponent<TextMesh>().text), 450, 550);
		Host.Step(1.1f);
		Assert.Equal("1000", count.GetComponent<TextMesh>().text);
		Assert.Equal("000000", anim.GetComponent<TextMesh>().text);
		anim.t = 0.5f;
		Host.Step(0.02f);
		Assert.Equal("000150", anim.GetComponent<TextMesh>().text);
		Assert.Equal("$ 00001234", money.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void EndOfRaceScreensFireTheirEventsAndDeactivateOnlyOnce()
	{
		EndOfRaceGUI screen = Scene.Add<EndOfRaceGUI>("Screen");
		Scene.Probe probe = Scene.Add<Scene.Probe>("Probe");
		Scene.Wire(screen.onActivate, probe.gameObject, "Receive").argument = "on";
		Scene.Wire(screen.onDeactivate, probe.gameObject, "Receive").argument = "off";
		// The Deactivate before Activate and the repeated Deactivate after it must add nothing,
		// leaving one on/off pair.
		screen.Deactivate();
		screen.Activate();
		screen.Deactivate();
		screen.Deactivate();
		Assert.Equal(new[] { "on", "off" }, probe.heard);
	}
}
