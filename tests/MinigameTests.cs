/*
 * Checks the decryption minigames, the option dial and the research cutscene. MinigameTest is
 * driven by held buttons and its slider. MinigameMk2 reads section values set directly on the
 * model. The dial turns with the arrow keys only while it has focus. The cutscene plays timed
 * elements and then fires its onComplete event to a probe, with Scene.Strings supplying the text
 * it looks up by string id.
 */
using System.Linq;
using Minigame;
using UnityEngine;
using Xunit;

public class MinigameTests : SceneTest
{
	[Fact]
	public void SlidersAndHeldButtonsDecryptTheText()
	{
		MinigameTest game = null;
		Host.Load("lab", () =>
		{
			game = Scene.Add<MinigameTest>("Minigame");
			game.text = "SOLAR FILM";
			game.sections = new[] { new MinigameTestSection { median = 0.3f } };
			game.sectionBindings = new[] { new MinigameTestSectionAssignment { sectionId = 0, length = 10 } };
		});
		Host.Step(0.02f);
		Assert.Contains("Decrypting... 0%", Host.Shown);
		// With nothing tuned yet, progress is 0% and the slider shows 00.0.
		Assert.Contains("00.0", Host.Shown);

		Host.Hold(">>", true);
		Host.Step(0.2f);
		Host.Hold(">>", false);
		Host.Step(0.02f);
		float held = game.sections[0].currentValue;
		// Holding >> for 0.2 seconds moves the value off zero but short of the 0.3 median, so the
		// text is not yet complete.
		Assert.InRange(held, 0.05f, 0.15f);
		Assert.DoesNotContain("Complete!", Host.Shown);

		// A slide to 30 lands on the 0.3 median, so the slider works on a hundredfold scale.
		Host.Slide(0, 30f);
		Host.Step(0.04f);
		Assert.Contains("Complete!", Host.Shown);
		// Each single-character label is one letter of the decrypted text.
		Assert.EndsWith("SOLAR FILM", string.Concat(Host.Shown.Where(s => s.Length == 1)));
	}

	[Fact]
	public void MinigameMk2ListsItsSectionsTexts()
	{
		Section section = new Section(new SectionDefinition(new[]
		{
			new OptionDefinition(new Curve(0.2f, 0.1f, 1f), "SUN"),
			new OptionDefinition(new Curve(0.8f, 0.1f, 1f), "WIND"),
		}, 1));
		Host.Load("lab", () => Scene.Add<MinigameMk2>("Minigame").model = new TextModel(new[] { section }));
		section.CurrentValue = 0.8f;
		Host.Step(0.02f);
		// At 0.8 the section shows its WIND option.
		Assert.Equal(new[] { "Minigame test", "item: ", "WIND" }, Host.Shown);
		section.CurrentValue = 0.2f;
		Host.Step(0.02f);
		// At 0.2 the text becomes SUND: SUN followed by the D left over from the longer WIND.
		Assert.Equal("SUND", Host.Shown.Last());
	}

	[Fact]
	public void TheDialTurnsWithTheArrowsLightsItsOptionAndSnaps()
	{
		HubMinigameLineDial dial = null;
		Host.Load("lab", () =>
		{
			Scene.Add<UIFocusManager>("Focus");
			dial = Scene.Add<HubMinigameLineDial>("Dial");
			dial.line = dial.gameObject.AddComponent<HubMinigameLine>();
			dial.line.optionStringKeys = new[] { "Sun", "Wind", "Rain" };
			dial.dialObject = Scene.Child(dial.gameObject, "Knob").gameObject;
			dial.optionLights = dial.line.optionStringKeys.Select(k => new GameObject(k + " Light")).ToArray();
			dial.sliderObject = dial.gameObject.AddComponent<Animation>();
			dial.sliderObject.clip = new AnimationClip { name = "Slide" };
		});
		// Before TakeFocus, the held arrow does not turn the dial.
		Host.Key(KeyCode.RightArrow, true);
		Host.Step(0.5f);
		Assert.Equal(0f, dial.line.optionValue);
		dial.TakeFocus();
		Host.Step(0.5f);
		// Mid-turn the dial sits between options, so AtOption is -1 and no light is on.
		Assert.Equal(-1, dial.line.AtOption);
		Assert.Equal(new[] { false, false, false }, dial.optionLights.Select(l => l.activeSelf));
		Host.Step(0.44f);
		Host.Key(KeyCode.RightArrow, false);
		dial.SnapToValue();
		Host.Step(0.02f);
		// Snapping settles on option 1 of the range 0 to 2, which puts the knob at 120 degrees and
		// the slide halfway, at 0.5.
		Assert.Equal(1f, dial.line.optionValue);
		Assert.Equal(new[] { false, true, false }, dial.optionLights.Select(l => l.activeSelf));
		Assert.Equal(120f, dial.dialObject.transform.localEulerAngles.z, 1);
		Assert.Equal(0.5f, dial.sliderObject["Slide"].normalizedTime, 3);
		Host.Key(KeyCode.RightArrow, true);
		Host.Step(3f);
		// Three more seconds of holding stop at the last option, 2.
		Assert.Equal(2f, dial.line.optionValue);
	}

	[Fact]
	public void TheCutsceneShowsItsLinesImagesAndMovieThenCompletes()
	{
		MinigameCutscene cutscene = null;
		HubMinigameModImage image = null;
		MovieTexture movie = new MovieTexture { name = "Turbine" };
		Scene.Probe probe = null;
		Host.Load("lab", () =>
		{
			Scene.Strings();
			cutscene = Scene.Add<MinigameCutscene>("Cutscene");
			cutscene.rhsText = Scene.Add<DialogueScriptReader>("Caption");
			cutscene.rhsText.output = cutscene.rhsText.gameObject.AddComponent<TextMesh>();
			image = Scene.Add<HubMinigameModImage>("Screen");
			image.renderer = image.gameObject.AddComponent<MeshRenderer>();
			image.textures = new Texture[] { new Texture2D(8, 8) { name = "Capacitor" }, movie };
			cutscene.lhsTextureTarget = image;
			cutscene.elements = new[]
			{
				new MinigameCutscene.Element { rhsStringId = "CarMod_Boost_A_Lvl1", lhsTexture = image.textures[0], duration = 1f },
				new MinigameCutscene.Element { rhsStringId = "CarMod_Boost_A_Lvl2", lhsTexture = movie, playLhsMovieTexture = true, duration = 1f },
			};
			probe = Scene.Add<Scene.Probe>("Probe");
			Scene.Wire(cutscene.onComplete, probe.gameObject, "Ping");
		});
		// The image stays hidden until the cutscene starts.
		Assert.False(image.renderer.enabled);
		cutscene.StartCutscene();
		Host.Step(0.02f);
		// Each element shows for its one-second duration, with the caption looked up from its
		// string id.
		Assert.Equal("Supercapacitor Boost Mk1", cutscene.rhsText.output.text);
		Assert.Equal("Capacitor", image.renderer.material.mainTexture.name);
		Host.Step(1f);
		Assert.Equal("Supercapacitor Boost Mk2", cutscene.rhsText.output.text);
		Assert.True(movie.isPlaying);
		Assert.Empty(probe.heard);
		Host.Step(1f);
		// After the last element, onComplete fires once and the caption and image are cleared.
		Assert.Equal(new[] { "Ping" }, probe.heard);
		Assert.Equal(string.Empty, cutscene.rhsText.output.text);
		Assert.False(image.renderer.enabled);
	}
}
