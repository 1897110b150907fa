/*
 * Checks text output: lines from the XML string table typed out by DialogueScriptReader in the
 * Sparky widget, table text wrapped into a TextMesh, hub hints looped through, and text scrambled
 * between two strings. Sparky builds the widget and its reader with a chosen read delay. The tests
 * load it along with the table, then step time and read the TextMesh.
 */
using UnityEngine;
using Xunit;

public class TextTests : SceneTest
{
	static SparkyWidget Sparky(float readDelay)
	{
		SparkyWidget widget = Scene.Add<SparkyWidget>("Sparky");
		widget.mainLine = Scene.Add<DialogueScriptReader>(widget.gameObject, "Line");
		widget.mainLine.output = widget.mainLine.gameObject.AddComponent<TextMesh>();
		widget.mainLine.readDelay = readDelay;
		return widget;
	}

	[Fact]
	public void SparkyTextEventTypesTheTableLine()
	{
		DialogueScriptReader line = null;
		SparkyTextEvent ev = null;
		Host.Load("proto_hub", () =>
		{
			Scene.Strings();
			line = Sparky(0.02f).mainLine;
			ev = Scene.Add<SparkyTextEvent>("Event");
			ev.messageId = "Sparky_Race_PlaceSecond";
		});
		// With a 0.02 delay the first line is complete within half a second; the reader then moves
		// on to the second line and stops.
		ev.DoSparkyText();
		Host.Step(0.5f);
		Assert.Equal("Second place, so close!", line.output.text);
		Host.Step(5f);
		Assert.Equal("One more push next time.", line.output.text);
		Assert.False(line.Running);
	}

	[Fact]
	public void TheTableTurnsEscapedNewlinesAndNamesWhatItLacks()
	{
		string text;
		// Without a StringTable the lookup fails, and the text names the cause.
		Assert.False(StringTable.Lookup("Sparky_Race_PlaceFirst", "text", out text));
		Assert.Equal("Error, no string table", text);

		TextMesh mesh = null;
		Host.Load("proto_hub", () =>
		{
			Scene.Strings();
			StringLookupTest lookup = Scene.Add<StringLookupTest>("Lookup");
			lookup.id = "CarMod_Power_C_Lvl2";
			lookup.key = "purchasecost";
			mesh = lookup.gameObject.AddComponent<TextMesh>();
		});
		Host.Step(0.02f);
		Assert.Equal("10000", mesh.text);
		// An escaped newline in the data file comes back as a real newline.
		Assert.True(StringTable.Lookup("Sparky_Race_PlaceThird", "text", out text));
		Assert.Equal("Third place. Not bad,\nbut the car can do better.", text);
		StringTable.Lookup("Nobody", "text", out text);
		Assert.Equal("Error, id:'Nobody' not in string table", text);
		StringTable.Lookup("Sparky_Hub_Map1", "name", out text);
		Assert.Equal("Error, key:'name' not in string table", text);
		// The prefix match ignores case, and the ids come back in this order.
		Assert.Equal(new[] { "Sparky_Hub_Welcome", "Sparky_Hub_Map1", "Sparky_Hub_Mods" }, StringTable.GetIdsStartingWith("sparky_hub"));
	}

	[Fact]
	public void TableTextWrapsAtTheWidth()
	{
		StringTableToTextMesh text = null;
		Host.Load("proto_hub", () =>
		{
			Scene.Strings();
			text = Scene.Add<StringTableToTextMesh>("Text");
			text.target = text.gameObject.AddComponent<TextMesh>();
			text.id = "Sparky_Hub_Mods";
			text.key = "text";
			text.maxCharWidth = 12;
		});
		Host.Step(0.02f);
		// Each line ends with a newline, the last one included, and words keep their trailing
		// spaces.
		Assert.Equal("Choose a mod \nfor each slot:\nfront, \nside and rear. \n", text.target.text);
	}

	[Fact]
	public void ScriptEscapesTypeATildeClearAndPause()
	{
		SparkyWidget sparky = null;
		Scene.Probe probe = null;
		Host.Load("proto_hub", () =>
		{
			sparky = Sparky(0f);
			probe = Scene.Add<Scene.Probe>("Probe");
			Scene.Wire(sparky.onMainLineFinished, probe.gameObject, "Ping");
		});
		// With no delay the line is typed at once, and a doubled tilde gives one tilde.
		SparkyWidget.ShowSparkyText("A~~B");
		Assert.Equal("A~B", sparky.mainLine.output.text);
		bool finished = false;
		sparky.mainLine.OnFinished += line => finished = true;
		// ~c clears the A and ~p0.5 holds the rest back for half a second, so D is missing at 0.4
		// s and present at 0.6 s.
		SparkyWidget.ShowSparkyText("A~c~C~p0.5~D");
		Assert.Equal("C", sparky.mainLine.output.text);
		Host.Step(0.4f);
		Assert.False(finished);
		Host.Step(0.2f);
		Assert.Equal("CD", sparky.mainLine.output.text);
		Assert.True(finished);
		// onMainLineFinished fired once for each of the two lines.
		Assert.Equal(new[] { "Ping", "Ping" }, probe.heard);
	}

	[Fact]
	public void HubHintsComeWithTheirKeysAndGoWithAnOffKey()
	{
		SparkyWidget sparky = null;
		Host.Load("proto_hub", () =>
		{
			Scene.Strings();
			sparky = Sparky(0f);
			SparkyHubTextLoopController loop = Scene.Add<SparkyHubTextLoopController>("Loop");
			Scene.Wire(sparky.onMainLineFinished, loop.gameObject, "NextLine");
			Scene.Add<SparkyHubTextLoopItem>("Hints").baseId = "Sparky_Hub_";
		});
		Host.Step(0.1f);
		// No hint shows until the hub key exists.
		Assert.Equal(string.Empty, sparky.mainLine.output.text);
		PlayerPrefs.SetInt("hub_Unlocked", 1);
		Host.Step(0.1f);
		Assert.Equal("Welcome to the lab!", sparky.mainLine.output.text);
		// Setting Map1_Selected brings in the map 1 hint.
		PlayerPrefs.SetInt("Map1_Selected", 1);
		Host.Step(0.1f);
		Assert.Equal("The desert map.", sparky.mainLine.output.text);
	}

	[Fact]
	public void ScrambledTextGoesFromOneStringToTheOther()
	{
		ScrambleOptionTextMesh scramble = null;
		Host.Load("proto_hub", () =>
		{
			scramble = Scene.Add<ScrambleOptionTextMesh>("Scramble");
			scramble.target = scramble.gameObject.AddComponent<TextMesh>();
			scramble.stringA = "AAAA";
			scramble.stringB = "BBBBBB";
		});
		Host.Step(0.02f);
		// At t = 0 the shorter string is padded with spaces to the longer one's length.
		Assert.Equal("AAAA  ", scramble.target.text);
		scramble.t = 0.5f;
		Host.Step(0.02f);
		// Halfway through, 3 of the 6 characters are B.
		Assert.Equal(3, scramble.target.text.Split('B').Length - 1);
		scramble.t = 1f;
		Host.Step(0.02f);
		Assert.Equal("BBBBBB", scramble.target.text);
	}
}
