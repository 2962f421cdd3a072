// Free game in four shapes, battle against the bot, two-player duel, 99-second mode and
// its leaderboard. Moves are computed from the board: the colour on the bar that adds most cells.
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// Each test starts the game through GameTest, drives it with taps and messages sent to Main, moves
/// simulated time forward with Engine.Run, and then checks scene texts, panel positions and
/// GUIController.instance.method.
/// </summary>
public class ModesTest : GameTest
{
	/// <summary>
	/// Expression-bodied, so it reads GameController.instance on every access instead of keeping
	/// one reference across a test.
	/// </summary>
	static GameController Game => GameController.instance;

	/// <summary>
	/// Takes a colour index and taps the bar button at ColourNames[v], passing the seconds on to
	/// Tap. The default of 0.2 s suits free games, and the bot and duel tests pass 0.1 s.
	/// </summary>
	static void Press(byte v, float seconds = 0.2f) => Tap(ColourNames[v], seconds);

	/// <summary>Player 1's moves (best or worst), each bot answer awaited, until a result panel opens.</summary>
	static int PlayUntilEnd(bool best = true)
	{
		// Ended is checked before each press, so a game that is already over returns 0 without
		// tapping.
		int moves = 0;
		for (; !Ended(); moves++)
		{
			// After each press, the loop waits in 0.1 s steps only while player_number is 2. In a
			// free game that condition is false at once, so the loop goes straight to the next
			// press.
			Press(Choose(1, best));
			while (Game.player_number == 2 && !Ended()) Engine.Run(0.1f);
		}
		// Tests compare this count of player 1 presses with the steps the game reports, e.g. 9 for
		// the seeded circle board.
		return moves;
	}

	/// <summary>
	/// Game end is read from the method name the GUI has set, not from panel positions, so a test
	/// may still have to run time before the panel itself is shown.
	/// </summary>
	static bool Ended() => GUIController.instance.method == "SuccessAdditionalModesMenu" || GUIController.instance.method == "FailureMenu";

	/// <summary>
	/// A panel counts as shown only if it sits within 0.01 of the origin and its x scale is above
	/// 0.99. A panel that is still sliding or growing in fails this check.
	/// </summary>
	static bool Shown(string panel) => Vector3.Distance(At(panel), Vector3.zero) < 0.01f
		&& Scene.Find(panel).transform.localScale.x > 0.99f;

	/// <summary>
	/// The 2 s run lets the free-game menu finish arriving before a shape button is tapped.
	/// </summary>
	static void OpenFreeGame() => Send("Main", "OpenFreeGame", null, 2f);

	/// <summary>
	/// Each row lists the button, the level number the game shows (free-game shapes use -1 to -4),
	/// the board's row count and row length, the mode, and the step text. For example, the hexagon
	/// has 13 rows of 15 cells and allows 18 steps.
	/// </summary>
	[Theory]
	[InlineData("FreeGameCubic", -1, 12, 12, Mode.square, "0 / 20")]
	[InlineData("FreeGameCircle", -2, 12, 12, Mode.circle, "0 / 11")]
	[InlineData("FreeGameHexagon", -3, 13, 15, Mode.hexagon, "0 / 18")]
	[InlineData("FreeGameRhombe", -4, 8, 15, Mode.rhomb, "0 / 19")]
	public void FreeGameDrawsTheBoardOfItsShape(string button, int number, int rows, int cols, Mode mode, string steps)
	{
		Start();
		OpenFreeGame();
		Tap(button, 2f);
		Assert.Equal(number.ToString(), Scene.Text("level"));
		Assert.Equal(mode, Game.level.game_mode);
		// BoardRows gives one string per row, and every row must have exactly cols entries,
		// whatever the shape.
		var board = Scene.BoardRows();
		Assert.Equal(rows, board.Count);
		Assert.All(board, r => Assert.Equal(cols, r.Length));
		Assert.Equal(steps, Scene.Text("steps"));
	}

	[Fact]
	public void FreeGameFilledShowsTheStepsAndTheMenuButtonReturns()
	{
		// Seed 6 fixes the circle board, so always choosing the best colour fills it in 9 moves,
		// under its 11-step limit.
		Start(seed: 6);
		OpenFreeGame();
		Tap("FreeGameCircle", 2f);
		Assert.Equal(9, PlayUntilEnd());
		Assert.Equal("Steps: 9", Scene.Text("additional_up"));
		Engine.Run(2f);
		Assert.True(Shown("AdditionalSuccess"));
		// Once the success panel is up, the board has been cleared.
		Assert.Empty(Scene.BoardRows());
		Tap("AdditionalMenu", 2f);
		Assert.True(Shown("MainMenu"));
	}

