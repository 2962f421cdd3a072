// Shared start of every test: a cleared engine, a fresh scene built by the start's own Scene code,
// the remote settings server on loopback (empty folder = offline; Online() serves stubs/remote).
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
		return Path.Combine(dir.FullName, relative);
	}

	/// <summary>Clears the engine and builds the scene; runs the first seconds of frames.</summary>
	protected void Start(string scene = "Game", bool online = false, int seed = 1, float seconds = 2f)
	{
		if (offline_server == null) offline_server = new RemoteFileServer(offline_folder);
		if (online && online_server == null) online_server = new RemoteFileServer(RepoFile("stubs/remote"));
		Environment.SetEnvironmentVariable("http_proxy", (online ? online_server : offline_server).ProxyUrl);
		Engine.Clear();
		UnityEngine.Random.InitState(seed);
		Scene.Build(scene);
		Engine.Run(seconds);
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
