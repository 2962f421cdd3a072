// The level list, winning an adventure level, bonus levels and the end of the
// game, with the rules they rest on (neighbourhoods, stars, the save string, coins, pages).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the level list, wins, bonus levels and the game's end, all through scene state and saved
/// values. OpenList and Draw set up a start; Win, from the base class, then plays a level to the
/// end with the greedy colour choice, and the assertions compare text, positions and DataBase
/// entries.
/// </summary>
public class LevelsTest : GameTest
{
	/// <summary>A start with these saves ("Level2=100", "Coins=3"), then the level list.</summary>
	void OpenList(params string[] saves)
	{
		Start();
		// The key is the text before '=' and the value the text after it, written straight into
		// the save.
		foreach (var s in saves) DataBase.instance.Set(s.Split('=')[0], s.Split('=')[1]);
		Send("Main", "OpenLevels", seconds: 3f);
	}

	/// <summary>A board of the test's own, drawn by Board: every cell active, start at (0,0).</summary>
	static Level Draw(Mode mode, short steps, byte size = 5)
	{
		var lv = new Level { number = 3, game_type = GameType.Adventure, game_mode = mode, size_i = size, size_j = size, steps = steps, bonus = "steps" };
		for (int i = 0; i < size; i++)
			for (int j = 0; j < size; j++)
				lv.matrix[i, j] = new Info { active = true };
		// The start cell must be set before DrawBoard, since Board reads it while drawing.
		lv.matrix[0, 0].start = true;
		GameController.instance.current_level = 3;
		Board.instance.DrawBoard(lv);
		Engine.Run(1.5f);
		return lv;
	}

	static List<string> Bar() => GUIController.instance.color_buttons.Cast<Transform>().Select(t => t.gameObject)
		.Where(g => Engine.Objects.Contains(g)).Select(g => g.name).ToList();

	[Fact]
	public void LevelListColoursLevelsBySaveAndTurnsPages()
	{
		OpenList("Level1=213", "Level2=202", "Level3=201", "Level12=100");
		// A save is three digits: state, task flag, then stars, as the win test builds them. 213
		// lists as G***+ and 202 as G**. The list opens on page 2 because level 12 is the open
		// one.
		Assert.StartsWith("levels (page 2/2): 1:G***+ 2:G** 3:G* 4:g 5:Y", Scene.LevelList());
		Assert.Contains(" 12:B 13:g", Scene.LevelList());
		Assert.Equal(Colors.instance.colors["Green"], Scene.Get<tk2dSprite>("1").color);

		Tap("0", 2f);
		Assert.StartsWith("levels (page 1/2)", Scene.LevelList());
		Engine.Drag(500, 100);
		Engine.Run(2f);
		Assert.StartsWith("levels (page 2/2)", Scene.LevelList());

		// No frames run after this tap, so the sound object is caught while it plays; level 8 has
		// no save and loads no board.
		Tap("Level8", 0f);
		Assert.NotNull(Scene.Find("Sounds/sound2"));
		Engine.Run(1f);
		Assert.Empty(Scene.Pixels());
		Send("Main", "CloseLevels", seconds: 2.5f);
		Assert.Null(Scene.LevelList());
		Assert.Equal("exit", GUIController.instance.method);

		// Level 3 was listed as 201 with one star; rewriting the save and reopening the list must
		// show two stars.
		DataBase.instance.Set("Level3", "202"); // one star, then two
		Send("Main", "OpenLevels", seconds: 3f);
		Assert.Contains(" 3:G** ", Scene.LevelList());
	}

	[Fact]
	public void WinningLevel2ShowsSuccessSavesItAndOpensLevel3()
	{
		OpenList("Level2=100");
		Tap("Level2", 3f);
		Assert.Equal(new[] { 5, 5, 5, 5, 5 }, Scene.BoardRows().Select(r => r.Length));
		Assert.Equal(new[] { "Yellow", "Blue", "Violet", "Green", "Orange", "Red" }, Bar());
		Assert.Equal("Finish in 13 steps", Scene.Text("task"));
		Assert.Equal("0 / 15", Scene.Text("steps"));

		// The tapped colour leaves the bar, and the next tap brings it back while taking out the
		// new one.
		Tap("Green", 0.5f);
		Assert.Equal("1 / 15", Scene.Text("steps"));
		Assert.DoesNotContain("Green", Bar());
		Tap("Red", 0.5f);
		Assert.Contains("Green", Bar());
		Assert.DoesNotContain("Red", Bar());

		// Win counts only its own taps, so the two manual taps are added. For example, 10 taps
		// from Win give 12 steps: the task is done and three stars are kept, so Level2 saves as
		// "213" and Coins as "1".
		int steps = Win() + 2;
		bool task = steps <= 13;
		int stars = steps == 15 ? 1 : steps == 14 ? 2 : 3;
		Assert.Equal("Steps: " + steps, Scene.Text("success_steps"));
		Assert.Equal(task ? "Task: done" : "Task: not done", Scene.Text("success_task"));
		Assert.Equal(Vector3.zero, At("Success"));
		Assert.Equal(stars, Success.instance.stars.Count(s => s.color == Colors.instance.colors["Green"]));
		Assert.Equal("2" + (task ? 1 : 0) + stars, DataBase.instance.Get("Level2"));
		Assert.Equal(task ? "1" : "0", DataBase.instance.Get("Coins"));
		Assert.Equal("100", DataBase.instance.Get("Level3"));
		Assert.Equal("SuccessReplay", GUIController.instance.method);
	}

