/*
 * Checks the 3D hub menu: moving between screens by clicking buttons, locked buttons and their
 * unlock keys, tutorials shown once, camera moves, screen info handed to medals, backgrounds and
 * counters, and the mouse, key and broadcast messages that objects send. Each test loads the
 * proto_hub scene and builds its objects inside the Host.Load callback, keeping references in
 * locals for the assertions that follow. Clicks go through Scene.Click at world points, so a
 * button only reacts when its collider lies under that point on the screen that is active.
 * PlayerPrefs keys set at the start of a test decide which buttons are unlocked and which map and
 * race the screens describe.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HubTests : SceneTest
{
	/// <summary>
	/// Screens start inactive unless asked, so a test begins with only the screen it chooses
	/// showing.
	/// </summary>
	static HubScreen Screen(string name, bool active = false)
	{
		HubScreen screen = Scene.Add<HubScreen>(name);
		screen.gameObject.SetActive(active);
		return screen;
	}

	// A button of the 3D menu: a collider the mouse can hit, at a point in front of the camera.
	static UIObjectBehaviour Button(Component screen, string name, Vector3 position, string unlockKey = "")
	{
		UIObjectBehaviour button = Scene.Add<UIObjectBehaviour>(screen.gameObject, name);
		button.transform.position = position;
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.2f);
		button.unlockKey = unlockKey;
		return button;
	}

	/// <summary>
	/// Tags the camera MainCamera so Unity's Camera.main finds it, adds HubMainCamera for the
	/// camera movers, and adds the UIFocusManager that clicks and focus changes need.
	/// </summary>
	static void Camera()
	{
		Camera view = Scene.Add<Camera>("Main Camera");
		view.tag = "MainCamera";
		view.gameObject.AddComponent<HubMainCamera>();
		Scene.Add<UIFocusManager>("Focus");
	}

	[Fact]
	public void TheHubLeadsFromTheGarageThroughTheMapsToARace()
	{
		// Map 1 and race m1r1 are unlocked; Map2_unlocked is never set, so the Coast button stays
		// locked.
		PlayerPrefs.SetInt("Map1_unlocked", 1);
		PlayerPrefs.SetInt("m1r1_unlocked", 1);
		HubScreen garage = null, maps = null, races = null;
		HubLoadingGUI loading = null;
		Host.Load("proto_hub", () =>
		{
			Camera();
			garage = Screen("Garage", true);
			maps = Screen("Maps");
			races = Screen("Races");
			// A HubNavButton with activateScreen set goes forward to that screen.
			Button(garage, "Race", new Vector3(0, 0, 10)).gameObject.AddComponent<HubNavButton>().activateScreen = maps;
			UIObjectBehaviour desert = Button(maps, "Desert", new Vector3(0, 0, 10), "Map1_unlocked");
			HubSelectMapButton map = desert.gameObject.AddComponent<HubSelectMapButton>();
			map.mapId = 1;
			map.mapString = "5_map1";
			// Triggering the Desert button also runs SetMapKeys, which records map 1 as the chosen
			// map.
			Scene.Wire(desert.onTrigger, desert.gameObject, "SetMapKeys");
			desert.gameObject.AddComponent<HubNavButton>().activateScreen = races;
			Button(maps, "Coast", new Vector3(3, 0, 10), "Map2_unlocked").gameObject.AddComponent<HubSelectMapButton>().mapId = 2;
			Button(races, "First Race", new Vector3(0, 0, 10)).gameObject.AddComponent<HubStartRaceButton>();
			loading = Scene.Add<HubLoadingGUI>("Loading");
			loading.loadGUIRoot = new GameObject("Loader");
			loading.loadGUIRoot.SetActive(false);
			// The race's tutorial picture starts hidden and is expected to show once the race is
			// started.
			Scene.Child(loading.gameObject, "podtute_m1r1").gameObject.SetActive(false);
			loading.skipButton = Button(loading, "Skip", new Vector3(0, -3, 10)).gameObject;
			loading.skipButton.AddComponent<LevelLoader>();
			loading.skipButton.SetActive(false);
			Scene.Add<LaunchHubScreenOnAwake>("Launch").screen = garage;
		});
		// Each of the three screens has a button at (0, 0, 10), so every click at that point acts
		// on the screen currently active.
		Scene.Click(new Vector3(0, 0, 10));
		Assert.False(garage.gameObject.activeSelf);
		Assert.True(maps.gameObject.activeSelf);
		// The map screen remembers the garage as its parent, which Back navigation returns to.
		Assert.Equal(garage, maps.parent);

		Assert.Equal(1, PlayerPrefs.GetInt("CurrentMap"));
		// Coast is locked, so clicking it leaves CurrentMap at 1 and the map screen showing.
		Scene.Click(new Vector3(3, 0, 10));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentMap"));
		Assert.True(maps.gameObject.activeSelf);
		Scene.Click(new Vector3(0, 0, 10));
		Assert.True(races.gameObject.activeSelf);
		// The race button was built with an empty unlock key; after map 1 is chosen it holds
		// m1r1_unlocked.
		Assert.Equal("m1r1_unlocked", races.GetComponentInChildren<UIObjectBehaviour>().unlockKey);

		Scene.Click(new Vector3(0, 0, 10));
		Assert.True(loading.loadGUIRoot.activeSelf);
		Assert.True(loading.transform.Find("podtute_m1r1").gameObject.activeSelf);
		Assert.Equal("5_map1", loading.skipButton.GetComponent<LevelLoader>().sceneName);
		// The level change comes after about ten seconds: still the hub at 9.8 s, the race level
		// at 10 s.
		Host.Step(9.8f);
		Assert.Equal("proto_hub", Application.loadedLevelName);
		Host.Step(0.2f);
		Assert.Equal("5_map1", Application.loadedLevelName);
	}

	// Hears the messages the menu's objects send each other.
	public class Listener : MonoBehaviour
	{
		public readonly System.Collections.Generic.List<string> heard = new System.Collections.Generic.List<string>();

		void Hear(string message) { heard.Add(message); }
		void OnTrigger() { Hear("OnTrigger"); }
		void OnLateTrigger() { Hear("OnLateTrigger"); }
		void OnTriggerLocked() { Hear("OnTriggerLocked"); }
		void OnGainFocus() { Hear("OnGainFocus"); }
		void OnGainFocusLocked() { Hear("OnGainFocusLocked"); }
		void OnLoseFocusLocked() { Hear("OnLoseFocusLocked"); }
		void OnChildGainFocusLocked(UIObjectBehaviour child) { Hear("OnChildGainFocusLocked " + child.name); }
		void OnChildLoseFocus(UIObjectBehaviour child) { Hear("OnChildLoseFocus " + child.name); }
		void OnActivate() { Hear("OnActivate"); }
		void OnDeactivate() { Hear("OnDeactivate"); }
		void OnModSelected(string mod) { Hear("OnModSelected " + mod); }
	}

	[Fact]
	public void LockedButtonsSendTheirLockedEventsUntilAKeyUnlocksThem()
	{
		UIObjectBehaviour first = null, button = null;
		Listener listener = null, parent = null;
		Scene.Probe probe = null;
		Host.Load("proto_hub", () =>
		{
			Scene.Add<UIFocusManager>("Focus");
			parent = Scene.Add<Listener>("Panel");
			first = Scene.Add<UIObjectBehaviour>(parent.gameObject, "First");
			button = Scene.Add<UIObjectBehaviour>(parent.gameObject, "Coast");
			button.unlockKey = "Map2_unlocked";
			// unlockKeys gives further keys that also unlock the button, so CheatAllMaps set to 1
			// later unlocks it while Map2_unlocked stays unset.
			button.unlockKeys = new[] { "CheatAllMaps" };
			listener = button.gameObject.AddComponent<Listener>();
			probe = Scene.Add<Scene.Probe>("Probe");
			Scene.Wire(button.onGainFocusLocked, probe.gameObject, "Receive").argument = "focus locked";
			Scene.Wire(button.onTriggerLocked, probe.gameObject, "Receive").argument = "trigger locked";
			Scene.Wire(button.onTrigger, probe.gameObject, "Receive").argument = "trigger";
			Scene.Wire(first.onLoseFocus, probe.gameObject, "Receive").argument = "first lost";
		});
		// Moving focus from first to the locked button makes first lose focus and the button gain
		// it through the locked variants of the events.
		first.TakeFocus();
		button.TakeFocus();
		Assert.True(button.IsFocused());
		button.TriggerEvent();
		Assert.Equal(new[] { "first lost", "focus locked", "trigger locked" }, probe.heard);
		Assert.Equal(new[] { "OnGainFocusLocked", "OnTriggerLocked" }, listener.heard);
		// The parent hears its children's focus changes together with the child's name.
		Assert.Equal(new[] { "OnChildLoseFocus First", "OnChildGainFocusLocked Coast" }, parent.heard);

		PlayerPrefs.SetInt("CheatAllMaps", 1);
		button.TriggerEvent();
		Assert.Equal("trigger", probe.heard.Last());
		// Skip(2) drops the two locked messages heard earlier.
		Assert.Equal(new[] { "OnTrigger", "OnLateTrigger" }, listener.heard.Skip(2));
		// SetLocked relocks the button even though CheatAllMaps is still set; SetUnlocked clears
		// that again.
		button.SetLocked();
		button.TriggerEvent();
		Assert.Equal("trigger locked", probe.heard.Last());
		button.SetUnlocked();
		// With focusOnAwake set, OnActivate takes focus back from first, and the now unlocked
		// button hears the plain OnGainFocus.
		button.focusOnAwake = true;
		first.TakeFocus();
		button.OnActivate();
		Assert.Equal(button, UIFocusManager.Instance.focus);
		Assert.Equal("OnGainFocus", listener.heard.Last());
	}

	[Fact]
	public void AScreenShowsItsTutorialOnceAndTheTutorialButtonBringsItBack()
	{
		HubScreen garage = null, intro = null, other = null;
		GameObject background = null;
		Host.Load("proto_hub", () =>
		{
			Camera();
			garage = Screen("Garage", true);
			intro = Screen("Intro");
			// The tutorial screen shares the garage's parent, so it is not one of the garage's
			// children.
			intro.transform.parent = garage.transform.parent;
			garage.tutorialScreen = intro;
			other = Screen("Lab");
			background = Scene.Add<HubTutorialBackground>("Tutorial Background").gameObject;
			Button(garage, "Help", new Vector3(0, 0, 10)).gameObject.AddComponent<TutorialButton>();
		});
		// The first activation shows the tutorial and its background and stores hubtutorial_Intro
		// as 1, which keeps later activations from showing it again.
		garage.OnActivate();
		Assert.True(intro.gameObject.activeSelf);
		Assert.True(background.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("hubtutorial_Intro"));
		Assert.True(TutorialButton.instance.gameObject.activeSelf);

		intro.gameObject.SetActive(false);
		garage.HideTutorialBackground();
		garage.ActivateChild(other);
		// Going to the Lab and back reactivates the garage without bringing the seen tutorial
		// back.
		other.ActivateChild(garage);
		Assert.False(intro.gameObject.activeSelf);
		Assert.Equal(garage, HubScreen.activeScreen);
		// Clicking the Help button, a TutorialButton, shows the tutorial and background once more.
		Scene.Click(new Vector3(0, 0, 10));
		Assert.True(intro.gameObject.activeSelf);
		Assert.True(background.activeSelf);
	}

	[Fact]
	public void NavigationGoesBackToTheParentAndChangesToAnyScreen()
	{
		HubScreen garage = null, maps = null, lab = null;
		UIObjectBehaviour back = null;
		HubNavChange change = null;
		Host.Load("proto_hub", () =>
		{
			garage = Screen("Garage", true);
			maps = Screen("Maps");
			lab = Screen("Lab");
			back = Scene.Add<UIObjectBehaviour>(maps.gameObject, "Back");
			// A HubNavButton with no activateScreen acts as Back and returns to the parent screen.
			back.gameObject.AddComponent<HubNavButton>();
			change = Scene.Add<HubNavChange>("Change");
		});
		garage.OnActivate();
		garage.ActivateChild(maps);
		back.TriggerEvent();
		Assert.True(garage.gameObject.activeSelf);
		Assert.False(maps.gameObject.activeSelf);
		// DoHubChange activates any screen and records the screen active before it as its parent.
		change.DoHubChange(lab);
		Assert.True(lab.gameObject.activeSelf);
		Assert.Equal(lab, HubScreen.activeScreen);
		Assert.Equal(garage, lab.parent);
		// With no screen active, DoHubChange still activates the target and makes it the active
		// screen.
		HubScreen.activeScreen = null;
		change.DoHubChange(maps);
		Assert.Equal(maps, HubScreen.activeScreen);
	}

	[Fact]
	public void CameraMoversTakeTheHubCameraToTheirDestination()
	{
		Transform spot = null;
		HubMoveCamera move = null;
		HubMoveCameraOnAwake onActivate = null;
		HubMoveCameraOnGainFocus onFocus = null;
		Host.Load("proto_hub", () =>
		{
			Camera();
			spot = new GameObject("Spot").transform;
			move = Scene.Add<HubMoveCamera>("Move");
			onActivate = move.gameObject.AddComponent<HubMoveCameraOnAwake>();
			onFocus = move.gameObject.AddComponent<HubMoveCameraOnGainFocus>();
			// All three movers share one destination, so each assertion below only checks whether
			// a given trigger moved the camera.
			move.destination = onActivate.destination = onFocus.destination = spot;
		});
		Transform cam = HubMainCamera.instance.transform;
		spot.position = new Vector3(4, 2, 0);
		spot.rotation = Quaternion.Euler(0, 90, 0);
		move.DoMoveCamera();
		// 0.6 s is enough for a move to finish exactly at the destination's position and heading.
		Host.Step(0.6f);
		Assert.Equal(spot.position, cam.position);
		Assert.Equal(90f, cam.eulerAngles.y, 1);
		spot.position = Vector3.up;
		// SendMessage reaches every component on the object that handles OnActivate; the
		// OnGainFocus message below is sent the same way.
		move.SendMessage("OnActivate");
		Host.Step(0.6f);
		Assert.Equal(Vector3.up, cam.position);
		spot.position = Vector3.zero;
		move.SendMessage("OnGainFocus");
		Host.Step(0.6f);
		Assert.Equal(Vector3.zero, cam.position);
	}

	[Fact]
	public void ScreenInfoHandsItsNumbersToMedalsBackgroundsAndCounters()
	{
		// Gives race m1r1 place 0 and race m1r2 place 1; with CurrentMap 1 and CurrentRace 1 the
		// info below describes m1r2.
		EconomyManager.AssignSupportersForPlace("m1r1", 0);
		EconomyManager.AssignSupportersForPlace("m1r2", 1);
		PlayerPrefs.SetInt("CurrentMap", 1);
		PlayerPrefs.SetInt("CurrentRace", 1);
		HubScreenInfo info = null;
		HubScreenMedals medals = null;
		HubScreenBackGrounds backgrounds = null;
		EndOfRaceGUI[] counters = null;
		Host.Load("proto_hub", () =>
		{
			info = Scene.Add<HubScreenInfo>("Info");
			medals = Scene.Add<HubScreenMedals>("Medals");
			medals.items = new[] { "Gold", "Silver" }.Select((m, i) => new HubScreenMedals.Entry { obj = new GameObject(m), place = i }).ToList();
			medals.defaultObj = new GameObject("No Medal");
			backgrounds = Scene.Add<HubScreenBackGrounds>("Backgrounds");
			backgrounds.items = new[] { "Map1", "Map2" }.Select(k => new HubScreenBackGrounds.Entry { obj = new GameObject(k + " Sky"), key = k }).ToList();
			HubUICounter counter = Scene.Add<HubUICounter>("Supporters");
			counters = Enumerable.Range(0, 18).Select(i => Scene.Add<EndOfRaceGUI>("Fan" + i)).ToArray();
			counter.counterObjects = counters.Select(c => c.gameObject).ToArray();
			// The fourth argument picks which of info's values each receiver gets when onChanged
			// fires.
			Scene.Wire(info.onChanged, medals.gameObject, "SetKey", "racePlace");
			Scene.Wire(info.onChanged, backgrounds.gameObject, "SetKey", "mapKey");
			Scene.Wire(info.onChanged, counter.gameObject, "SetCounterValue", "mapSupportersCount");
		});
		info.ChangeScreenInfo();
		Assert.Equal("m1r2", info.raceKey);
		// Place 1 on m1r2 is worth 5 supporters, and race 1 of the map holds place 0.
		Assert.Equal(5, info.raceSupportersCount);
		Assert.Equal(0, info.racePlaceRace1);
		// Place 1 activates the Silver entry and hides Gold and the default object.
		Assert.Equal(new[] { false, true }, medals.items.Select(e => e.obj.activeSelf));
		Assert.False(medals.defaultObj.activeSelf);
		Assert.Equal(new[] { true, false }, backgrounds.items.Select(e => e.obj.activeSelf));
		Host.Step(0.55f);
		// The supporter icons light in turn: between 5 and 7 of the 18 after 0.55 s, and 11 after
		// 1.55 s.
		Assert.InRange(counters.Count(c => c.Activated), 5, 7);
		Host.Step(1f);
		Assert.Equal(11, counters.Count(c => c.Activated));
	}

	[Fact]
	public void ObjectMouseAndKeyEventsFireAtTheirMoments()
	{
		Scene.Probe probe = null;
		MouseEvents mouse = null;
		ObjectEvents life = null;
		AnyKeyOrMouseEvent key = null;
		Host.Load("proto_hub", () =>
		{
			Camera();
			probe = Scene.Add<Scene.Probe>("Probe");
			life = Scene.Add<ObjectEvents>("Life");
			// Reflection reads each PKEvent field by name and wires it to the probe with that name
			// as its argument, so the probe records which event fired.
			foreach (string name in new[] { "onAwake", "onEnable", "onStart", "onDisable" })
			{
				Scene.Wire((PKEvent)typeof(ObjectEvents).GetField(name).GetValue(life), probe.gameObject, "Receive").argument = name;
			}
			mouse = Scene.Add<MouseEvents>("Hot Spot");
			mouse.transform.position = new Vector3(0, 0, 10);
			mouse.gameObject.AddComponent<BoxCollider>();
			foreach (string name in new[] { "onMouseEnter", "onMouseDown", "onMouseUp", "onMouseExit" })
			{
				Scene.Wire((PKEvent)typeof(MouseEvents).GetField(name).GetValue(mouse), probe.gameObject, "Receive").argument = name;
			}
			key = Scene.Add<AnyKeyOrMouseEvent>("Any Key");
			Scene.Wire(key.onAnyKeyDown, probe.gameObject, "Receive").argument = "any key";
		});
		// The first frame runs the awake, enable and start events; deactivating the object then
		// fires onDisable.
		Host.Step(0.02f);
		life.gameObject.SetActive(false);
		Scene.Click(new Vector3(0, 0, 10));
		// Moving the pointer away after the click gives mouse up and exit in the next frame; the
		// mouse button press and then the P key each count as any key.
		Scene.MouseAt(new Vector3(5, 0, 10));
		Host.Step(0.02f);
		Host.Press(KeyCode.P);
		Host.Step(0.02f);
		Assert.Equal(new[] { "onAwake", "onEnable", "onStart", "onDisable", "onMouseEnter", "onMouseDown", "any key", "onMouseUp", "onMouseExit", "any key" }, probe.heard);
	}

	[Fact]
	public void ASecondCameraSendsMouseMessagesForItsLayersAndBroadcastsReachChildren()
	{
		Listener spot = null, panel = null;
		Host.Load("proto_hub", () =>
		{
			Camera();
			Camera hud = Scene.Add<Camera>("HUD Camera");
			hud.transform.position = new Vector3(100, 0, 0);
			MouseEventsSecondaryCamera picker = hud.gameObject.AddComponent<MouseEventsSecondaryCamera>();
			// 1 << 5 selects layer 5 only, the layer the HUD button is put on below.
			picker.layerMask = 1 << 5;
			spot = Scene.Add<Listener>("HUD Button");
			spot.transform.position = new Vector3(100, 0, 10);
			spot.gameObject.layer = 5;
			spot.gameObject.AddComponent<BoxCollider>();
			spot.gameObject.AddComponent<UIObjectBehaviour>();
			panel = Scene.Add<Listener>("Panel");
			Scene.Add<Listener>(panel.gameObject, "Child");
		});
		// Holding the button down over two frames at this pointer position gives the HUD button
		// focus, then a trigger and a late trigger.
		Host.Mouse(new Vector3(512, 384, 0));
		Host.MouseButton(0, true);
		Host.Step(0.04f);
		Assert.Equal(new[] { "OnGainFocus", "OnTrigger", "OnLateTrigger" }, spot.heard);
		BroadcastActivateDeactivate broadcast = Scene.Add<BroadcastActivateDeactivate>("Broadcast");
		// Activate and deactivate broadcasts reach the panel's child, which records both.
		broadcast.BroadcastActivate(panel.gameObject);
		broadcast.BroadcastDeactivate(panel.gameObject);
		Assert.Equal(new[] { "OnActivate", "OnDeactivate" }, panel.transform.GetChild(0).GetComponent<Listener>().heard);
	}

	[Fact]
	public void ModSelectorsTellWhichChildWasTriggered()
	{
		UIModSelector selector = null;
		Listener target = null;
		Host.Load("proto_hub", () =>
		{
			selector = Scene.Add<UIModSelector>("Selector");
			// Each child button is named after a mod; triggering one makes the selector record
			// that name.
			selector.makeProxies = true;
			Scene.Add<UIObjectBehaviour>(selector.gameObject, "CarMod_Boost_A_Lvl1");
			Scene.Add<UIObjectBehaviour>(selector.gameObject, "CarMod_Power_C_Lvl2");
			target = Scene.Add<Listener>("Car");
			selector.target = target.gameObject;
		});
		Host.Step(0.02f);
		selector.transform.GetChild(1).GetComponent<UIObjectBehaviour>().TriggerEvent();
		Assert.Equal("CarMod_Power_C_Lvl2", selector.selectedMod);
		// The target hears the trigger first and then OnModSelected with the mod's name.
		Assert.Equal(new[] { "OnTrigger", "OnModSelected CarMod_Power_C_Lvl2" }, target.heard);
	}

	[Fact]
	public void ModInfoFillsItsTextsIconAndBars()
	{
		UIModInfo info = null;
		Host.Load("proto_hub", () =>
		{
			info = Scene.Add<UIModInfo>("Info");
			info.modNameText = Scene.Add<TextMesh>(info.gameObject, "Name");
			info.statABar = new GameObject("Bar A").transform;
			info.iconTransform = new GameObject("Icon").transform;
			info.iconPrefab = Host.Prefab("Battery Icon");
			info.iconPrefab.transform.localScale = new Vector3(2, 2, 2);
		});
		// After 0.6 s the name text shows Mod Name, the icon is created under iconTransform with
		// the prefab's scale of 2, and the stat bar is at scale one.
		Host.Step(0.6f);
		Assert.Equal("Mod Name", info.modNameText.text);
		Assert.Equal(new Vector3(2, 2, 2), info.iconTransform.GetChild(0).localScale);
		Assert.Equal(Vector3.one, info.statABar.localScale);
	}
}