	[Fact]
	public void FreeGameOutOfStepsFailsAndReplayRedrawsTheBoard()
	{
		// The same seed, played with the worst colour each time, never fills the board. All 11
		// steps are used, and the failure menu is set.
		Start(seed: 6);
		OpenFreeGame();
		Tap("FreeGameCircle", 2f);
		Assert.Equal(11, PlayUntilEnd(best: false));
		Assert.Equal("11 / 11", Scene.Text("steps"));
		Engine.Run(2f);
		Assert.True(Shown("Failure"));
		// Replay resets the counter to 0 and redraws all 12 rows, and the next move counts again
		// as 1 / 11.
		Tap("FailureReplay", 2f);
		Assert.Equal("0 / 11", Scene.Text("steps"));
		Assert.Equal(12, Scene.BoardRows().Count);
		Press(Choose(1));
		Assert.Equal("1 / 11", Scene.Text("steps"));
	}

	/// <summary>
	/// Bot1 on seed 3 is won, which also reports the ACH_IMSMARTER achievement at 100. Bot2 on seed
	/// 1 is lost and ends on the BattleFailure panel.
	/// </summary>
	[Theory]
	[InlineData("Bot1", 3, true)]
	[InlineData("Bot2", 1, false)]
	public void BattleAgainstTheBot(string button, int seed, bool win)
	{
		Start(seed: seed);
		Send("Main", "OpenFightGame", null, 2f);
		Tap("SliderBot", 1f);
		Assert.Equal(-1.25f, Scene.Find("SliderBot/slider").transform.localPosition.y, 3);
		Tap(button, 2f);
		Assert.Equal("Player 1", Scene.Text("task"));
		// Within 0.1 s of player 1's press the task turns to Player 2. After 1 s more the bot has
		// answered and the task is back to Player 1.
		Press(Choose(1), 0.1f);
		Assert.Equal("Player 2", Scene.Text("task"));
		Engine.Run(1f);
		Assert.Equal("Player 1", Scene.Text("task"));
		// In battle the steps text holds both players' cell counts as "a/b". The pattern requires
		// both counts to be positive.
		Assert.Matches(@"^[1-9]\d*/[1-9]\d*$", Scene.Text("steps"));
		PlayUntilEnd();
		Engine.Run(2f);
		Assert.Equal(win, Local.Reports.Contains("progress ACH_IMSMARTER 100"));
		if (win) Assert.Equal("You win!", Scene.Text("additional_down"));
		Assert.True(Shown(win ? "AdditionalSuccess" : "BattleFailure"));
	}

	[Fact]
	public void ReopeningTheBotSliderShiftsTheDuelSliderOnce()
	{
		Start();
		Send("Main", "OpenFightGame", null, 2f);
		// The duel slider's start height is recorded. After the bot slider is opened, closed and
		// opened again, the duel slider must be exactly 1.1 lower, so it has moved down once, not
		// twice.
		float y = At("SliderDuel").y;
		Tap("SliderBot", 1.5f);
		Tap("SliderBot", 0.2f); // closes; the duel slider starts back up
		Tap("SliderBot", 1.5f);
		Assert.Equal(y - 1.1f, At("SliderDuel").y, 3);
	}

	[Fact]
	public void TheBotTakesTheColourThatAddsMostCells()
	{
		Start(seed: 2);
		Send("Main", "OpenFightGame", null, 2f);
		Tap("SliderBot", 1f);
		Tap("Bot3", 2f);
		for (int move = 0; !Ended(); move++)
		{
			Press(Choose(1), 0.1f);
			// If player 1's move ended the game, the bot has no answer to check.
			if (Ended()) break;
			// This runs before the bot moves: the largest Gain for player 2 among the colours
			// whose bar button exists. Colours that are absent from the bar are skipped.
			int most = Enumerable.Range(0, 6).Where(v => Scene.Find(ColourNames[v]) != null).Max(v => Gain((byte)v, 2));
			// The bot's count is the second number in "a/b". It is taken as 1 before the bot's
			// first move.
			int before = move == 0 ? 1 : int.Parse(Scene.Text("steps").Split('/')[1]);
			Engine.Run(1f);
			// After 1 s the bot's count must have grown by exactly the best gain. For example, 1
			// before with a best gain of 4 must give 5.
			Assert.Equal(before + most, int.Parse(Scene.Text("steps").Split('/')[1]));
		}
	}