	[Theory]
	[InlineData("SuccessNext", 3)]
	[InlineData("SuccessReplay", 2)]
	[InlineData("SuccessMenu", 0)]
	public void SuccessButtonsPlayNextReplayOrReturnToTheMenu(string button, int level)
	{
		OpenList("Level2=100");
		Tap("Level2", 3f);
		Win();
		Tap(button, 3f);
		// The Success panel slides off to x = -10 whichever button is pressed.
		Assert.Equal(-10f, At("Success").x, 2);
		if (level == 0)
		{
			Assert.Empty(Scene.Pixels());
			Assert.Equal("exit", GUIController.instance.method);
			return;
		}
		Assert.Equal(level.ToString(), Scene.Text("level"));
		// Level 2 is 5 × 5 = 25 cells, and level 3 is 6 × 6 = 36.
		Assert.Equal(level == 2 ? 25 : 36, Scene.Pixels().Count);
		Assert.StartsWith("0 / ", Scene.Text("steps"));
	}

	[Theory]
	[InlineData(Mode.square, 2, 2, ".#./#C#/.#.")]
	[InlineData(Mode.circle, 2, 2, "###/#C#/###")]
	[InlineData(Mode.hexagon, 2, 2, "###/#C#/.#.")]
	[InlineData(Mode.hexagon, 2, 1, ".#./#C#/###")]
	[InlineData(Mode.rhomb, 2, 2, "#.#/#C#/...")]
	[InlineData(Mode.rhomb, 2, 1, ".../#C#/#.#")]
	public void FloodFillReachesTheNeighboursOfTheMode(Mode mode, int ci, int cj, string expected)
	{
		Start();
		var lv = Draw(mode, 99);
		var rows = new List<string>();
		for (int i = ci - 1; i <= ci + 1; i++)
		{
			string row = "";
			for (int j = cj - 1; j <= cj + 1; j++)
			{
				// For each of the nine cells around the centre, the board is reset, the centre
				// alone is made the region, and only that one cell gets colour 1.
				foreach (var info in lv.matrix.Cast<Info>().Where(x => x != null)) { info.value = 0; info.checked_pixel = false; }
				lv.matrix[ci, cj].checked_pixel = true;
				lv.matrix[i, j].value = 1;
				// With start_first off, the start cell at (0, 0) does not join the region, so only
				// the centre can flood.
				GameController.instance.start_first = false;
				GameController.instance.Click(1);
				// A neighbour joins the region and prints '#'. In hexagon mode, column j = 2 is
				// even, so the diagonals go up a row: (1, 1) and (1, 3) join, giving "###" above
				// and ".#." below.
				row += i == ci && j == cj ? 'C' : lv.matrix[i, j].checked_pixel ? '#' : '.';
			}
			rows.Add(row);
		}
		Assert.Equal(expected, string.Join("/", rows));
	}

	[Theory]
	[InlineData("100", 1, 1, 1, "211", "1")]
	[InlineData("100", 2, 0, 2, "202", "0")]
	[InlineData("100", 3, 1, 3, "213", "1")]
	[InlineData("203", 1, 1, 1, "213", "1")]
	[InlineData("212", 9, 9, 3, "213", "0")]
	public void AWinSavesStateTaskFlagBestStarsAndACoinForAFirstTask(string before, short steps, short task_steps, int stars, string after, string coins)
	{
		Start();
		DataBase.instance.Set("Level3", before);
		var lv = Draw(Mode.square, steps, 3);
		lv.task_steps = task_steps;
		// With every other cell on colour 1, a single Blue tap fills the board, so the win always
		// takes exactly one step.
		foreach (var info in lv.matrix.Cast<Info>().Where(x => x != null && !x.start)) info.value = 1;
		Tap("Blue", 2.5f);
		// Stars follow the step limit against that one tap: a limit of 1 gives 1 star, 2 gives 2
		// and 3 gives 3. The best earlier stars and task flag are kept, as "203" becomes "213",
		// and a coin is paid only when the task was not done before.
		Assert.Equal(after, DataBase.instance.Get("Level3"));
		Assert.Equal(coins, DataBase.instance.Get("Coins"));
		Assert.Equal(coins + "/20", Scene.Text("bonus_stars"));
		// A win also opens the next level, saving it as "100".
		Assert.Equal("100", DataBase.instance.Get("Level4"));
		Assert.Equal(stars, Success.instance.stars.Count(s => s.color == Colors.instance.colors["Green"]));
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(10, 0)]
	[InlineData(11, 1)]
	public void TheListOpensOnThePageOfTheFirstOpenLevel(int open, int page)
	{
		// Level 1 is marked played and level `open` open. The opening page index changes between
		// levels 10 and 11.
		OpenList("Level1=200", "Level" + open + "=100");
		Assert.Equal(page, ScrollLevels.instance.page_curr_index);
	}

