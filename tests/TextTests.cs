using UnityEngine;
using Xunit;

public class TextTests : SceneTest
{
	DialogueScriptReader Sparky()
	{
		SparkyWidget widget = Scene.Add<SparkyWidget>("Sparky");
		widget.mainLine = Scene.Add<DialogueScriptReader>(widget.gameObject, "Line");
		widget.mainLine.output = widget.mainLine.gameObject.AddComponent<TextMesh>();
		widget.mainLine.readDelay = 0.02f;
		return widget.mainLine;
	}

	[Fact]
	public void SparkyTextEventTypesTheTableLine()
	{
		DialogueScriptReader line = null;
		SparkyTextEvent ev = null;
		Host.Load("proto_hub", () =>
		{
			Scene.Strings();
			line = Sparky();
			ev = Scene.Add<SparkyTextEvent>("Event");
			ev.messageId = "Sparky_Race_PlaceSecond";
		});
		ev.DoSparkyText();
		Host.Step(0.5f);
		Assert.Equal("Second place, so close!", line.output.text);
		Host.Step(5f);
		Assert.Equal("One more push next time.", line.output.text);
		Assert.False(line.Running);
	}
}
