// The start: builds the scene named by the first argument ("Game" or "Editor"), runs it, and reads
// typed commands from standard input, one a line, printing the new log lines after each.
//
//   dotnet run --project example -- Game [--remote DIR]
//
// Commands:
//   tap NAME            tap the object (its first tk2dUIItem gets the click)
//   shift-tap NAME      the same with LeftShift held
//   hover NAME          hover over the object for one frame, then out
//   send OBJECT METHOD [ARG]   GameObject.SendMessage (what a scene button does); ARG is an int,
//                       a float, true/false, or else a string
//   key escape          press a key for one frame (any KeyCode name)
//   drag X1 X2          drag the mouse across the screen between two x positions
//   gui LABEL           press the OnGUI button with that label
//   field N TEXT        set the text of the Nth OnGUI text area (0-based)
//   pick R G B          pick a colour in the scene's ColorPicker (0-255 ints or 0-1 floats)
//   wait SECONDS        run frames for that long
//   show                the board as rows of colour initials, then every non-empty label
//   quit                end (so does the end of input, or the game asking to quit)
// After every input command (tap, send, key, drag, gui, field, pick, ...) one second of frames is
// run so that tweens, Invokes and coroutines started by it have their results.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>Seconds of frames run after each input command.</summary>
	const float AfterCommand = 1f;

	static int printed;

	public static int Main(string[] args)
	{
		string sceneName = "Game";
		string remote = null;
		for (int k = 0; k < args.Length; k++)
		{
			if (args[k] == "--remote" && k + 1 < args.Length) remote = args[++k];
			else if (args[k] == "Game" || args[k] == "Editor") sceneName = args[k];
			else
			{
				Console.WriteLine("usage: Example [Game|Editor] [--remote DIR]");
				return 2;
			}
		}

		Screen.width = 640;
		Screen.height = 1136;
		PlayerPrefs.FilePath = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");

		RemoteFileServer server = null;
		try
		{
			if (remote != null)
			{
				server = new RemoteFileServer(remote);
				Environment.SetEnvironmentVariable("http_proxy", server.ProxyUrl);
				Environment.SetEnvironmentVariable("HTTP_PROXY", server.ProxyUrl);
				Console.WriteLine("remote: serving " + remote + " through " + server.ProxyUrl);
			}

			Scene.Build(sceneName);
			Console.WriteLine("scene " + Scene.Name + " built");
			Engine.Run(2f);
			Flush();

			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				bool go_on;
				try
				{
					go_on = Execute(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
					go_on = true;
				}
				Flush();
				if (!go_on) break;
			}
			if (Engine.QuitRequested) Console.WriteLine("(the game quit)");
		}
		finally
		{
			if (server != null) server.Dispose();
		}
		// PlayerPrefs are written to PlayerPrefs.json on every change while FilePath is set; this
		// last save is only a safeguard.
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Prints the log lines added since the last call.</summary>
	static void Flush()
	{
		var log = Engine.Log;
		if (printed > log.Count) printed = 0;
		for (; printed < log.Count; printed++) Console.WriteLine(log[printed]);
	}

	static GameObject Need(string name)
	{
		var go = Scene.Find(name);
		if (go == null) Console.WriteLine("error: no object named \"" + name + "\"");
		return go;
	}

	/// <summary>Runs one command; false ends the program.</summary>
	static bool Execute(string line)
	{
		string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		string command = parts[0].ToLowerInvariant();
		string rest = parts.Length > 1 ? line.Substring(line.IndexOf(parts[1], parts[0].Length, StringComparison.Ordinal)) : string.Empty;

		switch (command)
		{
			case "tap":
			case "shift-tap":
			{
				if (parts.Length < 2) return Usage("tap NAME");
				var go = Need(rest);
				if (go == null) return true;
				if (Scene.ClickableItem(go) == null)
					Console.WriteLine("note: \"" + rest + "\" has nothing to click now (inactive, or its collider is off)");
				Engine.Tap(go, command == "shift-tap");
				Engine.Run(AfterCommand);
				return true;
			}
			case "hover":
			{
				if (parts.Length < 2) return Usage("hover NAME");
				var go = Need(rest);
				if (go == null) return true;
				Engine.Hover(go, true);
				Engine.Step();
				Engine.Hover(go, false);
				return true;
			}
			case "send":
			{
				if (parts.Length < 3) return Usage("send OBJECT METHOD [ARG]");
				var go = Need(parts[1]);
				if (go == null) return true;
				if (!HasMethod(go, parts[2]))
					Console.WriteLine("note: no component on \"" + parts[1] + "\" has a method named " + parts[2]);
				if (parts.Length == 3) go.SendMessage(parts[2]);
				else
				{
					string argText = line.Substring(line.IndexOf(parts[3], line.IndexOf(parts[2], StringComparison.Ordinal) + parts[2].Length, StringComparison.Ordinal));
					go.SendMessage(parts[2], ParseArg(argText));
				}
				Engine.Run(AfterCommand);
				return true;
			}
			case "key":
			{
				if (parts.Length < 2) return Usage("key escape");
				KeyCode key;
				if (!Enum.TryParse(parts[1], true, out key))
				{
					Console.WriteLine("error: unknown key \"" + parts[1] + "\"");
					return true;
				}
				Engine.PressKey(key);
				Engine.Run(AfterCommand);
				return true;
			}
			case "drag":
			{
				float x1, x2;
				if (parts.Length < 3 || !TryFloat(parts[1], out x1) || !TryFloat(parts[2], out x2)) return Usage("drag X1 X2");
				Engine.Drag(x1, x2);
				Engine.Run(AfterCommand);
				return true;
			}
			case "gui":
			{
				if (parts.Length < 2) return Usage("gui LABEL");
				if (!Engine.PressButton(rest)) Console.WriteLine("error: no GUI button labelled \"" + rest + "\"");
				Engine.Run(AfterCommand);
				return true;
			}
			case "field":
			{
				int n;
				if (parts.Length < 2 || !int.TryParse(parts[1], out n)) return Usage("field N TEXT");
				string text = parts.Length > 2 ? line.Substring(line.IndexOf(parts[2], line.IndexOf(parts[1], parts[0].Length, StringComparison.Ordinal) + parts[1].Length, StringComparison.Ordinal)) : string.Empty;
				Engine.SetTextArea(n, text);
				Engine.Run(AfterCommand);
				return true;
			}
			case "pick":
			{
				float r, g, b;
				if (parts.Length < 4 || !TryFloat(parts[1], out r) || !TryFloat(parts[2], out g) || !TryFloat(parts[3], out b)) return Usage("pick R G B");
				if (r > 1 || g > 1 || b > 1) { r /= 255f; g /= 255f; b /= 255f; }
				ColorPicker picker = null;
				foreach (var go in Engine.Objects)
				{
					picker = go.GetComponent<ColorPicker>();
					if (picker != null) break;
				}
				if (picker == null)
				{
					Console.WriteLine("error: this scene has no ColorPicker");
					return true;
				}
				picker.Pick(new Color(r, g, b, 1f));
				Engine.Run(AfterCommand);
				return true;
			}
			case "wait":
			{
				float seconds;
				if (parts.Length < 2 || !TryFloat(parts[1], out seconds) || seconds < 0) return Usage("wait SECONDS");
				Engine.Run(seconds);
				return true;
			}
			case "show":
				Flush();
				Console.Write(Scene.Show());
				return true;
			case "quit":
			case "exit":
				return false;
			case "help":
				Console.WriteLine("commands: tap NAME | shift-tap NAME | hover NAME | send OBJECT METHOD [ARG] | key escape | drag X1 X2 | gui LABEL | field N TEXT | pick R G B | wait SECONDS | show | quit");
				return true;
			default:
				Console.WriteLine("error: unknown command \"" + parts[0] + "\" (try help)");
				return true;
		}
	}

	/// <summary>Whether any MonoBehaviour on go has a method of that name (any visibility).</summary>
	static bool HasMethod(GameObject go, string method)
	{
		const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		foreach (var mb in go.GetComponents<MonoBehaviour>())
			for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(flags | System.Reflection.BindingFlags.DeclaredOnly))
					if (m.Name == method) return true;
		return false;
	}

	static bool Usage(string usage)
	{
		Console.WriteLine("error: usage: " + usage);
		return true;
	}

	static bool TryFloat(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>An int, a float, true/false, or else the text itself.</summary>
	static object ParseArg(string text)
	{
		int i;
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		float f;
		if (TryFloat(text, out f)) return f;
		bool b;
		if (bool.TryParse(text, out b)) return b;
		return text;
	}
}
