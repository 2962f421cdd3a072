// The first launch (square intro, tutorial board, level 1) and the shape intros with
// their skips.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the first-launch intro and tutorial and the shape intros through what the scene shows
/// after set spans of frames. Armed tells which colour buttons can take a tap, and this drives the
/// tutorial loop that walks the seven taps in order.
/// </summary>
public class IntroTest : GameTest
{
	static Transform ColorButton(string name) => GUIController.instance.color_buttons.Find(name);

	/// <summary>
	/// A button counts as armed when the scene finds a clickable item on it.
	/// </summary>
	static bool Armed(string name) => Scene.ClickableItem(ColorButton(name).gameObject) != null;

	[Fact]
	public void FirstLaunchPlaysTheIntroAndTheTutorialToLevelOne()
	{
		Start();
		Send("Main", "StartFirstLevel", seconds: 1.5f);
		var label = Intro.instance.label;
		Assert.Equal("Welcome!", label.text);
		Assert.InRange(label.color.a, 0.4f, 0.6f);
		Engine.Run(3f);
		Assert.Equal("Fill the whole board with one colour", label.text);
		Engine.Run(4f);
		Assert.NotNull(Intro.instance.cubic_sprites[0].GetComponent<StartPixel>());
		Engine.Run(3f);
		Assert.Null(Intro.instance.cubic_sprites[0].GetComponent<StartPixel>());
		Engine.Run(7.5f);
		Assert.Equal("Let's learn how to play", label.text);

		Engine.Run(3.5f);
		Assert.Equal("-20", Scene.Text("level"));
		Assert.Equal("Each colour you tap floods the cells around your corner", Scene.Text("tutLabel"));
		string[] order = { "Blue", "Red", "Yellow", "Violet", "Blue", "Green", "Yellow" };
		string[] texts = { "Now tap Red", "Tap Yellow", "Tap Violet", "Tap Blue again", "Tap Green", "And Yellow to finish" };
		for (int k = 0; k < order.Length; k++)
		{
			// Only the armed button is clickable; the finger points just below it.
			var names = GUIController.instance.color_buttons.Cast<Transform>().Select(t => t.name).ToList();
			// Exactly one button, the expected one, may be clickable at each step.
			Assert.Equal(new[] { order[k] }, names.Where(Armed));
			var button = ColorButton(order[k]).position;
			var finger = GUIController.instance.finger.transform.position;
			// The finger sits 0.07 to 0.09 right of the button's centre and 0.59 to 0.81 below it.
			Assert.InRange(finger.x - button.x, 0.07f, 0.09f);
			Assert.InRange(button.y - finger.y, 0.59f, 0.81f);

			// A tap on another button, with no frames run, must leave the step count at k, so
			// wrong taps are ignored.
			Tap(names.First(n => n != order[k]), 0f);
			Assert.Equal(k + " / 10", Scene.Text("steps"));
			Tap(order[k]);
			if (k < texts.Length) Assert.Equal(texts[k], Scene.Text("tutLabel"));
		}
		Assert.Equal("1", Scene.Text("level"));
		Assert.Equal(5, Scene.BoardRows().Count);
		// Once the tutorial ends, the finger has been moved far off screen.
		Assert.True(GUIController.instance.finger.transform.position.x > 200);
		Assert.True(DataBase.instance.Has("FirstLaunch"));
	}

	[Fact]
	public void PlayAfterTheFirstLaunchOpensTheLevelList()
	{
		Start();
		Send("Main", "StartFirstLevel");
		// Restart keeps the save, where FirstLaunch is now set, so Play opens the list rather than
		// the intro.
		Restart();
		Send("Main", "StartFirstLevel", seconds: 3f);
		Assert.NotNull(Scene.LevelList());
		Assert.Equal("", Intro.instance.label.text);
		Assert.Empty(Scene.BoardRows());
	}

	[Fact]
	public void ShapeIntroPlaysThroughAndLoadsItsLevel()
	{
		Start();
		Send("Main", "Request", 16, 5f);
		var rhomb = Intro.instance.ghomb_sprites[0];
		Assert.Equal(Vector3.zero, Scene.Find("IntroRhomb").transform.position);
		Assert.NotNull(rhomb.GetComponent<StartPixel>());
		Engine.Run(2f);
		Assert.Null(rhomb.GetComponent<StartPixel>());
		Engine.Run(10f);
		Assert.Equal("16", Scene.Text("level"));
		Assert.Equal(Mode.rhomb, GameController.instance.level.game_mode);
		Assert.Equal(20f, Scene.Find("IntroRhomb").transform.position.x);
	}

	[Theory]
	[InlineData(1, "introLabel", "-20")]
	[InlineData(6, "IntroCircle", "6")]
	[InlineData(11, "IntroHexagon", "11")]
	[InlineData(16, "IntroRhomb", "16")]
	public void TappingTheIntroSkipsToItsLevel(int level, string tapped, string loaded)
	{
		Start();
		Send("Main", "Request", level, 3f);
		Assert.Empty(Scene.BoardRows());
		Tap(tapped, 1.5f);
		Assert.Equal(loaded, Scene.Text("level"));
		// The GUI element index is 12 + (level + 4) / 5, so levels 1, 6, 11 and 16 check elements
		// 13, 14, 15 and 16. After a skip, that element sits off screen at x = 20.
		Assert.Equal(20f, GUIController.instance.gui_elems[12 + (level + 4) / 5].transform.position.x);
		Assert.Null(Scene.ClickableItem(Scene.Find(tapped)));
	}
}
