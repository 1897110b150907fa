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
		Assert.Contains("00.0", Host.Shown);

		Host.Hold(">>", true);
		Host.Step(0.2f);
		Host.Hold(">>", false);
		Host.Step(0.02f);
		float held = game.sections[0].currentValue;
		Assert.InRange(held, 0.05f, 0.15f);
		Assert.DoesNotContain("Complete!", Host.Shown);

		Host.Slide(0, 30f);
		Host.Step(0.04f);
		Assert.Contains("Complete!", Host.Shown);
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
		Assert.Equal(new[] { "Minigame test", "item: ", "WIND" }, Host.Shown);
		section.CurrentValue = 0.2f;
		Host.Step(0.02f);
		Assert.Equal("SUND", Host.Shown.Last());
	}
}
