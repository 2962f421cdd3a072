using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The bot of the battle mode. It plays player 2: it takes the colour on the bar that adds the
/// most cells to its region and presses that button, so the move runs like a tap.
/// </summary>
public class AI : MonoBehaviour
{
	public static AI instance { get; private set; }

	void Awake()
	{
		instance = this;
	}

	public IEnumerator MakeStep(Mode mode)
	{
		Level level = GameController.instance.level;
		yield return new WaitForSeconds(0.5f);

		// The match may have ended or been left during the pause.
		GameController game = GameController.instance;
		if (game.player_number != 2 || game.level != level || level.game_type != GameType.bot_pvp)
			yield break;

		ColorButton best = null;
		int best_count = -1;
		foreach (ColorButtonInfo slot in GUIController.instance.color_buttons_array)
		{
			if (slot == null || slot.button == null) continue;
			int count = Count(level, mode, slot.id);
			if (count > best_count)
			{
				best = slot.button;
				best_count = count;
			}
		}

		if (best != null)
		{
			print("AI: " + Colors.instance.ColorById(best.id) + " +" + best_count);
			best.Click();
		}
	}

	/// <summary>
	/// Cells that value would add to player 2's region: a flood over active cells of that value
	/// owned by neither player, from the second start cell before the first move, else from every
	/// cell of the region.
	/// </summary>
	int Count(Level level, Mode mode, byte value)
	{
		bool[,] seen = new bool[level.size_i, level.size_j];
		Stack<int[]> stack = new Stack<int[]>();
		if (GameController.instance.start_second)
		{
			Pixel start = GameController.instance.second_start_pixel;
			stack.Push(new int[] { start.i, start.j });
			seen[start.i, start.j] = true;
		}
		else
		{
			for (int i = 0; i < level.size_i; i++)
				for (int j = 0; j < level.size_j; j++)
					if (level.matrix[i, j] != null && level.matrix[i, j].checked_pixel_second)
					{
						stack.Push(new int[] { i, j });
						seen[i, j] = true;
					}
		}

		int count = 0;
		while (stack.Count > 0)
		{
			int[] cell = stack.Pop();
			foreach (int[] n in Neighbours(level, mode, cell[0], cell[1]))
			{
				if (seen[n[0], n[1]]) continue;
				Info info = level.matrix[n[0], n[1]];
				if (info == null || !info.active || info.value != value || info.checked_pixel || info.checked_pixel_second) continue;
				seen[n[0], n[1]] = true;
				count++;
				stack.Push(n);
			}
		}
		return count;
	}

	/// <summary>
	/// The same neighbours as GameController.FindPixels for each mode.
	/// </summary>
	List<int[]> Neighbours(Level level, Mode mode, int i, int j)
	{
		List<int[]> list = new List<int[]>();
		int last_i = level.size_i - 1, last_j = level.size_j - 1;
		bool up = i > 0, down = i < last_i, left = j > 0, right = j < last_j;

		if (mode == Mode.square || mode == Mode.circle || mode == Mode.hexagon)
		{
			if (up) list.Add(new int[] { i - 1, j });
			if (down) list.Add(new int[] { i + 1, j });
		}
		if (mode == Mode.square || mode == Mode.circle)
		{
			if (left) list.Add(new int[] { i, j - 1 });
			if (right) list.Add(new int[] { i, j + 1 });
		}
		if (mode == Mode.circle)
		{
			if (up && left) list.Add(new int[] { i - 1, j - 1 });
			if (up && right) list.Add(new int[] { i - 1, j + 1 });
			if (down && left) list.Add(new int[] { i + 1, j - 1 });
			if (down && right) list.Add(new int[] { i + 1, j + 1 });
		}
		if (mode == Mode.hexagon || mode == Mode.rhomb)
		{
			// Even columns reach up to row i-1, odd columns down to row i+1.
			if (left) list.Add(new int[] { i, j - 1 });
			if (right) list.Add(new int[] { i, j + 1 });
			if (j % 2 == 0)
			{
				if (up && left) list.Add(new int[] { i - 1, j - 1 });
				if (up && right) list.Add(new int[] { i - 1, j + 1 });
			}
			else
			{
				if (down && left) list.Add(new int[] { i + 1, j - 1 });
				if (down && right) list.Add(new int[] { i + 1, j + 1 });
			}
		}
		return list;
	}
}
