/*
 * Checks the race HUD pieces by loading the race level, adding the piece under test, and letting
 * simulated time run while the player car drives on autopilot. Race keeps the player car in a
 * field so tests can move it, read its speed or switch the autopilot. Animation-driven pieces get
 * empty clips from Clip, and the tests read a clip's time to see the value the piece is showing. A
 * few tests load the bare hud scene instead and check a single text or bar piece on its own.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests : SceneTest
{
	/// <summary>
	/// Set by Race once the level has run one frame and the player car exists.
	/// </summary>
	GameObject car;

	// The race level with the HUD pieces the test adds, started with the player on autopilot.
	void Race(Action hud, bool autopilot = true)
	{
		Host.Load("5_map1", () =>
		{
			RaceLevel.Build(1);
			hud();
		});
		Host.Step(0.02f);
		car = GameObject.FindGameObjectWithTag("Player");
		if (autopilot) car.GetComponent<RacePlayerCar>().EnableAutoPilot();
	}

	/// <summary>
	/// An empty clip of the given length; a piece that shows a value by setting the clip's time
	/// then shows it as a share of that length.
	/// </summary>
	static AnimationClip Clip(Animation animation, string name, float length = 1f)
	{
		AnimationClip clip = new AnimationClip { length = length };
		animation.AddClip(clip, name);
		return clip;
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	[Fact]
	public void TheHudShowsTheTimeLapAndPlaceOfTheRace()
	{
		GameObject racing = null;
		Race(() =>
		{
			RaceActivateChildrenForLaps laps = Scene.Add<RaceActivateChildrenForLaps>("First Lap Signs");
			racing = new GameObject("Sign");
			racing.transform.parent = laps.transform;
		});
		// After 3 s the first-lap sign is on, and the timer has not started.
		Host.Step(3f);
		Assert.True(racing.activeSelf);
		Assert.Equal("00:00:00", Text("Timer"));
		Assert.Equal("1", Text("Current Lap"));
		Assert.Equal("1", Text("Laps"));
		Host.Step(10f);
		// Only the first six characters are compared. Reading 00:09 at 13 s means the timer began
		// between 3 and 4 s into the level.
		Assert.Equal("00:09:", Text("Timer").Substring(0, 6));
		Assert.Equal("4th", Text("Place") + Text("Suffix"));
		Host.Step(20f);
		// By 33 s the player leads on lap 2, the first-lap sign is off, and the timer shows the
		// 00:25 prefix seen as the finishing time in the end-of-race test.
		Assert.Equal("1st", Text("Place") + Text("Suffix"));
		Assert.Equal("2", Text("Current Lap"));
		Assert.False(racing.activeSelf);
		Assert.Equal("00:25:", Text("Timer").Substring(0, 6));
	}

	[Fact]
	public void ThePositionStackListsTheRacersInTheirOrder()
	{
		PlayerHudPositionStack stack = null;
		Race(() =>
		{
			stack = Scene.Add<PlayerHudPositionStack>("Positions");
			stack.playerStackPrefab = Host.Prefab("You").AddComponent<PlayerHUDPositionStackItem>();
			stack.otherStackPrefab = Host.Prefab("Them").AddComponent<PlayerHUDPositionStackItem>();
		});
		Host.Step(0.1f);
		PlayerHUDPositionStackItem[] items = stack.GetComponentsInChildren<PlayerHUDPositionStackItem>();
		Assert.Equal(new[] { "Comet", "Blaze", "Nova", "Player" }, items.Select(i => i.compeditor.name));
		// Items are one unit apart by place, so the player in fourth sits at y -3.
		Assert.Equal(new Vector3(0, -3, 0), items[3].transform.localPosition);
		Host.Step(30f);
		Assert.Equal(0, items[3].id);
		// After 30 s the player leads at the top, with Blaze second at y -1.
		Assert.Equal(Vector3.zero, items[3].transform.localPosition);
		Assert.Equal(new Vector3(0, -1, 0), items.Single(i => i.compeditor.name == "Blaze").transform.localPosition);
	}

	[Fact]
	public void TrickAndAlertStacksShowTheirItemsWhileTheyLast()
	{
		PlayerHUDStack tricks = null, alerts = null;
		Race(() =>
		{
			PlayerHUDTrickItem item = Host.Prefab("Item").AddComponent<PlayerHUDTrickItem>();
			tricks = Scene.Add<PlayerHUDTrickStack>("Tricks");
			alerts = Scene.Add<PlayerHUDAlertStack>("Alerts");
			tricks.trickTextPrefab = alerts.trickTextPrefab = item;
			alerts.offset = Vector3.down;
		});
		Host.Step(5f);
		// Lifting the car 20 units puts it in the air long enough for an Air Time trick item.
		car.transform.position += Vector3.up * 20f;
		Host.Step(1f);
		Assert.Equal("Air Time", tricks.transform.GetChild(0).name);
		// Half a bar of boost energy brings up the Boost Ready! alert, which scales in within 0.5
		// s.
		PlayerStats.Instance.AddBoostEnergy(0.5f);
		Host.Step(0.1f);
		PlayerHUDTrickItem ready = alerts.GetComponentInChildren<PlayerHUDTrickItem>();
		Assert.Equal("Boost Ready!", ready.name);
		Host.Step(0.5f);
		Assert.Equal(Vector3.one, ready.transform.localScale);
		// Emptying the energy starts the alert's removal, and 0.6 s later it is gone from the
		// stack.
		PlayerStats.Instance.boostEnergy = 0f;
		Host.Step(1.2f);
		Assert.True(ready.isDestroying);
		Host.Step(0.6f);
		Assert.Equal(0, alerts.transform.childCount);
	}

	[Fact]
	public void TheBoostBarFollowsTheEnergyAndBoostingShowsItsEffects()
	{
		PlayerHUDBoostBar bar = null;
		PlayerHUDBoostEffect shake = null;
		Race(() =>
		{
			bar = Scene.Add<PlayerHUDBoostBar>("Boost Bar");
			bar.valueClip = Clip(bar.animation, "Value", 2f);
			bar.pulseClip = Clip(bar.animation, "Pulse");
			bar.boostEffectPrefab = Host.Prefab("Bar Flames").AddComponent<ParticleEmitter>();
			bar.boostSoundLoopPrefab = Host.Prefab("Bar Sound").AddComponent<SoundLoop>();
			bar.boostSoundLoopPrefab.playOnStart = false;
			bar.boostSoundLoopPrefab.loop = new AudioClip("Hum", 1f);
			bar.gameObject.AddComponent<MeshRenderer>();
			shake = Scene.Add<PlayerHUDBoostEffect>("Shaker");
		});
		Host.Step(6f);
		PlayerStats.Instance.AddBoostEnergy(0.8f);
		Host.Button("Fire1", true);
		Host.Step(0.5f);
		// The Value clip is 2 s long, so its time is twice the energy.
		Assert.Equal(PlayerStats.Instance.boostEnergy * 2f, bar.animation["Value"].time, 0.01);
		Assert.True(bar.GetComponentInChildren<ParticleEmitter>().emit);
		Assert.True(bar.GetComponentInChildren<AudioSource>().isPlaying);
		// Holding Fire1 boosts: the flames emit, the sound loop plays and the shaker runs one
		// iTween.
		Assert.Equal(1, iTween.tweenCount(shake.gameObject));
		Host.Button("Fire1", false);
		Host.Step(0.1f);
		Assert.False(bar.GetComponentInChildren<ParticleEmitter>().emit);

		bar.SetBoostBarRed();
		Host.Step(0.6f);
		// The colours are compared as strings, so only the printed precision has to match.
		Assert.Equal(new Color(1, 0, 0, 0.5f).ToString(), bar.renderer.material.color.ToString());
	}

	[Fact]
	public void TheSpeedGaugeShowsTheSpeedInKilometresAnHour()
	{
		PlayerHUDSpeedGague gauge = null;
		Race(() =>
		{
			gauge = Scene.Add<PlayerHUDSpeedGague>("Speed");
			gauge.speedText = gauge.gameObject.AddComponent<TextMesh>();
			gauge.speedAnim = gauge.gameObject.AddComponent<Animation>();
			gauge.progressClip = Clip(gauge.speedAnim, "Needle");
		});
		Host.Step(8f);
		float speed = car.rigidbody.velocity.magnitude;
		// Speed in m/s times 3.6 gives km/h; the text may differ by up to 3, since speed is read a
		// frame after the text was set.
		Assert.InRange(int.Parse(gauge.speedText.text), (int)(speed * 3.6f) - 3, (int)(speed * 3.6f) + 3);
		// With a 1 s clip the needle's time is the speed divided by 22.
		Assert.Equal(speed / 22f, gauge.speedAnim["Needle"].time, 0.05);
	}

	[Fact]
	public void TheCountdownTextScalesInWithEachNumber()
	{
		PlayerHUDCountdown countdown = null;
		Race(() => countdown = Scene.Add<PlayerHUDCountdown>("Countdown"));
		Host.Step(0.04f);
		// Just after loading the text shows 3 at a small scale and grows to full size by 0.54 s.
		Assert.Equal("3", countdown.GetComponent<TextMesh>().text);
		Assert.InRange(countdown.transform.localScale.x, 0f, 0.2f);
		Host.Step(0.5f);
		Assert.Equal(Vector3.one, countdown.transform.localScale);
		Host.Step(2.7f);
		// Go! shows at 3.24 s and the text has shrunk to nothing 2 s later.
		Assert.Equal("Go!", countdown.GetComponent<TextMesh>().text);
		Host.Step(2f);
		Assert.Equal(Vector3.zero, countdown.transform.localScale);
	}

	[Fact]
	public void TheArrowPointsToTheTrackAheadAndWarnsOfAMissedCheckpoint()
	{
		PlayerHUDCheckpointArrow arrow = null;
		Race(() =>
		{
			Camera view = Scene.Add<Camera>("Main Camera");
			view.tag = "MainCamera";
			arrow = Scene.Add<PlayerHUDCheckpointArrow>("Arrow");
			arrow.arrowPrefab = Host.Prefab("Arrow Model");
			arrow.arrowPrefab.AddComponent<MeshRenderer>();
			Clip(arrow.arrowPrefab.AddComponent<Animation>(), "ArrowWarning");
		});
		Transform view = Camera.main.transform;
		// The camera follows the car, so the arrow is checked in the camera's frame.
		view.gameObject.AddComponent<FollowOtherOnUpdate>().target = car.transform;
		Host.Step(8f);
		Transform model = arrow.transform.GetChild(0);
		Assert.True(model.renderer.enabled);
		RaceCompeditor racer = car.GetComponent<RaceCompeditor>();
		// The target is the track point 0.05 of a lap ahead, flattened to the camera's horizontal
		// plane; the arrow must point within 10 degrees of it.
		Vector3 ahead = view.InverseTransformPoint(RaceData.Instance.raceSpline.GetPoint(racer.LapProgress + 0.05f));
		ahead.y = 0;
		Assert.InRange(Vector3.Angle(model.localRotation * Vector3.forward, ahead), 0f, 10f);

		car.GetComponent<RacePlayerCar>().DisableAutoPilot();
		// With autopilot off, the car is moved out to 1.3 times a track point's position, away
		// from the spline, which should start the warning animation.
		car.transform.position = RaceData.Instance.raceSpline.GetPoint(0.35f) * 1.3f;
		Host.Step(0.1f);
		Assert.True(model.animation.IsPlaying("ArrowWarning"));
	}

	[Fact]
	public void TheAutopilotTextShowsWhileTheCarDrivesItself()
	{
		PlayerHudAutopilotText text = null;
		Race(() =>
		{
			text = Scene.Add<PlayerHudAutopilotText>("Autopilot");
			text.animation.clip = Clip(text.animation, "Blink");
		}, false);
		Host.Step(1f);
		Assert.Equal(Vector3.zero, text.transform.localScale);
		car.GetComponent<RacePlayerCar>().EnableAutoPilot();
		Host.Step(0.6f);
		Assert.Equal(Vector3.one, text.transform.localScale);
		Assert.True(text.animation.isPlaying);
		car.GetComponent<RacePlayerCar>().DisableAutoPilot();
		Host.Step(0.6f);
		Assert.Equal(Vector3.zero, text.transform.localScale);
	}

	[Fact]
	public void QualifiersAndSpecialRacesTurnTheirHudOff()
	{
		// Worked cases: m0r1 turns both HUDs off, m4r1 keeps only the qualifier HUD on, and m1r1
		// keeps both on.
		foreach (string key in new[] { "m0r1", "m4r1", "m1r1" })
		{
			GameObject qualifier = null, special = null;
			Host.Load("5_map1", () =>
			{
				RaceLevel.Build(1);
				GameObject.Find("Race").GetComponent<RaceData>().raceKeyPrefix = key;
				qualifier = Scene.Add<HUDDisabledInQualifier>("Qualifier HUD").gameObject;
				special = Scene.Add<HUDDisabledInSpecialRaces>("Special HUD").gameObject;
			});
			Host.Step(0.02f);
			Assert.Equal(key == "m1r1" || key == "m4r1", qualifier.activeSelf);
			Assert.Equal(key == "m1r1", special.activeSelf);
		}
	}

	[Fact]
	public void ThePauseMenuTogglesWithEscapeOrPAndStopsTime()
	{
		HUDPauseMenu menu = null;
		Race(() =>
		{
			menu = Scene.Add<HUDPauseMenu>("Pause");
			menu.gameObject.AddComponent<PauseEvent>();
			Scene.Wire(menu.onActivate, menu.gameObject, "Pause");
			Scene.Wire(menu.onDeactivate, menu.gameObject, "UnPause");
		});
		Host.Step(5f);
		// Escape pauses the race: the menu opens and the race time stays the same for a further
		// second.
		Host.Press(KeyCode.Escape);
		Host.Step(0.02f);
		Assert.True(menu.Activated);
		Assert.True(PauseEvent.IsPaused);
		float time = GameObject.Find("Race").GetComponent<RaceController>().RaceTime;
		Host.Step(1f);
		Assert.Equal(time, GameObject.Find("Race").GetComponent<RaceController>().RaceTime);
		// P closes the menu again and time scale goes back to 1.
		Host.Press(KeyCode.P);
		Host.Step(0.02f);
		Assert.False(menu.Activated);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RPlaysTheResetEffect()
	{
		HUDResetEffect effect = null;
		Race(() =>
		{
			effect = Scene.Add<HUDResetEffect>("Reset Flash");
			effect.clip = Clip(effect.gameObject.AddComponent<Animation>(), "Flash");
		});
		Host.Press(KeyCode.R);
		Host.Step(0.02f);
		Assert.True(effect.animation.IsPlaying("Flash"));
	}

	[Fact]
	public void TheSegmentedBarScalesItsSegmentsToItsValue()
	{
		PlayerHudSegmentedBar bar = null;
		Host.Load("hud", () =>
		{
			bar = Scene.Add<PlayerHudSegmentedBar>("Bar");
			bar.objectScale = Vector3.one;
			// Four segments, one per quarter of t.
			bar.objects = Enumerable.Range(0, 4).Select(i => Scene.Add<MeshRenderer>(bar.gameObject, "Segment" + i).gameObject).ToArray();
		});
		bar.t = 0.5f;
		Host.Step(0.2f);
		// Rounding to three places hides small float errors; t 0.5 fills the first two segments
		// and leaves the other two at zero.
		Assert.Equal(new[] { 1f, 1f, 0f, 0f }, bar.objects.Select(o => (float)System.Math.Round(o.transform.localScale.x, 3)));
		// t 0.76 is just past the three-quarter mark, and the last segment is expected at full
		// scale.
		bar.t = 0.76f;
		Host.Step(0.2f);
		Assert.Equal(1f, bar.objects[3].transform.localScale.x);
	}

	[Fact]
	public void ShadowTextCopiesItsTextBehindIt()
	{
		HUDShadowText text = null;
		Host.Load("hud", () =>
		{
			text = Scene.Add<HUDShadowText>("Lap Title");
			text.renderer.sharedMaterial = new Material { color = Color.yellow };
		});
		text.GetComponent<TextMesh>().text = "Final Lap";
		Host.Step(0.04f);
		// The shadow child copies the text, uses a black material and sits 0.15 behind the text.
		Transform shadow = text.transform.Find("shadow");
		Assert.Equal("Final Lap", shadow.GetComponent<TextMesh>().text);
		Assert.Equal(Color.black.ToString(), shadow.renderer.material.color.ToString());
		Material copy = shadow.renderer.sharedMaterial;
		Host.Step(0.02f);
		// A later frame keeps the same material and adds no second shadow.
		Assert.Same(copy, shadow.renderer.sharedMaterial);
		Assert.Equal(new Vector3(0, 0, 0.15f), shadow.localPosition);
		Assert.Equal(1, text.transform.childCount);
	}

	[Fact]
	public void TheAlertBoxTypesItsTitleAndMessage()
	{
		PlayerHUDAlertBox box = null;
		Host.Load("hud", () =>
		{
			box = Scene.Add<PlayerHUDAlertBox>("Alert");
			box.prefab = Host.Prefab("Frame");
			box.font = new Font { material = new Material() };
			box.title = "Pod!";
			box.message = "Found";
		});
		// The text is typed out: after 1.1 s three characters of each string show, and Found is
		// complete by 2.6 s.
		Host.Step(1.1f);
		Assert.Equal("Pod", Text("title"));
		Assert.Equal("Fou", Text("message"));
		Assert.NotNull(box.transform.Find("instance"));
		Host.Step(1.5f);
		Assert.Equal("Found", Text("message"));
	}
}
