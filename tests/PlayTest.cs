// Losing a level and buying three more steps, pause / return / reload and the
// back key, exit and reset. Played on level 2 (5x5 squares, start cell (0,0), 15 steps).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test plays level 2 and checks the failure panel, buying steps, pause and return, the back
/// key and quitting through panel positions, step texts, the method GUIController has set, and the
/// save.
/// </summary>
public class PlayTest : GameTest
{
	/// <summary>
	/// xUnit creates a new instance for each test, so this starts at 0 per test. It carries the
	/// Red/Blue alternation over from one Lose call to the next within a test.
	/// </summary>
	int taps;

	/// <summary>
	/// The save is written before OpenLevels, so the level list is built from these values. Without
	/// a gold argument the starting 750 gold stays. The winning test expects the Level2 entry to
	/// become "201".
	/// </summary>
	void PlayLevel2(string gold = null)
	{
		Start();
		DataBase.instance.Set("Level2", "100");
		if (gold != null) DataBase.instance.Set("Gold", gold);
		Send("Main", "OpenLevels");
		Tap("Level2", 2f);
	}

	/// <summary>Red and Blue in turn: they cannot fill a board that holds other colours.</summary>
	void Lose(int steps = 15)
	{
		// The rows after the first must hold a colour other than R or B. Otherwise alternating Red
		// and Blue could fill the board and win instead of losing.
		Assert.Matches("[^RB]", string.Concat(Scene.BoardRows().Skip(1)));
		for (int k = 0; k < steps; k++) Tap(taps++ % 2 == 0 ? "Red" : "Blue", 0.1f);
		// 2.5 s lets the failure panel finish sliding and scaling in.
		Engine.Run(2.5f);
	}

	static void Escape(float seconds = 2.5f)
	{
		Engine.PressKey(KeyCode.Escape);
		Engine.Run(seconds);
	}

	/// <summary>
	/// The failure panel must be the one the back key would close, sit at the origin and be at full
	/// scale.
	/// </summary>
	static void FailureShown()
	{
		Assert.Equal("FailureMenu", GUIController.instance.method);
		Assert.Equal(Vector3.zero, At("Failure"));
		Assert.Equal(1f, Scene.Find("Failure").transform.localScale.x, 2);
	}

