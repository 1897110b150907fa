/*
 * Tests the car mod hub: slot choice, upgrade purchase, focus keys, the research station, science
 * buttons and the stats graph. ModScreen builds a shared screen with front and rear slot pickers
 * and a Power B mod button under its purchase screen. Its pod data places that mod at map 1 race 1
 * pod 0 and race 2 pod 1. EconomyManager unlocks, found pods and cash must be set before ModScreen
 * runs. PlayerPrefs keys carry the slot, focus and build results.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModTests : SceneTest
{
	HudModButton button;
	HubScreen screen;

	// The car mod screen: slot pickers, a mod button with its level lights and upgrade button,
	// its slot text, and the purchase screen it sends upgrades to.
	void ModScreen()
	{
		Host.Load("proto_hub", () =>
		{
			Scene.Strings();
			screen = Scene.Add<HubScreen>("Mods");
			foreach (string slot in new[] { "Front", "Rear" })
			{
				HudPickCurrentSlot pick = Scene.Add<HudPickCurrentSlot>(screen.gameObject, slot + " Slot");
				pick.slotPrefKey = "PlayerCar_" + slot + "Mod";
				pick.target = screen;
			}
			HubModPurchaseScreen purchase = Scene.Add<HubModPurchaseScreen>(screen.gameObject, "Purchase");
			button = Scene.Add<HudModButton>(purchase.gameObject, "Power B");
			button.modType = CarModData.Type.Power;
			button.modFamily = HudModButton.ModFamily.ModFamilyB;
			button.podDataPrefab = Host.Prefab("Pods").AddComponent<PodToResearchData>();
			// Both pods feed Power B, which matches the pods the AModButton test marks as found.
			button.podDataPrefab.map1.race1.pod0 = button.podDataPrefab.map1.race2.pod1 = new PodToResearchData.PodData(CarModData.Type.Power, HudModButton.ModFamily.ModFamilyB);
			button.levelLights = Enumerable.Range(1, 3).Select(i => new GameObject("Light" + i)).ToArray();
			button.upgradeButton = new GameObject("Upgrade");
			Scene.Add<HubCarModSlotText>(button.gameObject, "Slot Text").parentBtn = button;
			PKEvent.Entry upgrade = Scene.Wire(button.onUpgradeAttempt, null, "SetStringId", "NextUpgradeName");
			upgrade.source = "Parent";
		});
	}

	/// <summary>
	/// Reads the text of the single Slot Text object, which names the slot holding the button's
	/// mod.
	/// </summary>
	static string SlotText() { return GameObject.Find("Slot Text").GetComponent<TextMesh>().text; }

	[Fact]
	public void AModButtonPutsItsModInTheChosenSlot()
	{
		EconomyManager.Unlock("CarMod_Power_B_Lvl1");
		EconomyManager.AssignFoundPod("m1r1", 0);
		EconomyManager.AssignFoundPod("m1r2", 1);
		ModScreen();
		button.OnActivate();
		// With Lvl1 unlocked and both Power B pods found, the first of the three lights is on and
		// the upgrade button is offered.
		Assert.Equal(new[] { true, false, false }, button.levelLights.Select(l => l.activeSelf));
		Assert.True(button.upgradeButton.activeSelf);

		// A slot picker sets the target slot before the button selects its mod into it.
		GameObject.Find("Front Slot").SendMessage("OnTrigger");
		button.DoSelectMod();
		Host.Step(0.02f);
		Assert.Equal("CarMod_Power_B_Lvl1", PlayerPrefs.GetString("PlayerCar_FrontMod"));
		Assert.Equal("Front", SlotText());
		GameObject.Find("Rear Slot").SendMessage("OnTrigger");
		button.DoSelectMod();
		Host.Step(0.02f);
		// Choosing the rear slot moves the mod, so the front key is removed rather than left as a
		// duplicate.
		Assert.False(PlayerPrefs.HasKey("PlayerCar_FrontMod"));
		Assert.Equal("Rear", SlotText());
	}

	[Fact]
	public void UpgradesAreBoughtWithEnoughCashAtTheTablesPrice()
	{
		EconomyManager.Unlock("CarMod_Power_B_Lvl1");
		EconomyManager.Cash = 12000;
		ModScreen();
		HubModPurchaseScreen purchase = button.transform.parent.GetComponent<HubModPurchaseScreen>();
		Scene.Probe probe = Scene.Add<Scene.Probe>("Probe");
		Scene.Wire(purchase.onPurchaseSuccess, probe.gameObject, "Receive").argument = "bought";
		Scene.Wire(purchase.onPurchaseFailure, probe.gameObject, "Receive").argument = "too dear";

		button.DoAttemptUpgrade();
		Assert.Equal("CarMod_Power_B_Lvl2", purchase.purchaseModId);
		// Level 2 costs 10000, and 12000 cash leaves 2000.
		Assert.Equal(10000, purchase.purchaseCost);
		purchase.AttemptPurchase();
		Assert.Equal(2000, EconomyManager.Cash);
		Assert.Equal(2, button.ModLevel);
		// The first built upgrade also sets FirstPod_Built.
		Assert.True(PlayerPrefs.HasKey("FirstPod_Built"));
		button.DoAttemptUpgrade();
		// Level 3 costs 20000, more than the 2000 left. The purchase fails, onPurchaseFailure
		// fires and the level stays at 2.
		Assert.Equal(20000, purchase.purchaseCost);
		purchase.AttemptPurchase();
		Assert.Equal(new[] { "bought", "too dear" }, probe.heard);
		Assert.Equal(2, button.ModLevel);
	}

	[Fact]
	public void FocusOnAModSetsSparkysKeysUntilItGoes()
	{
		ModScreen();
		button.OnChildGainFocus(null);
		// Gaining focus sets a family and type key, here ModB_Power_Selected, plus Mod_Selected.
		// Losing focus clears only Mod_Selected.
		Assert.True(PlayerPrefs.HasKey("ModB_Power_Selected"));
		Assert.True(PlayerPrefs.HasKey("Mod_Selected"));
		button.OnChildLoseFocus(null);
		Assert.False(PlayerPrefs.HasKey("Mod_Selected"));
		button.OnChildGainFocusLocked(null);
		// Deactivating the screen clears the family key that the locked focus set.
		screen.gameObject.SetActive(false);
		Assert.False(PlayerPrefs.HasKey("ModB_Power_Selected"));
	}

	[Fact]
	public void TheResearchStationRunsTheMinigameOnceThenTheBuildScreen()
	{
		HubResearchStation station = Scene.Add<HubResearchStation>("Station");
		Scene.Probe probe = Scene.Add<Scene.Probe>("Probe");
		foreach (string name in new[] { "onStartMinigame", "onSwitchToBuild", "onStartBuildScreen", "onCloseBuildScreen", "onCloseEither" })
		{
			// Each named event field is fetched by reflection and wired to the probe with its own
			// name as the argument, so the heard list records the order in which the events fire.
			Scene.Wire((PKEvent)typeof(HubResearchStation).GetField(name).GetValue(station), probe.gameObject, "Receive").argument = name;
		}
		station.StartResearch("CarMod_Boost_C_Lvl1");
		station.SwitchFromMinigameToBuild();
		station.SwitchFromMinigameToBuild();
		station.StartResearch("CarMod_Boost_C_Lvl1");
		station.StopResearch();
		// StartResearch runs twice but onStartMinigame is heard once, and the mod ends marked as
		// having its minigame complete.
		Assert.Equal(new[] { "onStartMinigame", "onSwitchToBuild", "onStartBuildScreen", "onCloseBuildScreen", "onCloseEither" }, probe.heard);
		Assert.True(EconomyManager.IsMinigameCompleteForMod("CarMod_Boost_C_Lvl1"));
	}

	[Fact]
	public void ScienceButtonsShowTheirModsFamilyAndLockAndReportTheChoice()
	{
		EconomyManager.Unlock("CarMod_Boost_A_Lvl1");
		HubScienceButtons buttons = null;
		Scene.Probe probe = null;
		Host.Load("proto_hub", () =>
		{
			buttons = Scene.Add<HubScienceButtons>("Science");
			buttons.buttonsRoot = new GameObject("Places").transform;
			Scene.Child(buttons.buttonsRoot.gameObject, "CarMod_Boost_A_Lvl1");
			Scene.Child(buttons.buttonsRoot.gameObject, "CarMod_Handling_C_Lvl1").position = Vector3.right;
			HubScienceButton prefab = Host.Prefab("Button").AddComponent<HubScienceButton>();
			prefab.gameObject.AddComponent<MeshRenderer>();
			prefab.familyA.boostMaterial = new Material { name = "Blue" };
			prefab.familyC.handlingMaterial = new Material { name = "Green" };
			buttons.buttonPrefab = prefab.gameObject;
			probe = Scene.Add<Scene.Probe>("Probe");
			Scene.Wire(prefab.onInitUnlocked, probe.gameObject, "Receive", "ModKey");
			Scene.Wire(prefab.onInitLocked, probe.gameObject, "Receive").argument = "locked";
			Scene.Wire(buttons.onModSelected, probe.gameObject, "Receive", "CurrentMod");
		});
		Host.Step(0.06f);
		HubScienceButton[] made = buttons.GetComponentsInChildren<HubScienceButton>();
		Assert.Equal(new[] { "CarMod_Boost_A_Lvl1", "locked" }, probe.heard);
		// Reading renderer.material gives a per-object copy, hence the name Blue (Instance).
		Assert.Equal("Blue (Instance)", made[0].renderer.material.name);
		// The unlocked button gets an emission of grey 0.3, and the locked one gets black.
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f).ToString(), made[0].renderer.material.GetColor("_Emission").ToString());
		Assert.Equal(Color.black.ToString(), made[1].renderer.material.GetColor("_Emission").ToString());
		// Each button is placed at the place transform whose name is its mod id.
		Assert.Equal(Vector3.right, made[1].transform.position);
		made[1].DoSelectMod();
		Assert.Equal("CarMod_Handling_C_Lvl1", probe.heard.Last());
	}

	[Fact]
	public void TheStatsGraphScalesItsBarsToTheCarsMods()
	{
		PlayerPrefs.SetString("PlayerCar_FrontMod", "CarMod_Power_A_Lvl1");
		// The front slot carries a Power A mod with top speed 0.4 and grip 2.
		CarModPrefab mod = Scene.Mod("CarMod_Power_A_Lvl1", CarModData.Type.Power, new CarStatsObject { topSpeed = 0.4f, grip = 2f });
		GameObject prefab = RaceLevel.Car("Car", 20f);
		prefab.AddComponent<RacePlayerMods>();
		HubCarStatsGraph graph = null;
		Scene.Car(prefab, () =>
		{
			Scene.Add<RacePlayerModLoader>("Mods").loadedMods = new[] { mod };
			graph = Scene.Add<HubCarStatsGraph>("Graph");
			graph.topSpeed = Scene.Add<HubScaleBar>(graph.gameObject, "Top Speed").gameObject;
			graph.grip = Scene.Add<HubScaleBar>(graph.gameObject, "Grip").gameObject;
			graph.drift = Scene.Add<HubScaleBar>(graph.gameObject, "Drift").gameObject;
		});
		graph.car = GameObject.Find("Car(Clone)").GetComponent<CarSetupBehaviour>();
		// The bars animate, so 0.6 seconds are stepped before reading them.
		Host.Step(0.6f);
		Assert.Equal(0.6f, graph.topSpeed.transform.localScale.x, 3);
		// Grip 2 shows as a full bar of 1, just as the bar set to 1.5 in the movement tests ends
		// at 1.
		Assert.Equal(1f, graph.grip.transform.localScale.x);
		Assert.Equal(0.2f, graph.drift.transform.localScale.x, 3);
	}
}
