/*
 * Exercises the menus and level loaders: launcher settings, the debug launcher, new-game
 * confirmation, scene-change and state buttons, the full-screen switch and the hub GUI. Each test
 * loads a level whose setup builds only the components under test, then drives them through Host
 * clicks, selections, key presses and time steps. It then reads PlayerPrefs,
 * Application.loadedLevelName, Host.Shown or object activity. Confirm and HubScreen are builders;
 * HubScreen pairs each screen with a named child camera whose position the hub controller moves
 * to.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void LauncherSettingsPickMapRaceAndModsThenStartTheMap()
	{
		Host.Load("launcher", () =>
		{
			LauncherSettings launcher = Scene.Add<LauncherSettings>("Launcher");
			launcher.mapScenes = new[] { "5_map1", "6_map2" };
			launcher.mapNames = new[] { "Desert", "Coast" };
		});
		// Race 3 is stored as CurrentRace 2, a zero-based index.
		Host.Select("Coast", 0);
		Host.Select("Race 3", 0);
		Host.Select("Handling", 0);
		Host.Select("C", 1);
		Host.Select("Lvl3", 2);
		Host.Step(0.02f);
		// Each pick changes one part of one slot's mod id, with Boost, family A and Lvl1 kept
		// wherever nothing was picked. Here that gives a Handling front, a family C middle and a
		// Lvl3 rear.
		Assert.Equal("6_map2", PlayerPrefs.GetString("LaunchMap"));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentRace"));
		Assert.Equal("CarMod_Handling_A_Lvl1", PlayerPrefs.GetString("PlayerCar_FrontMod"));
		Assert.Equal("CarMod_Boost_C_Lvl1", PlayerPrefs.GetString("PlayerCar_MiddleMod"));
		Assert.Equal("CarMod_Boost_A_Lvl3", PlayerPrefs.GetString("PlayerCar_RearMod"));
		Host.Click("Start");
		Host.Step(0.02f);
		Assert.Equal("6_map2", Application.loadedLevelName);
	}

	[Fact]
	public void DebugLauncherLoadsALevelAndTheLogoIsDrawn()
	{
		Host.Load("launcher", () =>
		{
			LauncherDebug launcher = Scene.Add<LauncherDebug>("Launcher");
			launcher.levels = new[] { "proto_hub", "5_map1" };
			launcher.level_titles = new[] { "Hub", "Desert" };
			launcher.logo = new Texture2D(64, 32) { name = "Logo" };
			launcher.gameObject.AddComponent<LauncherLogo>().logo = launcher.logo;
		});
		Host.Step(0.02f);
		// The logo texture is held by both components, which matches its two entries around the
		// level titles.
		Assert.Equal(new[] { "Logo", "Hub", "Desert", "Logo" }, Host.Shown);
		Host.Click("Desert");
		Host.Step(0.02f);
		Assert.Equal("5_map1", Application.loadedLevelName);
	}

	NewGameConfirm Confirm(GameObject menu)
	{
		NewGameConfirm confirm = Scene.Add<NewGameConfirm>("Confirm");
		// The confirm object carries ActivateObject and an AudioSource, and activateThese lists
		// the menu that Back shows again.
		confirm.gameObject.AddComponent<ActivateObject>();
		confirm.gameObject.AddComponent<AudioSource>();
		confirm.activateThese.Add(menu);
		return confirm;
	}

	[Fact]
	public void ANewGameWithoutASaveStartsAtOnce()
	{
		// Cash alone, with no call sign or unlocked hub, does not count as a game in progress. The
		// intro therefore loads at once and the leftover key is cleared.
		PlayerPrefs.SetInt("Economy_Cash", 100);
		Host.Load("menu", () => Confirm(new GameObject("Menu")));
		Host.Step(0.02f);
		Assert.Equal("cs_intro_major_set", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("Economy_Cash"));
	}

	[Fact]
	public void ASavedGameAsksAndBackReturnsToTheMenu()
	{
		PlayerPrefs.SetInt("hub_Unlocked", 1);
		EconomyManager.SetCallSign("Comet", "Volt");
		GameObject menu = null;
		NewGameConfirm confirm = null;
		Host.Load("menu", () =>
		{
			menu = new GameObject("Menu");
			menu.SetActive(false);
			confirm = Confirm(menu);
		});
		Host.Step(0.02f);
		// The warning names the saved call sign.
		Assert.Contains("Comet Volt already has a game in progress. Continuing will overwrite this progress.", Host.Shown);
		Host.Click("Back");
		Host.Step(0.02f);
		Assert.True(menu.activeSelf);
		Assert.False(confirm.gameObject.activeSelf);
		// Back keeps the save. Only Continue wipes it, as the next steps show.
		Assert.True(PlayerPrefs.HasKey("hub_Unlocked"));

		// Back hid the confirm object, so it is reactivated before Continue is clicked.
		confirm.gameObject.SetActive(true);
		Host.Click("Continue");
		Host.Step(0.04f);
		Assert.Equal("cs_intro_major_set", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("hub_Unlocked"));
	}

	[Fact]
	public void LoadHelperAndPrevisButtonLoadTheirLevels()
	{
		// The empty setups register these levels so they can be loaded by name.
		Host.Level("launcher", () => { });
		Host.Level("5_map1", () => { });
		Host.Load("previs", () =>
		{
			PrevisChangeSceneButton button = Scene.Add<PrevisChangeSceneButton>("Button");
			button.buttonText = "Back";
			// Scene id 0 is expected to reach launcher, the first level registered above.
			button.switchToSceneId = 0;
		});
		LoadHelper.LoadLevel("5_map1");
		Host.Step(0.04f);
		Assert.Equal("5_map1", Application.loadedLevelName);

		Host.Load("previs");
		Host.Click("Back");
		Host.Step(0.02f);
		Assert.Equal("launcher", Application.loadedLevelName);
	}

	[Fact]
	public void FullScreenSwitcherTogglesTheResolution()
	{
		Host.Load("menu", () => Scene.Add<FullScreenSwitcher>("Switch"));
		Host.Step(0.02f);
		// The label's second line shows the current resolution: 1024 x 768 before, 1920 x 1080
		// once in full screen. That is why the second click uses the new text.
		Host.Click("1920 x 1080\n1024 x 768");
		Host.Step(0.02f);
		Assert.True(Screen.fullScreen);
		Assert.Equal(1920, Screen.width);
		Host.Click("1920 x 1080\n1920 x 1080");
		Host.Step(0.02f);
		Assert.False(Screen.fullScreen);
		// Leaving full screen gives a window 450 pixels high.
		Assert.Equal(450, Screen.height);
	}

	[Fact]
	public void StateButtonsSwitchTheStatePrefab()
	{
		GameObject first = Host.Prefab("Garage"), second = Host.Prefab("Track");
		Host.Load("previs", () =>
		{
			PrevisStateManager states = Scene.Add<PrevisStateManager>("States");
			states.states.prefabs = new[] { first, second };
			PrevisChangeStateButtonList list = states.gameObject.AddComponent<PrevisChangeStateButtonList>();
			list.buttons = new[]
			{
				new PrevisChangeStateButtonList.Button { buttonText = "Garage", switchToStateId = 0 },
				new PrevisChangeStateButtonList.Button { buttonText = "Track", switchToStateId = 1 },
			};
		});
		Host.Click("Track");
		Host.Step(0.02f);
		// Each state button instantiates its prefab as a clone and removes the previous clone, and
		// the prefab object itself is not found in the scene.
		Assert.NotNull(GameObject.Find("Track(Clone)"));
		Host.Click("Garage");
		Host.Step(0.02f);
		Assert.NotNull(GameObject.Find("Garage(Clone)"));
		Assert.Null(GameObject.Find("Track(Clone)"));
		Assert.Null(GameObject.Find("Garage"));
	}

	[Fact]
	public void AnActivationStateManagerShowsOneSceneObjectAtATime()
	{
		GameObject garage = null, track = null;
		Host.Load("previs", () => { garage = new GameObject("Garage"); track = new GameObject("Track"); });
		StateManagerActivation states = new StateManagerActivation { objects = new[] { garage, track } };
		states.SetState(0);
		states.SetState(1);
		states.SetState(0);
		Host.Step(0.02f);
		// GameObject.Find skips inactive objects, so after states 0, 1, 0 only the garage is still
		// active.
		Assert.NotNull(GameObject.Find("Garage"));
		Assert.Null(GameObject.Find("Track"));
	}

	[Fact]
	public void HubGuiFocusMovesWithTheArrows()
	{
		HubGui gui = null;
		Host.Load("hub", () =>
		{
			gui = Scene.Add<HubGui>("Gui");
			HubGuiButton race = gui.gameObject.AddComponent<HubGuiButton>(), mods = gui.gameObject.AddComponent<HubGuiButton>();
			race.content.text = "Race";
			mods.content.text = "Mods";
			gui.elements = new HubGuiElement[] { race, mods };
		});
		Host.Press(KeyCode.DownArrow);
		Host.Step(0.02f);
		Assert.Equal(1, gui.focus);
		Assert.True(gui.elements[1].isFocused);
		Assert.Equal(new[] { "Race", "Mods" }, Host.Shown);
		Host.Step(0.02f);
		Host.Press(KeyCode.DownArrow);
		Host.Step(0.02f);
		// A second DownArrow at the last element keeps focus at 1 instead of wrapping. UpArrow
		// then moves it back to 0.
		Assert.Equal(1, gui.focus);
		Host.Press(KeyCode.UpArrow);
		Host.Step(0.02f);
		Assert.False(gui.elements[1].isFocused);
		Assert.True(gui.elements[0].isFocused);
	}

	[Fact]
	public void HubScreensSendTheControllerToTheNextScreenAndLevel()
	{
		GameObject entry = null, map = null, mod = null, lab = null, cam = null, decrypt = Host.Prefab("Decrypt");
		Host.Load("hub", () =>
		{
			GameObject root = new GameObject("Hub");
			entry = HubScreen<HubGuiScreenEntry>(root, "Entry", new Vector3(0, 0, 0));
			map = HubScreen<HubGuiScreenMap>(root, "Map", new Vector3(10, 0, 0));
			mod = HubScreen<HubGuiScreenMod>(root, "Mod", new Vector3(0, 0, 10));
			lab = HubScreen<HubGuiScreenMiniGame>(root, "Lab", new Vector3(0, 5, 0));
			PrevisStateManager research = Scene.Add<PrevisStateManager>(root, "Minigame");
			research.states.prefabs = new[] { decrypt };
			lab.GetComponent<HubGuiScreenMiniGame>().minigame = research.gameObject;
			cam = Scene.Add<HubGuiController>(root, "Main Camera").gameObject;
			cam.GetComponent<HubGuiController>().screens = new[] { entry, map, mod, lab };
		});
		Host.Step(0.04f);
		Assert.Equal(new[] { "Race", "Car Customise", "Research" }, Host.Shown);
		Host.Click("Race");
		Host.Step(0.04f);
		// During the transition both screens are inactive. The map screen turns on after the
		// camera move, which ends at the map screen camera's position (10, 0, 0).
		Assert.False(entry.active);
		Assert.False(map.active);
		Host.Step(1.5f);
		Assert.True(map.active);
		Assert.Equal(new Vector3(10, 0, 0), cam.transform.position);
		Host.Click("Go to Entry");
		Host.Step(1.6f);
		Assert.True(entry.active);
		Host.Click("Research");
		Host.Step(1.6f);
		// On the research screen, Level 1 instantiates the minigame's Decrypt prefab. On the map
		// screen the same label loads map_01.
		Host.Click("Level 1");
		Host.Step(0.02f);
		Assert.NotNull(GameObject.Find("Decrypt(Clone)"));
		Host.Click("Go to Entry");
		Host.Step(1.6f);
		Host.Click("Race");
		Host.Step(1.6f);
		Host.Click("Level 1");
		Host.Step(0.02f);
		Assert.Equal("map_01", Application.loadedLevelName);
	}

	static GameObject HubScreen<T>(GameObject root, string name, Vector3 cameraPosition) where T : HubGuiScreen
	{
		T screen = Scene.Add<T>(root, name);
		// The controller takes each screen's camera position as its destination.
		Scene.Add<Camera>(screen.gameObject, name + " Camera").transform.position = cameraPosition;
		return screen.gameObject;
	}
}