	[Theory]
	[InlineData(5, 4, true)]
	[InlineData(15, 13, false)]
	public void BonusLevel5nNeeds5nMinus1Coins(int n, int coins, bool plays)
	{
		// Bonus level 5n needs 5n − 1 coins: level 5 needs 4 and plays with 4, while level 15
		// needs 14 and is locked at 13, showing "13/14".
		OpenList("Coins=" + coins);
		Tap("Level" + n, 2.5f);
		Assert.Equal(plays, Scene.Pixels().Count > 0);
		if (plays) { Assert.Equal(n.ToString(), Scene.Text("level")); return; }
		Assert.Equal(coins + "/" + (n - 1), Scene.Text("counter"));
		Assert.Equal(1f, Scene.Find("BonusButtons").transform.localScale.x);
		Tap("BonusClose", 1f);
		// Closing moves the bonus window off to (20, 20, −5).
		Assert.Equal(new Vector3(20, 20, -5), Scene.Find("BonusWindow").transform.position);
		Assert.Equal("CloseLevels", GUIController.instance.method);
	}

	[Fact]
	public void LockedBonusLevelOffersTheLevelAfterIt()
	{
		// Level 6 is open and level 5 needs 4 coins, so tapping it with 2 shows "2/4" and the
		// normal buttons.
		OpenList("Level6=100", "Coins=2");
		Tap("Level5", 1f);
		Assert.Equal("2/4", Scene.Text("counter"));
		Assert.Equal(1f, Scene.Find("NormalButtons").transform.localScale.x);
		// The next-level button goes through the circle intro; tapping the intro skips to level 6,
		// a 6 × 6 board of 36 cells.
		Tap("OpenNextLevelFromBonus", 3f);
		Tap("IntroCircle", 3f);
		Assert.Equal("6", Scene.Text("level"));
		Assert.Equal(6, GameController.instance.current_level);
		Assert.Equal(36, Scene.Pixels().Count);
	}

	[Fact]
	public void WonBonusLevelShowsThePictureThenSuccessAndNextAfterLevel4AsksForCoins()
	{
		OpenList("Level4=100", "Coins=0");
		CommaDecimals();
		Tap("Level4", 3f);
		// Level 4 has no picture: its cells keep the default start colour.
		Assert.Equal(new Info().start_color, GameController.instance.level.matrix[0, 1].start_color); // no picture
		Win();
		Tap("SuccessNext", 2f);
		// Next after level 4 leads to bonus level 5, which is locked with too few coins, so the
		// counter asks for 4.
		Assert.Equal(DataBase.instance.Get("Coins") + "/4", Scene.Text("counter"));
		Assert.Equal("100", DataBase.instance.Get("Level6"));
		Assert.Equal("300", DataBase.instance.Get("Level5"));

		// Four coins unlock level 5 for the second half of the test.
		DataBase.instance.Set("Coins", "4");
		Send("Main", "CloseBonusWindow", seconds: 3f);
		Tap("Level5", 3f);
		var lv = GameController.instance.level;
		Win();
		Engine.Run(2f);
		Assert.Equal(0f, At("NextAfterAnimation").x, 2);
		// After the win, each active cell is shown in its picture colour, and at least one of them
		// is not the default.
		foreach (var info in lv.matrix.Cast<Info>().Where(x => x != null && x.active))
			Assert.Equal(info.start_color, info.pixel.colored_sprite.color);
		Assert.Contains(lv.matrix.Cast<Info>(), x => x != null && x.start_color == new Color(0.906f, 0.329f, 0.396f, 1));
		Assert.Equal(-10f, At("Success").x, 2);
		Tap("NextAfterAnimation", 2f);
		Assert.Equal(Vector3.zero, At("Success"));
		Assert.StartsWith("2", DataBase.instance.Get("Level5"));
	}

	[Fact]
	public void NextAfterLevel20ShowsTheGameCompletePanel()
	{
		// Level 20 is a bonus level needing 5 × 4 − 1 = 19 coins, so 19 lets it play.
		OpenList("Coins=19");
		Tap("Level20", 3f);
		Win();
		Engine.Run(2f);
		Tap("NextAfterAnimation", 2f);
		Tap("SuccessNext", 3f);
		// Next after the last level opens the Game Complete panel at the origin, at full scale.
		Assert.Equal(Vector3.zero, At("GameComplete"));
		Assert.Equal(1f, Scene.Find("GameComplete").transform.localScale.x, 2);
		Assert.Equal("CompliteMenu", GUIController.instance.method);
		Tap("CompliteMenu", 3f);
		Assert.Equal(-10f, At("GameComplete").x, 2);
		Assert.Equal("exit", GUIController.instance.method);
	}
}