	[Fact]
	public void RunningOutOfStepsShowsTheFailurePanelAndReplayStartsAgain()
	{
		PlayLevel2();
		Lose();
		Assert.True(Logged("Loosing"));
		Assert.Equal("15 / 15", Scene.Text("steps"));
		FailureShown();
		var old = Scene.Pixels();

		Tap("FailureReplay", 2.5f);
		Assert.Equal("0 / 15", Scene.Text("steps"));
		// A 5x5 board has 25 pixel objects. None of them may equal an old one, which shows the
		// board was rebuilt, not reused.
		Assert.Equal(25, Scene.Pixels().Count);
		Assert.Empty(Scene.Pixels().Intersect(old));
		Assert.Equal(-10f, At("Failure").x, 2);
		Assert.Equal("Pause", GUIController.instance.method);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FailureMenuOrTheBackKeyOnTheFailurePanelReturnsToTheMainMenu(bool key)
	{
		PlayLevel2();
		Lose();
		// The button and the back key must lead to the same state: board cleared, main menu at the
		// origin, failure panel off to the left, and exit set for the next back press.
		if (key) Escape(); else Tap("FailureMenu", 2.5f);
		Assert.Empty(Scene.Pixels());
		Assert.Equal(Vector3.zero, At("MainMenu"));
		Assert.Equal(-10f, At("Failure").x, 2);
		Assert.Equal("exit", GUIController.instance.method);
	}

	[Fact]
	public void ThreeMoreStepsCost500GoldAndTheBackKeyThenPauses()
	{
		PlayLevel2();
		Lose();
		// With 750 gold, buying costs 500 and leaves 250. The step count goes back from 15 to 12,
		// and the board returns while the failure panel leaves.
		Tap("DONATE_AddThreeSteps", 2.5f);
		Assert.Equal("12 / 15", Scene.Text("steps"));
		Assert.Equal("250", DataBase.instance.Get("Gold"));
		Assert.Equal("250", Scene.Text("gold"));
		Assert.Equal(0f, At("BoardPanel").x, 2);
		Assert.Equal(-10f, At("Failure").x, 2);

		// After the purchase, the back key pauses the game. The board slides to x -10 but keeps
		// its 25 pixels, and Lose(3) then uses up the three bought steps.
		Escape();
		Assert.Equal(25, Scene.Pixels().Count);
		Assert.Equal(-10f, At("BoardPanel").x, 2);
		Tap("Return/arrow", 2.5f);
		Lose(3);
		FailureShown();
	}

	[Fact]
	public void WithLessThan500GoldTheShopOpensAndCloseGameShopReturns()
	{
		// 499 is one gold short of 500. The shop opens, the failure panel moves up to y 10, and
		// neither the steps nor the gold change.
		PlayLevel2("499");
		Lose();
		Tap("DONATE_AddThreeSteps", 2.5f);
		Assert.Equal("CloseGameShop", GUIController.instance.method);
		Assert.Equal(Vector3.zero, At("Shop"));
		Assert.Equal(10f, At("Failure").y, 2);
		Assert.Equal("15 / 15", Scene.Text("steps"));
		Assert.Equal("499", DataBase.instance.Get("Gold"));

		Tap("CloseGameShop", 2.5f);
		Assert.Equal(-15f, At("Shop").y, 2);
		Assert.Equal(Vector3.zero, At("Failure"));
	}

	[Fact]
	public void FillingTheBoardOnTheLastStepWinsRatherThanLoses()
	{
		// the greedy fill's length on this board (every start with the seed draws the same one)
		PlayLevel2();
		var rows = Scene.BoardRows();
		int moves = Win();
		Assert.InRange(moves, 1, 15);

		PlayLevel2();
		Assert.Equal(rows, Scene.BoardRows());
		// waste the spare steps first on colours not beside the start cell, then flood greedily
		var spare = ColourNames.Where(n => Scene.Initials[n] != rows[0][1] && Scene.Initials[n] != rows[1][0]).Take(2).ToArray();
		// The spare taps and the greedy moves together use exactly 15 steps. For example, a greedy
		// fill of 11 moves leaves 4 spare taps.
		for (int k = moves; k < 15; k++) Tap(spare[k % 2], 0.1f);
		Assert.Equal(moves, Win());

		// Filling the board on the fifteenth step counts as a win and logs no loss.
		Assert.Equal("15 / 15", Scene.Text("steps"));
		Assert.True(Logged("Victoty"));
		Assert.False(Logged("Loosing"));
		Assert.Equal("SuccessReplay", GUIController.instance.method);
		Assert.Equal("201", DataBase.instance.Get("Level2"));
	}

	[Fact]
	public void PauseByKeyOrButtonReturnAndReloadRebuildsTheBoard()
	{
		PlayLevel2();
		Tap("Red", 0.5f);
		Assert.Equal("Pause", GUIController.instance.method);
		// Both the back key and the pause arrow open the menu. Return must restore the same board,
		// with its 1 / 15 step count.
		foreach (bool key in new[] { true, false })
		{
			if (key) Escape(); else Tap("Pause/arrow", 2.5f);
			Assert.Equal(Vector3.zero, At("MainMenu"));
			Assert.Equal(-10f, At("BoardPanel").x, 2);
			Assert.Equal("exit", GUIController.instance.method);
			Tap("Return/arrow", 2.5f);
			Assert.Equal(10f, At("MainMenu").x, 2);
			Assert.Equal(0f, At("BoardPanel").x, 2);
			Assert.Equal("Pause", GUIController.instance.method);
			Assert.Equal("1 / 15", Scene.Text("steps"));
		}
		var old = Scene.Pixels();
		// Reload resets the step count and rebuilds all 25 pixels, so none of the new objects
		// match the old ones.
		Tap("Reload/Button", 2f);
		Assert.Equal("0 / 15", Scene.Text("steps"));
		Assert.Equal(25, Scene.Pixels().Count);
		Assert.Empty(Scene.Pixels().Intersect(old));
		Assert.Equal(0f, At("BoardPanel").x, 2);
		Assert.Equal("Pause", GUIController.instance.method);
	}

	[Theory]
	[InlineData("OpenLevels", "LevelList", "CloseLevels")]
	[InlineData("OpenFreeGame", "FreeGame", "CloseFreeGame")]
	[InlineData("OpenFightGame", "Battle", "CloseFightGame")]
	[InlineData("OpenSettings", "Settings", "CloseSettings")]
	[InlineData("OpenShop", "Shop", "CloseShop")]
	public void TheBackKeyRunsTheMethodThePanelSetAndKeepsTheOneItSets(string open, string panel, string armed)
	{
		Start();
		Send("Main", open, seconds: 2.5f);
		// Each panel opened from Main sets its own close method as the back-key action.
		Assert.Equal(armed, GUIController.instance.method);
		Assert.Equal(Vector3.zero, At(panel));
		// The first back press runs that close method and sets exit. The second back press then
		// requests quit.
		Escape();
		Assert.Equal(-15f, At(panel).y, 2);
		Assert.Equal(Vector3.zero, At("MainMenu"));
		Assert.Equal("exit", GUIController.instance.method);
		Escape(0.1f);
		Assert.True(Engine.QuitRequested);
	}

	[Theory]
	[InlineData(null, "ExitGame", "750")]
	[InlineData("OpenSettings", "Clear", "null")]
	public void ExitGameEndsTheProgramAndClearAlsoEmptiesTheSave(string open, string button, string gold)
	{
		Start();
		if (open != null) Send("Main", open);
		Assert.False(Engine.QuitRequested);
		Tap(button);
		Assert.True(Engine.QuitRequested);
		// ExitGame keeps the save, so Gold is still 750 and Level1 remains. Clear empties it, so
		// Gold reads "null", the value Get gives for a missing key, and Level1 is gone.
		Assert.Equal(gold, DataBase.instance.Get("Gold"));
		Assert.Equal(gold != "null", DataBase.instance.Has("Level1"));
	}
}
