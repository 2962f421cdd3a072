/*
 * Runs the color-flood board game: it loads levels, applies each color pick by flooding outward
 * from the owned region, and decides win, loss or duel result. Request picks the mode from the
 * level number and starts loading; StartGame then receives the built Level, counts its active
 * cells and finds the start cells. Click, called once per pick, recolors owned cells and calls the
 * recursive FindPixels, then checks for a full board or an exhausted step budget. Victory writes
 * progress records to the DataBase and chains into result screens, and in the moves mode it swaps
 * in a fresh board while a timer runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : Listener
{
	public bool game;
	/// <summary>
	/// Last color applied; Awake and StartGame both reset it to 7.
	/// </summary>
	public short current_value = 7;
	public Mode game_mode = Mode.hexagon;

	public int current_level = 1;
	public int levels_count = 5;
	public Level level;
	public Pixel start_pixel, second_start_pixel;
	public static GameController instance { get; private set; }
	/// <summary>
	/// Picks used so far on the current board; compared against steps_available for loss and star
	/// rating.
	/// </summary>
	public short steps_now;
	public short steps_available;
	public GameType game_type;
	public byte player_number = 1;
	public GameObject step_counter_label;
	/// <summary>
	/// bonus, bonus_color and bonus_steps are declared here but never read in this class.
	/// </summary>
	string bonus, bonus_color;
	short bonus_steps;
	/// <summary>
	/// The after_ fields hold a bonus level's results while FinalAnimation plays, so
	/// AfterAnimationButton can hand them to WaitForBonus later.
	/// </summary>
	int after_current_level;
	short after_stars;
	bool after_task;
	short after_steps;
	bool after_need_task;

	/// <summary>
	/// Duel scores: the number of cells each player owns, recomputed after that player's turn.
	/// </summary>
	short player_1_scores;
	short player_2_scores;

	/// <summary>
	/// True until the matching player's first pick, which starts the flood from the start cell
	/// rather than from owned cells.
	/// </summary>
	public bool start_first, start_second;

	/// <summary>
	/// Boards cleared in the current moves run; a nonzero value also tells StartGame to keep
	/// steps_now.
	/// </summary>
	public int finishedMoves;

	public DataBase db;
	public int replay_counter = 0;

	public double time = 15f;

	/// <summary>
	/// Last value reported by the timer tween, kept so ResumeTimer can restart from where
	/// PauseTimer stopped it.
	/// </summary>
	double updatedTimer;

	public tk2dTextMesh timerText;

	public bool playedCountdown;

	/// <summary>
	/// Set by Restart and passed to LoadGame.Load on the next Request, which then clears it.
	/// </summary>
	bool restart;
	/// <summary>
	/// Number of active cells on the board, counted in StartGame; a duel ends when both scores add
	/// up to it.
	/// </summary>
	int level_size;

	public tk2dTextMesh levelLabel;

	public GameObject dummy;
	/// <summary>
	/// Temporary container holding the outgoing board's objects while they slide away in the moves
	/// mode.
	/// </summary>
	GameObject tempParent;
	public override void Awake()
	{
		// Publishes this object as the static instance that other scripts and Victory use.
		base.Awake();
		instance = this;
		current_value = 7;
		AdditionalDB();
	}

	/// <summary>
	/// Adds default values for retry, refresh and stats counters only where the key is absent, so
	/// values already saved survive.
	/// </summary>
	void AdditionalDB()
	{
		if (!db.Has("refresh")) db.Set("refresh", "3");
		if (!db.Has("fail")) db.Set("fail", "1");
		if (!db.Has("level")) db.Set("level", "1");
		if (!db.Has("start")) db.Set("start", "0");

		if (!db.Has("refreshBattle")) db.Set("refreshBattle", "3");
		if (!db.Has("finishBattle")) db.Set("finishBattle", "1");

		if (!db.Has("timeModeRetry")) db.Set("timeModeRetry", "1");
		if (!db.Has("timeModeRefresh")) db.Set("timeModeRefresh", "1");
		if (!db.Has("timeModeStats")) db.Set("timeModeStats", "0");
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Applies one color pick and returns false only when the pick wins; a loss still returns true.
	/// For example, with 10 steps available, a tenth pick that leaves any active cell unowned calls
	/// Losing.
	/// </summary>
	public bool Click(byte value)
	{
		// Single-player modes share one path; any other type is handled as an alternating
		// two-player duel.
		if (level.game_type == GameType.free_game || level.game_type == GameType.normal || level.game_type == GameType.moves)
		{
			// The step is counted before the flood, so the pick that wins or loses is included in
			// steps_now.
			steps_now++;
			GUIController.instance.Change_Steps(steps_now, steps_available);
			if (start_first)
			{
				start_pixel.GetComponent<StartPixel>().Stop();
				start_pixel.SetValue(value);
				FindPixels(start_pixel, value);
				start_first = false;
			}
			else
			{
				// Every owned cell is recolored in a first full pass, and only then does a second
				// pass flood outward from each of them.
				for (byte i = 0; i < level.size_i; i++)
				{
					for (byte j = 0; j < level.size_j; j++)
					{
						if (level.matrix[i, j].checked_pixel)
							level.matrix[i, j].pixel.SetValue(value);
					}
				}

				for (byte i = 0; i < level.size_i; i++)
				{
					for (byte j = 0; j < level.size_j; j++)
					{
						if (level.matrix[i, j].checked_pixel)
							FindPixels(level.matrix[i, j].pixel, value);
					}
				}
			}

			// The board is full when no active cell is left unowned; inactive cells never block a
			// win.
			bool board_filled = true;
			for (byte i = 0; i < level.size_i; i++)
			{
				for (byte j = 0; j < level.size_j; j++)
				{
					if (!level.matrix[i, j].checked_pixel && level.matrix[i, j].active)
					{
						board_filled = false;
						break;
					}
				}
			}

			current_value = value;

			if (board_filled)
			{
				Victory();
				return false;
			}
			else
			{
				if (steps_now >= steps_available)
				{
					Losing();
					return true;
				}
			}

			return true;
		}
		else
		{
			// player_number says whose turn this pick is; each branch ends by handing the turn to
			// the other player.
			if (player_number == 1)
			{
				if (start_first)
				{
					start_pixel.GetComponent<StartPixel>().Stop();
					start_pixel.SetValue(value, true);
					FindPixels(start_pixel, value, true);
					start_first = false;
				}
				else
				{
					for (byte i = 0; i < level.size_i; i++)
					{
						for (byte j = 0; j < level.size_j; j++)
						{
							if (level.matrix[i, j].checked_pixel)
								level.matrix[i, j].pixel.SetValue(value, true);
						}
					}

					for (byte i = 0; i < level.size_i; i++)
					{
						for (byte j = 0; j < level.size_j; j++)
						{
							if (level.matrix[i, j].checked_pixel)
								FindPixels(level.matrix[i, j].pixel, value, true);
						}
					}
				}
				// The label names the player who moves next, and the mover's score is recounted
				// after the flood.
				Task.instance.label.text = LocalizationText.GetText("player2");
				player_1_scores = CountOwnedCells(1);
				player_number = 2;
			}
			else
			{
				if (start_second)
				{
					second_start_pixel.GetComponent<StartPixel>().Stop();
					second_start_pixel.SetValue(value, true, 2);
					FindPixels(second_start_pixel, value, true, 2);
					start_second = false;
				}
				else
				{
					for (byte i = 0; i < level.size_i; i++)
					{
						for (byte j = 0; j < level.size_j; j++)
						{
							// Player 2 works from checked_pixel_second, so each player floods only
							// from their own region.
							if (level.matrix[i, j].checked_pixel_second)
								level.matrix[i, j].pixel.SetValue(value, true, 2);
						}
					}

					for (byte i = 0; i < level.size_i; i++)
					{
						for (byte j = 0; j < level.size_j; j++)
						{
							if (level.matrix[i, j].checked_pixel_second)
								FindPixels(level.matrix[i, j].pixel, value, true, 2);
						}
					}
				}
				Task.instance.label.text = LocalizationText.GetText("player1");
				player_2_scores = CountOwnedCells(2);
				player_number = 1;
			}
			GUIController.instance.Change_Steps(player_1_scores, player_2_scores);
			// A duel ends only when the two scores sum to every active cell on the board.
			if (CheckForVictoryDuel())
			{
				Victory();
				return false;
			}
		}
		return true;
	}

	bool CheckForVictoryDuel()
	{
		// Example: 30 active cells with scores 17 and 13 give 30, so the duel is over.
		return (level_size == player_1_scores + player_2_scores) ? true : false;
	}

	/// <summary>
	/// Counts cells flagged as owned by the given player; any value other than 1 counts player 2.
	/// </summary>
	short CountOwnedCells(int player)
	{
		short count = 0;
		for (byte i = 0; i < level.size_i; i++)
		{
			for (byte j = 0; j < level.size_j; j++)
			{
				if (player == 1)
				{
					if (level.matrix[i, j].checked_pixel)
						count++;
				}
				else
				{
					if (level.matrix[i, j].checked_pixel_second)
						count++;
				}
			}
		}

		return count;
	}

	public void StartTimer()
	{
		// Runs 99 seconds, tweening from 99 down to 0 and reporting each value to OnUpdateTimer.
		time = 99;
		iTween.ValueTo(gameObject, iTween.Hash("name", "timer", "from", time, "to", 0, "time", time, "onupdatetarget", gameObject, "onupdate", "OnUpdateTimer", "oncompletetarget", gameObject, "oncomplete", "TimerFinish"));
	}

	public void PauseTimer()
	{
		iTween.StopByName(gameObject, "timer");
		// Clearing the flag lets the five-second warning play again after a resume.
		playedCountdown = false;
	}

	public void ResumeTimer()
	{
		// Continues the countdown from the last reported value, so the remaining duration equals
		// the remaining seconds.
		iTween.ValueTo(gameObject, iTween.Hash("name", "timer", "from", updatedTimer, "to", 0, "time", updatedTimer, "onupdatetarget", gameObject, "onupdate", "OnUpdateTimer", "oncompletetarget", gameObject, "oncomplete", "TimerFinish"));
	}

	void OnUpdateTimer(double value)
	{
		updatedTimer = value;
		// Rounds up for display: 4.3 seconds left shows 5 and triggers the warning, which the flag
		// limits to once.
		int seconds_left = (int)value + 1;
		timerText.text = seconds_left.ToString();

		if (seconds_left == 5 && !playedCountdown) CountDown();
	}

	void CountDown()
	{
		playedCountdown = true;
		Color newColor = new Color32(255, 221, 221, 255);
		// Pulses the camera color back and forth until TimerFinish or Restart stops the tween by
		// its name.
		iTween.ColorTo(Camera.main.gameObject, iTween.Hash("name", "countdown", "color", newColor, "time", .5f, "looptype", iTween.LoopType.pingPong));
		GameSounds.instance.Timer();
	}

	/// <summary>
	/// Runs when the timer reaches zero: it ends the moves run, reporting how many boards were
	/// cleared, and fades the camera back.
	/// </summary>
	void TimerFinish()
	{
		print("Finished");
		playedCountdown = false;
		GUIController.instance.SuccessAdditionalModes((short)finishedMoves, GameType.moves);
		GameSounds.instance.SuccessTask();
		iTween.StopByName(Camera.main.gameObject, "countdown");
		Color newColor = new Color32(247, 242, 229, 255);
		iTween.ColorTo(Camera.main.gameObject, iTween.Hash("color", newColor, "time", .5f));
	}


	/// <summary>
	/// Seeds the save on the first run, detected by the missing Level1 record, then always calls
	/// Events.OnGoldCounters.
	/// </summary>
	void CheckDatabase()
	{


		if (!DataBase.instance.Has("Level1"))
		{
			// Each level record is a three-character string. Every fifth level starts with '3' in
			// the first character, the rest start with '0'.
			for (int i = 1; i <= 500; ++i)
			{
				if (i % 5 == 0) DataBase.instance.Set("Level" + i, "300");
				else DataBase.instance.Set("Level" + i, "000");
			}

			DataBase.instance.Set("Sound", "True");
			DataBase.instance.Set("Music", "True");
			DataBase.instance.Set("Notification", "True");
			// Written after the loop, so level 1 ends up as "100" instead of the "000" the loop
			// gave it.
			DataBase.instance.Set("Level1", "100");
			DataBase.instance.Set("Coins", "0");
			DataBase.instance.Set("Ads", "true");
			DataBase.instance.Set("Gold", "750");


			Debug.Log("Сгенерили DB");
		}
		Debug.Log("Обнаружили DB");
		Events.OnGoldCounters();
	}

	/// <summary>
	/// Overwrites the records of levels 1 to 23, with '3' first on every fifth level and '2' on the
	/// others, and sets Coins to 23.
	/// </summary>
	public void OpenAll()
	{
		for (int i = 1; i <= 23; ++i)
		{
			if (i % 5 == 0) DataBase.instance.Set("Level" + i, "303");
			else DataBase.instance.Set("Level" + i, "203");
		}
		DataBase.instance.Set("Coins", "23");
	}

	void Start()
	{
		// Must run before Coins is parsed below, since on a first run the key exists only after
		// seeding.
		CheckDatabase();

		GUIController.instance.SetBonusStars(int.Parse(DataBase.instance.Get("Coins")));
		GameSounds.instance.MainTheme();

		NativePlugin.instance.TurnImmersiveModeOn();
		NativePlugin.RegisterForNotifications();
		if (bool.Parse(DataBase.instance.Get("Notification")))
		{
			NativePlugin.instance.CancelNotification();
			NativePlugin.instance.ShowNotification(LocalizationText.GetText("push_body_gogame"), 172800, LocalizationText.GetText("push_title_gogame"),
			LocalizationText.GetText("push_body_gogame"));
		}
	}

	/// <summary>
	/// Starts a level: it resets all per-game state and derives the mode from the number, with -1
	/// to -4 free game, -5 to -8 against the bot, -9 to -12 two players and -21 moves. Other
	/// numbers keep the previous game_type.
	/// </summary>
	public void Request(int level)
	{
		replay_counter = 0;
		player_1_scores = 0;
		player_2_scores = 0;
		player_number = 1;
		start_first = true;
		start_second = true;
		finishedMoves = 0;
		GUIController.instance.SetNothing();
		current_level = level;
		game = true;
		GUIController.instance.FixBoard();

		if ((current_level < 0) && (current_level > -5))
			game_type = GameType.free_game;

		if ((current_level <= -5) && (current_level >= -8))
			game_type = GameType.bot_pvp;

		if ((current_level < -8) && (current_level >= -12))
			game_type = GameType.player_pvp;

		if (current_level == -21)
			game_type = GameType.moves;

		// Levels 1, 6, 11 and 16 clear the board and start intros 1 to 4 instead of calling
		// LoadGame.Load.
		if (level == 1)
		{
			GUIController.instance.HideBackButton();
			GUIController.instance.HideBackButton(1);
			LoadGame.instance.ClearLevel(false);
			Intro.instance.StartIntro(1);
			current_level = 1;
		}
		else if (level == 6)
		{
			GUIController.instance.HideBackButton();
			GUIController.instance.HideBackButton(1);
			LoadGame.instance.ClearLevel(false);
			Intro.instance.StartIntro(2);
			current_level = 6;
		}
		else if (level == 11)
		{
			GUIController.instance.HideBackButton();
			GUIController.instance.HideBackButton(1);
			LoadGame.instance.ClearLevel(false);
			Intro.instance.StartIntro(3);
			current_level = 11;
		}
		else if (level == 16)
		{
			GUIController.instance.HideBackButton();
			GUIController.instance.HideBackButton(1);
			LoadGame.instance.ClearLevel(false);
			Intro.instance.StartIntro(4);
			current_level = 16;
		}
		else
		{
			GUIController.instance.HideBackButton(1);

			// Load runs as a coroutine, so the board is built after this method returns; StartGame
			// gets the finished level.
			StartCoroutine(LoadGame.instance.Load(level, restart));
			current_level = level;
		}

		restart = false;
	}

	public void Restart()
	{
		restart = true;

		// A moves run must stop its timer, warning pulse and sound and restore the camera color
		// before anything else.
		if (level.game_type == GameType.moves)
		{
			iTween.StopByName(gameObject, "timer");
			iTween.StopByName(Camera.main.gameObject, "countdown");
			GameSounds.instance.StopTimer();
			playedCountdown = false;
			Camera.main.backgroundColor = new Color32(247, 242, 229, 255);
		}

		player_1_scores = 0;
		player_2_scores = 0;
		player_number = 1;
		// The moves mode is rerun through Request(-21), which resets finishedMoves and the other
		// run state.
		if (game_type != GameType.moves)
			StartCoroutine(LoadGame.instance.Load(current_level, false));
		else
		{
			Request(-21);
		}
		FindFirst();
		replay_counter++;
		// Equality means the achievement is reported once per streak, on exactly the tenth
		// restart.
		if (replay_counter == 10)
		{
			Achievements.instance.Report(AchievementType.Restarter);
		}
		start_first = true;
		start_second = true;
	}

	/// <summary>
	/// Advances to the next level, but entry to every fifth level needs coins. Example: from level
	/// 4, the next is bonus 1, which needs 1*5-1 = 4 coins; with 2 coins the window shows "2/4" and
	/// offers level 6.
	/// </summary>
	public void Next()
	{
		string list = DataBase.instance.Get("Level" + (current_level + 1));

		if ((current_level + 1) % 5 == 0)
		{
			int bonus_number = (current_level + 1) / 5;
			int required_coins = bonus_number * 5 - 1;
			int coins = int.Parse(DataBase.instance.Get("Coins"));
			if (coins >= required_coins)
			{
				Request(current_level + 1);
			}
			else
			{
				GUIController.instance.OpenBonusWindow(coins + "/" + required_coins, current_level + 2);
				iTween.MoveTo(GUIController.instance.gui_elems[4], iTween.Hash("x", 0, "time", 1, "islocal", true));
				Debug.Log("Вам необходимо собрать " + required_coins);
			}
		}
		else
		{
			// Past levels_count the complete menu is shown instead of loading another level.
			if (current_level < levels_count)
			{
				Request(current_level + 1);
			}
			else
			{
				GUIController.instance.ShowCompliteMenu();
			}
		}
	}

	/// <summary>
	/// Called with the built Level; it counts active cells into level_size, resets the step and
	/// turn state, finds start cells and shows the HUD.
	/// </summary>
	public void StartGame(Level level, bool withoutBack = false)
	{
		this.level = level;
		levelLabel.text = level.number.ToString();

		GameSounds.instance.SmoothStopMusic();

		game_type = level.game_type;
		level_size = 0;
		for (byte i = 0; i < level.size_i; i++)
			for (byte j = 0; j < level.size_j; j++)
				if (level.matrix[i, j].active) level_size++;
		// A continuing moves run keeps steps_now from earlier boards, so the step budget covers
		// the whole run.
		if (finishedMoves == 0)
		{
			steps_now = 0;
		}
		else
		{
			player_number = 1;
			start_first = true;
		}
		steps_available = level.steps;
		game_mode = level.game_mode;
		current_value = 7;

		if (level.game_type != GameType.moves)
			GUIController.instance.Change_Steps(steps_now, steps_available);
		// Start cells must be found before the first Click, which reads start_pixel and
		// second_start_pixel.
		FindFirst();
		start_first = true;
		start_second = true;
		if (level.game_type == GameType.bot_pvp || level.game_type == GameType.player_pvp)
		{
			Task.instance.label.text = LocalizationText.GetText("player1");
		}

		AdmobController.instance.ShowBanner();

		// Level -20 and callers passing withoutBack skip the back button and the step counter
		// slide-in.
		if (!withoutBack && level.number != -20)
		{
			Invoke("ShowBack", 1f);
			step_counter_label.transform.localPosition = new Vector3(0, 1, 0);
			iTween.MoveTo(step_counter_label, iTween.Hash("x", 0, "y", 0, "time", 1, "islocal", true));
			GUIController.instance.BackButtonCollider(true);
		}
	}

	void ShowBack()
	{
		GUIController.instance.ShowBackButton();
		GUIController.instance.method = "Pause";
		GUIController.instance.ReloadButton(true);
	}

	/// <summary>
	/// Locates the cell flagged as start, and in duel modes also the second player's start cell.
	/// </summary>
	void FindFirst()
	{
		for (byte i = 0; i < level.size_i; i++)
		{
			for (byte j = 0; j < level.size_j; j++)
			{
				if (level.matrix[i, j].start)
				{
					start_pixel = level.matrix[i, j].pixel;
					break;
				}
			}
		}

		if (game_type == GameType.bot_pvp || game_type == GameType.player_pvp)
		{
			for (byte i = 0; i < level.size_i; i++)
			{
				for (byte j = 0; j < level.size_j; j++)
				{
					if (level.matrix[i, j].second_player_start)
					{
						second_start_pixel = level.matrix[i, j].pixel;
						break;
					}
				}
			}
		}
	}

	void Losing()
	{
		Debug.Log("Loosing");
		GUIController.instance.Failure(false);
		GameSounds.instance.Lose();
	}

	/// <summary>
	/// Puts steps_now three below the budget, so three picks remain; with 20 available it becomes
	/// 17.
	/// </summary>
	public void DONATE_ReturnToGame()
	{
		short steps = 3;

		steps_now = (short)(steps_available - steps);

		GUIController.instance.Change_Steps(steps_now, steps_available);
	}
	/// <summary>
	/// Rates a win: using every step gives 1 star, one spare gives 2, more spare gives 3. With 10
	/// available, 10, 9 and 8 used give 1, 2 and 3.
	/// </summary>
	byte AchieveStars(short available, short used)
	{
		if (used == available)
		{
			return 1;
		} else if (used == (available - 1))
		{
			return 2;
		} else
		{
			return 3;
		}
	}
	void Victory()
	{
		// Level -20 only plays a sound; no records, result screens or achievements follow.
		if (level.number == -20)
		{
			GameSounds.instance.SuccessTask();
			return;
		}

		if (game_type == GameType.normal)
		{
			MyAnalitics.instance.StepsSendVictory(level.number, steps_now);
			// In the level record, character 0 becomes '2' on a win, character 1 flips from '0' to
			// '1' when a coin is awarded, and character 2 keeps the best star count.
			string list = DataBase.instance.Get("Level" + current_level);
			System.Text.StringBuilder sb = new System.Text.StringBuilder(list);
			short achieved_stars = AchieveStars(steps_available, steps_now);
			sb[0] = '2';
			short db_stars = short.Parse(sb[2].ToString());
			if (achieved_stars > db_stars)
			{
				sb[2] = char.Parse(achieved_stars.ToString());
			}
			bool task = false;
			// The task is met if the steps bonus was done within task_steps, or if for the color
			// bonus any active cell shows victory_color.
			if (level.bonus == "steps")
			{
				if (level.task_steps >= steps_now)
				{
					task = true;
				}
			}
			else
				if (level.bonus == "color")
			{
				for (int i = 0; i < level.size_i; i++)
				{
					for (int j = 0; j < level.size_j; j++)
					{
						if (level.matrix[i, j].active && (Colors.instance.ColorById(level.matrix[i, j].value) == level.victory_color))
						{
							task = true;
							break;
						}
					}
				}
			}
			bool achieveCoin = false;
			// A coin can be earned only while character 1 is '0'. achieveCoin is true whenever it
			// was '0', even if the task failed, so the task sound needs both flags.
			if (list[1] == '0')
			{
				if (task)
				{
					sb[1] = '1';
					int coins = int.Parse(DataBase.instance.Get("Coins"));
					coins++;
					DataBase.instance.Set("Coins", coins.ToString());
					GUIController.instance.SetBonusStars(coins);
					// Equality reports the achievement once, when the fourth coin is collected.
					if (coins == 4)
					{
						Achievements.instance.Report(AchievementType.Unlocked);
					}
				}
				achieveCoin = true;
			}
			if (task && achieveCoin)
				GameSounds.instance.SuccessTask();
			else
				GameSounds.instance.Success();

			DataBase.instance.Set("Level" + current_level, sb.ToString());

			

			if (current_level < levels_count)
			{
				// Winning the level before a bonus level opens the one after it, current_level +
				// 2, unless the bonus level is the last level.
				if ((current_level + 1) % 5 != 0)
				{
					System.Text.StringBuilder sbNextLevel = new System.Text.StringBuilder(DataBase.instance.Get("Level" + (current_level + 1)));
					// Only '0' is raised to '1', so a record that is already higher keeps its
					// value.
					if (sbNextLevel[0] == '0')
					{
						sbNextLevel[0] = '1';
					}
					DataBase.instance.Set("Level" + (current_level + 1), sbNextLevel.ToString());
				}
				else
				{
					if (current_level + 1 != levels_count)
					{
						System.Text.StringBuilder sbNextBonusLevel = new System.Text.StringBuilder(DataBase.instance.Get("Level" + (current_level + 2)));
						if (sbNextBonusLevel[0] == '0')
						{
							sbNextBonusLevel[0] = '1';
						}
						DataBase.instance.Set("Level" + (current_level + 2), sbNextBonusLevel.ToString());
					}
				}
			}

			// After a bonus level, every fifth, results wait for FinalAnimation; other levels show
			// them at once.
			if (current_level % 5 != 0)
				WaitForBonus(achieved_stars, task, steps_now, achieveCoin);
			else
				StartCoroutine(FinalAnimation(current_level, achieved_stars, task, steps_now, achieveCoin));

			if (achieveCoin && task)
			{
				Achievements.instance.Report(AchievementType.NiceWork);
			}
		}

		if (game_type == GameType.free_game)
		{
			GUIController.instance.SuccessAdditionalModes(steps_now, GameType.free_game);
			GameSounds.instance.Success();
			MyAnalitics.instance.StepsSendVictory(level.number, steps_now);
		}

		if (game_type == GameType.bot_pvp)
		{
			// A tie against the bot counts as a failure; player 1 must score strictly more.
			if (player_1_scores > player_2_scores)
			{
				GUIController.instance.SuccessAdditionalModes(0, GameType.bot_pvp, player_1_scores + "/" + player_2_scores, "1");
				Achievements.instance.Report(AchievementType.Imsmarter);
				GameSounds.instance.Success();
				MyAnalitics.instance.StepsSendVictory(level.number, steps_now);
			}
			else
			{
				GUIController.instance.Failure(true);
				GameSounds.instance.Lose();
				MyAnalitics.instance.StepsSendLose(level.number, replay_counter);
			}
		}

		if (game_type == GameType.player_pvp)
		{
			Achievements.instance.Report(AchievementType.Duel);
			// On a tie the result names player 2 as winner.
			GUIController.instance.SuccessAdditionalModes(0, GameType.player_pvp, player_1_scores + "/" + player_2_scores, (player_2_scores >= player_1_scores) ? "2" : "1");
			GameSounds.instance.Success();
			MyAnalitics.instance.StepsSendVictory(level.number, replay_counter);
		}

		if (game_type == GameType.moves)
		{
			finishedMoves++;
			if (finishedMoves >= 15)
			{
				Achievements.instance.Report(AchievementType.Bestofthebest);
			}
				// Each cleared board in the moves mode is replaced without leaving the run.
				RegenerateFieldForMoves();
		}

		int bonusCount = 0;
		// Counts bonus levels whose record starts with '2' and reports only the highest tier
		// reached, 15, 5 or 1.
		for (int i = 5; i <= instance.levels_count; i += 5)
		{
			string listBCount = DataBase.instance.Get("Level" + i);
			if (listBCount[0] == '2')
			{
				bonusCount++;
			}
		}
		print("Count bonus " + bonusCount);
		if (bonusCount >= 15) Achievements.instance.Report(AchievementType.bonus15);
		else if (bonusCount >= 5) Achievements.instance.Report(AchievementType.bonus5);
		else if (bonusCount >= 1) Achievements.instance.Report(AchievementType.bonus1);


		Debug.Log("Victoty");
	}

	void RegenerateFieldForMoves()
	{
		// When the whole step budget has been used, the run ends with its cleared-board count
		// instead of a new board.
		if (steps_now == steps_available)
		{
			GUIController.instance.SuccessAdditionalModes((short)finishedMoves, game_type);
			GameSounds.instance.SuccessTask();
			return;
		}

		Transform buttonsParent = GUIController.instance.color_buttons;
		GameObject gui_board = GUIController.instance.gui_elems[1];

		tempParent = Instantiate(dummy) as GameObject;

		// Children are collected first because reparenting while indexing would shift the
		// remaining child indices of gui_board.
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < gui_board.transform.childCount; i++)
		{
			children.Add(gui_board.transform.GetChild(i));
		}

		foreach (Transform child in children)
		{
			child.parent = tempParent.transform;
		}

		MoveOld();


		// The new board is drawn at once while the old one slides away in its container.
		level = LoadGame.instance.MovesLevel();
		Board.instance.DrawBoard(level, true);
		GameSounds.instance.Success();
	}

	void MoveOld()
	{
		// Slides the old board left over 0.4 seconds, then DeleteOld removes it.
		iTween.MoveTo(tempParent, iTween.Hash("x", -10, "time", 0.4f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "DeleteOld", "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Destroys every object moved into tempParent, then the container itself.
	/// </summary>
	void DeleteOld()
	{
		for (int i = 0; i < tempParent.transform.childCount; ++i)
		{
			Destroy(tempParent.transform.GetChild(i).gameObject);
		}
		Destroy(tempParent);
	}


	/// <summary>
	/// Stores the results, hides the controls and slides GUI panels off, then after half a second
	/// stops cell tweens and fades active cells back to their start colors. The next button appears
	/// one second later.
	/// </summary>
	IEnumerator FinalAnimation(int current_level, short stars, bool task, short steps, bool need_task)
	{
		after_current_level = current_level;
		after_stars = stars;
		after_task = task;
		after_steps = steps;
		after_need_task = need_task;

		GUIController.instance.HideBackButton();
		GUIController.instance.HideBackButton(1);
		GUIController.instance.ReloadButton(false);
		iTween.MoveTo(GUIController.instance.gui_elems[2], iTween.Hash("x", -10, "time", GUIController.instance.speed, "islocal", true));
		iTween.MoveTo(GUIController.instance.gui_elems[3], iTween.Hash("x", -10, "time", GUIController.instance.speed, "islocal", true));

		iTween.MoveTo(GUIController.instance.gui_elems[10], iTween.Hash("x", -10, "time", GUIController.instance.speed, "islocal", true));

		yield return new WaitForSeconds(.5f);

		for (int i = 0; i < level.size_i; ++i)
		{
			for (int j = 0; j < level.size_j; ++j)
			{
				// Stopping every cell's tweens first keeps earlier animations from fighting the
				// fade below.
				iTween.Stop(level.matrix[i, j].pixel.colored_sprite.gameObject);
			}
		}
		Invoke("ShowNextButton", 1f);

		for (int i = 0; i < level.size_i; ++i)
		{
			for (int j = 0; j < level.size_j; ++j)
			{
				if (level.matrix[i, j].active)
				{
					print(level.matrix[i, j].start_color.ToString());
					iTween.ColorTo(level.matrix[i, j].pixel.colored_sprite.gameObject, iTween.Hash("color", level.matrix[i, j].start_color, "time", 1));
				}
			}
		}
	}
	void ShowNextButton()
	{
		GUIController.instance.ShowNextAfterAnimationButton();
	}

	/// <summary>
	/// Called from the button shown after FinalAnimation; it replays the stored results into
	/// WaitForBonus.
	/// </summary>
	public void AfterAnimationButton()
	{
		WaitForBonus(after_stars, after_task, after_steps, after_need_task);
	}

	void WaitForBonus(short stars, bool task, short steps, bool need_task)
	{
		GUIController.instance.Success(steps_now, task, need_task);
		Success.instance.Stats(stars, task);
	}

	/// <summary>
	/// Recursive depth-first flood: a neighbor joins when it is active, has the picked value and is
	/// owned by neither player, and the search then continues from it. Neighbors depend on
	/// game_mode: square uses the four sides, circle all eight, hexagon six and rhomb four
	/// diagonals.
	/// </summary>
	void FindPixels(Pixel pixel, byte value, bool two_player = false, int player = 1)
	{
		byte i = pixel.i;
		byte j = pixel.j;

		if (game_mode == Mode.square)
		{
			Pixel[] list = new Pixel[4];
			if (i > 0) list[0] = level.matrix[pixel.i - 1, pixel.j].pixel;
			if (i < level.size_i - 1) list[1] = level.matrix[pixel.i + 1, pixel.j].pixel;
			if (j > 0) list[2] = level.matrix[pixel.i, pixel.j - 1].pixel;
			if (j < level.size_j - 1) list[3] = level.matrix[pixel.i, pixel.j + 1].pixel;

			for (byte k = 0; k < 4; k++)
			{
				// A single-player game and player 1 in a duel share this branch; only player 2
				// marks cells with the second-player flag.
				if (!two_player || (two_player && player == 1))
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel == false) && (list[k].info.checked_pixel_second == false))
						{
							list[k].SetValue(value);
							FindPixels(list[k], value);
						}
					}
				} else
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel_second == false) && (list[k].info.checked_pixel == false))
						{
							list[k].SetValue(value, true, 2);
							FindPixels(list[k], value, true, 2);
						}
					}
				}
			}
		}

		if (game_mode == Mode.circle)
		{
			Pixel[] list = new Pixel[8];
			if (i > 0)
			{
				list[0] = level.matrix[pixel.i - 1, pixel.j].pixel;
				if (j > 0) list[1] = level.matrix[pixel.i - 1, pixel.j - 1].pixel;
				if (j < level.size_j - 1) list[2] = level.matrix[pixel.i - 1, pixel.j + 1].pixel;
			}
			if (i < level.size_i - 1)
			{
				list[3] = level.matrix[pixel.i + 1, pixel.j].pixel;
				if (j > 0) list[4] = level.matrix[pixel.i + 1, pixel.j - 1].pixel;
				if (j < level.size_j - 1) list[5] = level.matrix[pixel.i + 1, pixel.j + 1].pixel;
			}

			if (j > 0) list[6] = level.matrix[pixel.i, pixel.j - 1].pixel;
			if (j < level.size_j - 1) list[7] = level.matrix[pixel.i, pixel.j + 1].pixel;
			for (byte k = 0; k < 8; k++)
			{
				if (!two_player || (two_player && player == 1))
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel == false) && (list[k].info.checked_pixel_second == false))
						{
							list[k].SetValue(value);
							FindPixels(list[k], value);
						}
					}
				}
				else
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel_second == false) && (list[k].info.checked_pixel == false))
						{
							list[k].SetValue(value, true, 2);
							FindPixels(list[k], value, true, 2);
						}
					}
				}
			}
		}

		if (game_mode == Mode.hexagon)
		{
			Pixel[] list = new Pixel[6];
			if (i > 0) list[0] = level.matrix[pixel.i - 1, pixel.j].pixel;
			if (i < level.size_i - 1) list[1] = level.matrix[pixel.i + 1, pixel.j].pixel;
			// Hexagon neighbors shift by column parity. Odd cell (2,3) reaches (1,3), (3,3),
			// (2,2), (2,4), (3,2) and (3,4), while even columns use the row above.
			if (j % 2 == 0)
			{
				if ((i > 0) && (j > 0)) list[2] = level.matrix[pixel.i - 1, pixel.j - 1].pixel;
				if ((i > 0) && (j < level.size_j - 1)) list[3] = level.matrix[pixel.i - 1, pixel.j + 1].pixel;
				if ((i <= level.size_i - 1) && (j > 0)) list[4] = level.matrix[pixel.i, pixel.j - 1].pixel;
				if ((i <= level.size_i - 1) && (j < level.size_j - 1)) list[5] = level.matrix[pixel.i, pixel.j + 1].pixel;
			}
			else
			{
				if ((i >= 0) && (j > 0)) list[2] = level.matrix[pixel.i, pixel.j - 1].pixel;
				if ((i >= 0) && (j < level.size_j - 1)) list[3] = level.matrix[pixel.i, pixel.j + 1].pixel;
				if ((i < level.size_i - 1) && (j >= 0)) list[4] = level.matrix[pixel.i + 1, pixel.j - 1].pixel;
				if ((i < level.size_i - 1) && (j < level.size_j - 1)) list[5] = level.matrix[pixel.i + 1, pixel.j + 1].pixel;
			}

			for (byte k = 0; k < 6; k++)
			{
				if (!two_player || (two_player && player == 1))
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel == false) && (list[k].info.checked_pixel_second == false))
						{
							list[k].SetValue(value);
							FindPixels(list[k], value);
						}
					}
				}
				else
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel_second == false) && (list[k].info.checked_pixel == false))
						{
							list[k].SetValue(value, true, 2);
							FindPixels(list[k], value, true, 2);
						}
					}
				}
			}
		}
		if (game_mode == Mode.rhomb)
		{
			Pixel[] list = new Pixel[4];

			// Rhomb uses the same parity offsets as the hexagon but without the cells directly
			// above and below.
			if (j % 2 == 0)
			{
				if ((i > 0) && (j > 0)) list[0] = level.matrix[pixel.i - 1, pixel.j - 1].pixel;
				if ((i > 0) && (j < level.size_j - 1)) list[1] = level.matrix[pixel.i - 1, pixel.j + 1].pixel;
				if ((i <= level.size_i - 1) && (j > 0)) list[2] = level.matrix[pixel.i, pixel.j - 1].pixel;
				if ((i <= level.size_i - 1) && (j < level.size_j - 1)) list[3] = level.matrix[pixel.i, pixel.j + 1].pixel;
			}
			else
			{
				if ((i >= 0) && (j > 0)) list[0] = level.matrix[pixel.i, pixel.j - 1].pixel;
				if ((i >= 0) && (j < level.size_j - 1)) list[1] = level.matrix[pixel.i, pixel.j + 1].pixel;
				if ((i < level.size_i - 1) && (j >= 0)) list[2] = level.matrix[pixel.i + 1, pixel.j - 1].pixel;
				if ((i < level.size_i - 1) && (j < level.size_j - 1)) list[3] = level.matrix[pixel.i + 1, pixel.j + 1].pixel;
			}

			for (byte k = 0; k < 4; k++)
			{
				if (!two_player || (two_player && player == 1))
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel == false) && (list[k].info.checked_pixel_second == false))
						{
							list[k].SetValue(value);
							FindPixels(list[k], value);
						}
					}
				}
				else
				{
					if ((list[k] != null) && (list[k].info.active))
					{
						if ((list[k].info.value == value) && (list[k].info.checked_pixel_second == false) && (list[k].info.checked_pixel == false))
						{
							list[k].SetValue(value, true, 2);
							FindPixels(list[k], value, true, 2);
						}
					}
				}
			}
		}
	}
}
