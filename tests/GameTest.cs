// Shared start of every test: a cleared engine, a fresh scene built by the start's own Scene code,
// the remote settings server on loopback (an empty folder = offline; online: true serves stubs/remote).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static readonly CultureInfo culture = CultureInfo.CurrentCulture;
	static readonly string offline_folder = Directory.CreateTempSubdirectory("remote-offline").FullName;
	static RemoteFileServer offline_server, online_server;

	public static string RepoFile(string relative)
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (dir != null && !File.Exists(Path.Combine(dir.FullName, "README.md"))) dir = dir.Parent;
		// built outside the repository (--artifacts-path): the repository of this source file
		if (dir == null) dir = new FileInfo(SourceFile()).Directory.Parent;
		return Path.Combine(dir.FullName, relative);
	}

	static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

	/// <summary>Clears the engine and builds the scene; runs the first seconds of frames.</summary>
	protected void Start(string scene = "Game", bool online = false, int seed = 1, float seconds = 2f)
	{
		if (offline_server == null) offline_server = new RemoteFileServer(offline_folder);
		if (online && online_server == null) online_server = new RemoteFileServer(RepoFile("stubs/remote"));
		Environment.SetEnvironmentVariable("http_proxy", (online ? online_server : offline_server).ProxyUrl);
		Engine.Clear();
		LocalizationText._content = null; // static texts: a new start reads them again
		UnityEngine.Random.InitState(seed);
		Scene.Build(scene);
		Engine.Run(seconds);
	}

	/// <summary>A later start on the save the last one left (the game closed and opened again).</summary>
	protected void Restart(bool online = false)
	{
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		PlayerPrefs.FilePath = file;
		PlayerPrefs.Save();
		Action load = () => PlayerPrefs.FilePath = file;
		Engine.Cleared += load;
		try { Start(online: online); }
		finally { Engine.Cleared -= load; PlayerPrefs.FilePath = null; File.Delete(file); }
	}

	/// <summary>What a scene button does: sends the message to the named object, then runs frames.</summary>
	protected static void Send(string target, string method, object arg = null, float seconds = 1f)
	{
		Scene.Find(target).SendMessage(method, arg);
		Engine.Run(seconds);
	}

	protected static void Tap(string name, float seconds = 1f)
	{
		Engine.Tap(Scene.Find(name));
		Engine.Run(seconds);
	}

	protected static readonly string[] ColourNames = { "Yellow", "Blue", "Violet", "Green", "Orange", "Red" };

	/// <summary>The cells colour v would add to the player's region (the flood the game runs).</summary>
	protected static int Gain(byte v, int player = 1)
	{
		GameController game = GameController.instance;
		Level l = game.level;
		var seen = new bool[l.size_i, l.size_j];
		var stack = new Stack<(int, int)>();
		for (int i = 0; i < l.size_i; i++)
			for (int j = 0; j < l.size_j; j++)
			{
				Info c = l.matrix[i, j];
				bool own = player == 1 ? c.checked_pixel || (game.start_first && c.start)
					: c.checked_pixel_second || (game.start_second && c.second_player_start);
				if (own) { seen[i, j] = true; stack.Push((i, j)); }
			}
		int count = 0;
		while (stack.Count > 0)
		{
			var (i, j) = stack.Pop();
			foreach (var (a, b) in Near(l.game_mode, i, j))
			{
				if (a < 0 || b < 0 || a >= l.size_i || b >= l.size_j || seen[a, b]) continue;
				Info c = l.matrix[a, b];
				if (!c.active || c.value != v || c.checked_pixel || c.checked_pixel_second) continue;
				seen[a, b] = true;
				count++;
				stack.Push((a, b));
			}
		}
		return count;
	}

	/// <summary>The neighbours of cell (i, j) in a board of that mode.</summary>
	static IEnumerable<(int, int)> Near(Mode m, int i, int j)
	{
		var d = new List<(int, int)> { (0, -1), (0, 1) };
		if (m != Mode.rhomb) d.AddRange(new[] { (-1, 0), (1, 0) });
		if (m == Mode.circle) d.AddRange(new[] { (-1, -1), (-1, 1), (1, -1), (1, 1) });
		if (m == Mode.hexagon || m == Mode.rhomb)
		{
			int di = j % 2 == 0 ? -1 : 1;
			d.AddRange(new[] { (di, -1), (di, 1) });
		}
		return d.Select(o => (i + o.Item1, j + o.Item2));
	}

	/// <summary>The colour on the bar that adds most (or fewest) cells to the player's region.</summary>
	protected static byte Choose(int player = 1, bool best = true)
	{
		var onBar = Enumerable.Range(0, 6).Where(v => Scene.Find(ColourNames[v]) != null).Select(v => (byte)v);
		return best ? onBar.OrderByDescending(v => Gain(v, player)).First() : onBar.OrderBy(v => Gain(v, player)).First();
	}

	/// <summary>Taps, each time, the colour that makes the region largest, until the board is full.</summary>
	protected static int Win()
	{
		var lv = GameController.instance.level;
		int taps = 0;
		while (lv.matrix.Cast<Info>().Any(c => c != null && c.active && !c.checked_pixel) && taps < 40)
		{
			Tap(ColourNames[Choose()], 0.3f);
			taps++;
		}
		Engine.Run(2.5f);
		return taps;
	}

	protected static Vector3 At(string name) => Scene.Find(name).transform.localPosition;

	protected static bool Logged(string text) => Engine.Log.Any(l => l.Contains(text));

	/// <summary>A device culture that writes decimals with a comma and groups with a point ("1.000,5").</summary>
	protected static void CommaDecimals()
	{
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
	}

	public virtual void Dispose()
	{
		CultureInfo.CurrentCulture = culture;
		Assert.Empty(Engine.Exceptions);
	}
}
