// The level editor: the cell cycle and the Save / Load round trip of Levels.xml, which
// the editor keeps in the process working directory (a fresh temp folder per test).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the Editor scene from a private working directory: the constructor enters it before the
/// scene starts, and Dispose leaves it before deleting it and running the base checks. Helpers
/// press cells, GUI buttons and text fields, then run frames so each change takes effect before the
/// next assertion.
/// </summary>
public class EditorTest : GameTest
{
	readonly string oldDirectory = Directory.GetCurrentDirectory();
	readonly string folder = Directory.CreateTempSubdirectory("editor").FullName;

	public EditorTest()
	{
		Directory.SetCurrentDirectory(folder);
		Start("Editor", seconds: 0.5f);
	}

	public override void Dispose()
	{
		// The folder stops being the working directory before it is deleted.
		Directory.SetCurrentDirectory(oldDirectory);
		Directory.Delete(folder, true);
		base.Dispose();
	}

	/// <summary>
	/// Single throws when no pixel, or more than one, sits at (i, j), so a wrong board size fails
	/// here.
	/// </summary>
	static Pixel At(int i, int j) => Scene.Pixels().Single(p => p.i == i && p.j == j);

	static void TapCell(int i, int j, bool shift = false)
	{
		Engine.Tap(At(i, j).gameObject, shift);
		// A quarter second lets the tapped cell redraw before the caller checks it.
		Engine.Run(0.25f);
	}

	static void Gui(string label)
	{
		Assert.True(Engine.PressButton(label), label);
		Engine.Run(0.2f);
	}

	static void Field(int n, string text)
	{
		Engine.SetTextArea(n, text);
		Engine.Step();
	}

	[Fact]
	public void CellCyclesEmptyStartActiveAndHoverMarksRed()
	{
		Assert.Equal("1", LevelEditor.instance.this_level);
		Assert.Equal(144, Scene.Pixels().Count);
		Field(0, "60");
		Gui("Set");
		// Field 0 sets the column count: 60 columns of the 12 rows give 720 cells, where the first
		// board had 12 × 12 = 144.
		Assert.Equal(60 * 12, Scene.Pixels().Count);
		Engine.Run(2f); // the colour reveal ends
		Field(0, "3");
		Field(1, "4");
		Gui("Set");
		Engine.Run(0.5f);
		Assert.Equal(12, Scene.Pixels().Count);
		var xs = Scene.Pixels().Select(p => Camera.main.WorldToScreenPoint(p.transform.position).x).ToList();
		// The check passes when the columns are symmetric about the centre: the leftmost x plus
		// the rightmost x equals the screen width, to one decimal place.
		Assert.Equal(Screen.width, xs.Min() + xs.Max(), 1); // the columns fill the width between the margins
		var pixel = At(0, 0);
		Assert.True(pixel.info.active);

		TapCell(0, 0);
		Assert.False(pixel.info.active);
		Assert.Equal("Empty", Scene.Cell(0, 0));

		// No frames run after this tap, so the plain Start colour is read before StartPixel begins
		// blinking it.
		Engine.Tap(pixel.gameObject);
		Assert.True(pixel.info.start && pixel.info.active);
		Assert.Equal("Start", Scene.Cell(0, 0));
		Engine.Run(0.25f);
		Assert.NotNull(pixel.GetComponent<StartPixel>());
		Assert.NotEqual("Start", Scene.Cell(0, 0)); // blinking

		TapCell(0, 0);
		Assert.True(pixel.info.active && !pixel.info.start);
		Assert.Null(pixel.GetComponent<StartPixel>());
		// The third state is an active cell drawn in the colour of its value.
		Assert.Equal(Colors.instance.ColorById(pixel.info.value), Scene.Cell(0, 0));

		TapCell(0, 0);
		Assert.False(pixel.info.active);
		Assert.Equal("Empty", Scene.Cell(0, 0));

		var other = At(1, 1);
		var before = other.colored_sprite.color;
		Engine.Hover(other.gameObject, true);
		Assert.Equal(Color.red, other.colored_sprite.color);
		Engine.Hover(other.gameObject, false);
		Assert.Equal(before, other.colored_sprite.color);
	}

	[Fact]
	public void SavedFifthLevelLoadsBackTheSame()
	{
		// Saving and loading under a comma decimal culture must still give the same values back.
		CommaDecimals();
		Field(0, "3");
		Field(1, "4");
		Field(2, "9");
		Field(3, "5");
		Gui("Load");
		Gui("hex");
		Gui("Bonus:Steps");
		Assert.Equal("5", LevelEditor.instance.this_level);
		Assert.Equal(12, Scene.Pixels().Count);

		TapCell(0, 0); // empty
		TapCell(0, 0); // start
		TapCell(1, 1); // empty
		// Shift-taps add cells to the selection; uncheck empties it, so (0, 1) and (2, 3) are the
		// two cells left selected.
		TapCell(0, 1, shift: true);
		Gui("uncheck");
		TapCell(0, 1, shift: true); // selectable again after uncheck
		TapCell(2, 3, shift: true);
		Assert.Equal(2, LevelEditor.instance.choosed.Count);
		Assert.NotNull(At(0, 1).GetComponent<tk2dSprite>()); // the star mark
		Scene.Find("ColorPicker").GetComponent<ColorPicker>().Pick(new Color(1, 0.5f, 0, 1));
		Gui("COLOR");
		Gui("uncheck");
		Assert.Empty(LevelEditor.instance.choosed);
		Assert.Null(At(0, 1).GetComponent<tk2dSprite>());
		Field(3, "3"); // typed, not loaded: level 5 is saved, colours included
		Gui("Save");
		Gui("Save"); // replaces the older copy
		// Exactly one line may hold the level5 tag, so the second save must overwrite the first.
		Assert.Single(File.ReadAllLines("Levels.xml"), l => l.Contains("<level5>"));

		// The working directory is still the test folder, so the new editor sees the Levels.xml
		// just written.
		Start("Editor", seconds: 0.5f); // a fresh editor reads Levels.xml
		Field(3, "5");
		Gui("Load");
		var level = Board.instance.current_level;
		Assert.Equal((3, 4, Mode.hexagon, "steps", 7), (level.size_i, level.size_j, level.game_mode, level.bonus, (int)level.task_steps));
		Assert.True(level.matrix[0, 0].start);
		Assert.False(level.matrix[1, 1].active);
		Assert.Equal(new Color(1, 0.5f, 0, 1), level.matrix[2, 3].start_color);
		// The two cells picked before COLOR show the orange chosen with the picker, and the
		// emptied cell (1, 1) stays Empty.
		Assert.Equal(new[] { "Orange", "Orange", "Gray", "Empty" }, new[] { Scene.Cell(0, 1), Scene.Cell(2, 3), Scene.Cell(0, 2), Scene.Cell(1, 1) });

		// Three taps take the cell through its cycle and back to the colour it was loaded with.
		TapCell(0, 1); // a fifth level's cell cycles to its start colour
		TapCell(0, 1);
		TapCell(0, 1);
		Assert.Equal("Orange", Scene.Cell(0, 1));
	}
}
