/*
 * Drives the login level, the web score report and the saved-state parser through a scene host
 * that fakes the platform, typed input, clicks and time steps. LoadLogin and TryLogin are shared
 * setup: a test loads the level first, then each login attempt types both fields, clicks Login and
 * advances time so the reply can land. Static state such as EconomyManager's call sign,
 * PlayerPrefs and SolmerenPage.scores holds the results that the assertions read.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests : SceneTest
{
	SOLMERENAuthentication login;
	GameObject loginButton;

	// The web player's login level with its SocialManager, and a hub with the login button.
	void LoadLogin()
	{
		Host.Platform(RuntimePlatform.WindowsWebPlayer);
		Host.Level("proto_hub", () => loginButton = new GameObject("RootBtn4_Login"));
		Host.Load("1_SOLMEREN_login", () =>
		{
			Scene.Add<SocialManager>("SocialManager");
			login = Scene.Add<SOLMERENAuthentication>("SOLMEREN_Login_Object");
			login.gameObject.AddComponent<AudioSource>();
			login.nameList = Scene.Data("Call Sign Names.txt");
		});
		// Advances time once so the loaded scene runs before any input is sent.
		Host.Step(0.02f);
	}

	void TryLogin(string user, string password)
	{
		Host.Type("username", user);
		Host.Type("password", password);
		Host.Click("Login");
		Host.Step(0.06f);
	}

	[Fact]
	public void PickedNamesBecomeTheCallSignAndALoginReachesTheHub()
	{
		LoadLogin();
		Host.Select("Comet", 0);
		Host.Select("Volt", 1);
		Host.Click("Continue");
		Host.Step(0.04f);
		// The two picks are joined with one space into the call sign, and the menu then moves to
		// option 1, where the login form takes input.
		Assert.Equal("Comet Volt", EconomyManager.GetCallSignComplete());
		Assert.Equal(1, login.menuOption);

		TryLogin("tester", "rally2013");
		Assert.Equal("proto_hub", Application.loadedLevelName);
		Assert.Equal("tester", EconomyManager.GetSOLMERENUserName());
		Assert.True(SocialManager.Instance.IsLoggedIn());
		Assert.False(loginButton.activeSelf);
		// Logging in posts exactly one score message, and it opens with the call sign.
		Assert.StartsWith("callsign=Comet Volt,", SolmerenPage.scores.Single());
	}

	[Fact]
	public void WrongPasswordsShowTheErrorScreensAndPlaceholdersAreRefused()
	{
		// With the call sign already saved, the level skips the name picker and opens straight on
		// option 1.
		EconomyManager.SetCallSign("Comet", "Volt");
		LoadLogin();
		Assert.Equal(1, login.menuOption);
		Assert.Contains("Cancel", Host.Shown);
		// The placeholder text counts as no username, so the attempt ends in the bare error
		// status.
		TryLogin("Enter username", "rally2013");
		Assert.Equal("error:", EconomyManager.GetCurrentLoginStatus());

		TryLogin("tester", "wrong");
		Assert.Equal(4, login.menuOption);
		// The password field is masked with five asterisks for the five letters typed, and the
		// typed text itself does not appear.
		Assert.Contains("*****", Host.Shown);
		Assert.DoesNotContain("wrong", Host.Shown);
		TryLogin("tester", "wrong");
		TryLogin("tester", "wrong");
		// After three failed attempts, even the correct password leaves the form on option 3
		// inside the login level, and Cancel is the way back to the hub.
		TryLogin("tester", "rally2013");
		Assert.Equal(3, login.menuOption);
		Assert.Equal("1_SOLMEREN_login", Application.loadedLevelName);
		Host.Click("Cancel");
		Host.Step(0.02f);
		Assert.Equal("proto_hub", Application.loadedLevelName);
	}

	[Fact]
	public void TheWebPlayerRecordsALevelWithTheCallSignAndCarConfig()
	{
		SocialManager social = Scene.Add<SocialManager>("SocialManager");
		EconomyManager.SetCallSign("Comet", "Volt");
		PlayerPrefs.SetString("PlayerCar_FrontMod", "CarMod_Boost_A_Lvl1");
		PlayerPrefs.SetString("PlayerCar_MiddleMod", "CarMod_Power_B_Lvl2");
		EconomyManager.Cash = 1200;
		social.UpdateLevelRecord(new LevelRecord(2, 80f, 0, 1, 6));
		// Off the web player nothing is reported.
		Assert.Empty(SolmerenPage.scores);

		Host.Platform(RuntimePlatform.OSXWebPlayer);
		social.UpdateLevelRecord(new LevelRecord(2, 80f, 0, 1, 6));
		string message = SolmerenPage.scores.Single();
		// LevelRecord(2, 80f, 0, 1, 6) fills race 2 with place 0, pods 1, supporters 6 and time
		// 80. Race 3 has no record, so it reports int.MaxValue for place and int.MinValue for pods
		// and supporters.
		Assert.StartsWith("callsign=Comet Volt,currentcarconfig=CarMod_Boost_A_Lvl1:CarMod_Power_B_Lvl2:,currentstate=,", message);
		Assert.Contains(",race_2_place=0,race_2_pods=1,race_2_supporters=6,race_2_time=80,", message);
		Assert.Contains(",race_3_place=2147483647,race_3_pods=-2147483648,race_3_supporters=-2147483648,", message);
		Assert.EndsWith(",race_score_overall=,totalmoney=1200", message);
	}

	[Fact]
	public void SavedStateParsesKnownValuesAndSendsOnlyWhatIsBetter()
	{
		StringWriter log = new StringWriter();
		Host.log = log;
		// German culture writes 70.5 as 70,5, so the expected 70.5, both in the saved float and in
		// the form, shows that parsing and formatting ignore the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		SavedState local = new SavedState();
		// The unknown key bogus is logged and skipped instead of stopping the parse.
		local.Parse(new[] { "totalmoney=5000", "race_2_time=70.5", "bogus=1" });
		Assert.Equal(5000, local.GetTotalMoney());
		Assert.Equal(70.5f, PlayerPrefs.GetFloat("SOLMEREN_race_2_time"));
		Assert.Contains("No registered handler for bogus", log.ToString());

		SavedState server = new SavedState();
		server.Parse(new[] { "totalmoney=5000", "race_2_time=90" });
		WWWForm form;
		// Local 70.5 beats the server's 90 for race 2, so that race's four fields are sent, while
		// money that is equal at 5000 is left out. Syncing against itself finds nothing better,
		// returns false and leaves the form null.
		Assert.True(local.SyncServerToLocal(out form, server));
		Assert.Equal("race_2_time,race_2_place,race_2_pods,race_2_supporters", form.fields.Single(f => f.Key == "FieldList").Value);
		Assert.Equal("70.5", form.fields.Single(f => f.Key == "race_2_time").Value);
		Assert.False(local.SyncServerToLocal(out form, local));
		Assert.Null(form);
	}

	[Fact]
	public void TheHubLoginButtonHidesWhenLoggedIn()
	{
		HubNavLogin button = null;
		Host.Level("proto_hub", () =>
		{
			Scene.Add<SocialManager>("SocialManager");
			button = Scene.Add<HubNavLogin>("Login");
			button.gameObject.AddComponent<MeshRenderer>();
		});
		Host.Load("proto_hub");
		// The hub button starts hidden and shows after about a second. Once the status is success,
		// a reload deactivates it.
		Assert.False(button.renderer.enabled);
		Host.Step(1.1f);
		Assert.True(button.renderer.enabled);

		EconomyManager.SetCurrentLoginStatus("success");
		Host.Load("proto_hub");
		Host.Step(1.1f);
		Assert.False(button.gameObject.activeSelf);
	}
}