	[Theory]
	[InlineData("Duel1")]
	[InlineData("Duel2")]
	[InlineData("Duel3")]
	[InlineData("Duel4")]
	public void TwoPlayerDuelEndsWhenTheScoresCoverTheBoard(string button)
	{
		Start(seed: 1);
		Send("Main", "OpenFightGame", null, 2f);
		Tap("SliderDuel", 1f);
		Tap(button, 2f);
		// size is the board's total cell count. The loop switches between players 1 and 2 with 3 -
		// player.
		int size = Game.level.size_i * Game.level.size_j, a = 0, b = 0;
		for (int player = 1; !Ended(); player = 3 - player)
		{
			// While the game runs, the two scores together cover fewer cells than the board has.
			Assert.True(a + b < size);
			Assert.Equal("Player " + player, Scene.Text("task"));
			Press(Choose(player), 0.1f);
			var score = Scene.Text("steps").Split('/');
			a = int.Parse(score[0]);
			b = int.Parse(score[1]);
		}
		Assert.Equal(size, a + b);
		Assert.Equal(a + "/" + b, Scene.Text("additional_up"));
		// A tie goes to player 2, because the check is b >= a. For example, 32/32 gives "Player 2
		// wins!" and 40/24 gives "Player 1 wins!".
		Assert.Equal("Player " + (b >= a ? 2 : 1) + " wins!", Scene.Text("additional_down"));
	}

	[Fact]
	public void NinetyNineSecondsRefillsTheBoardPausesAndEnds()
	{
		Start();
		OpenFreeGame();
		Tap("TimeMode", 1f);
		// The 99-second mode starts with the timer at 99 and a count of zero painted boards.
		Assert.Equal("99", Scene.Text("timer"));
		Assert.Equal("Painted: 0", Scene.Text("task"));
		Level first = Game.level;
		while (Scene.Text("task") != "Painted: 1") Press(Choose(1));
		// Filling a board replaces Game.level with a new object. The new 4-row board has at least
		// one row with more than one colour.
		Assert.NotSame(first, Game.level);
		Assert.Equal(4, Scene.BoardRows().Count);
		Assert.Contains(Scene.BoardRows(), r => r.Distinct().Count() > 1);
		Send("Main", "Pause");
		string paused = Scene.Text("timer");
		Engine.Run(3f);
		// While paused, 3 s of simulated time leaves the timer unchanged. After Return it counts
		// down again.
		Assert.Equal(paused, Scene.Text("timer"));
		Send("Main", "Return", null, 2f);
		Assert.True(int.Parse(Scene.Text("timer")) < int.Parse(paused));
		Engine.Run(80f);
		while (Scene.Text("timer") != "5") Engine.Run(0.1f);
		// One frame after the timer shows 5, a Sounds/sound9 object exists.
		Engine.Step();
		Assert.NotNull(Scene.Find("Sounds/sound9"));
		Engine.Run(8f);
		Assert.Equal("Painted: 1", Scene.Text("additional_up"));
		Assert.Equal("Best: 1", Scene.Text("additional_down"));
		// The finished run's count of 1 becomes the best score and is saved under timeModeStats.
		Assert.Equal("1", DataBase.instance.Get("timeModeStats"));
		Assert.True(Shown("AdditionalSuccess"));
	}

	[Fact]
	public void NinetyNineSecondsKeepsABetterHighScore()
	{
		Start();
		// A stored best of 5 is higher than the 1 board this run paints. The finish keeps "Best:
		// 5" and leaves the save unchanged.
		DataBase.instance.Set("timeModeStats", "5");
		OpenFreeGame();
		Tap("TimeMode", 1f);
		while (Scene.Text("task") != "Painted: 1") Press(Choose(1));
		Engine.Run(1f); // the new bar has slid in
		Send("Main", "TimerFinish"); // what the timer's tween sends at 0
		Assert.Equal("Painted: 1", Scene.Text("additional_up"));
		Assert.Equal("Best: 5", Scene.Text("additional_down"));
		Assert.Equal("5", DataBase.instance.Get("timeModeStats"));
	}

	[Theory]
	[InlineData("0", false)]
	[InlineData("7", true)]
	public void LeaderboardReportsAPositiveScoreAndOpens(string stored, bool reported)
	{
		Start();
		DataBase.instance.Set("timeModeStats", stored);
		OpenFreeGame();
		Tap("ShowLeaderboard");
		// Only a stored score above zero is reported to the leaderboard. The leaderboard UI opens
		// in both cases.
		Assert.Equal(reported, Local.Reports.Contains("score 7 YOUR_LEADERBOARD_ID"));
		Assert.True(Logged("Social: ShowLeaderboardUI"));
	}
}
