// Shared start of every test: a cleared engine, a fresh scene built by the start's own Scene code,
// the remote settings server on loopback (an empty folder = offline; online: true serves stubs/remote).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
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

	protected static bool Logged(string text) => Engine.Log.Any(l => l.Contains(text));

	public virtual void Dispose()
	{
		Assert.Empty(Engine.Exceptions);
	}
}
