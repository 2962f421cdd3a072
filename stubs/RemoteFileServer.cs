// Stand-in for the studio's remote settings server (the address RemoteSystem names): a small
// loopback HTTP server. Any GET (origin form "/Ads.xml" or proxy form
// "http://remote.studio.example/Ads.xml") is answered with the file of the same name (the last
// path segment) from Folder, as text/xml; 404 when there is no such file. Used as an HTTP proxy:
// set http_proxy to ProxyUrl and WWW's request for the studio's address lands here.
// Test-facing: new RemoteFileServer(folder), ProxyUrl, Port, Dispose().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class RemoteFileServer : IDisposable
{
	readonly TcpListener listener;
	readonly Thread acceptThread;
	volatile bool stopped;

	public string Folder { get; private set; }
	public int Port { get; private set; }

	/// <summary>"http://127.0.0.1:PORT": use as http_proxy (or as a base address).</summary>
	public string ProxyUrl
	{
		get { return "http://127.0.0.1:" + Port; }
	}

	public RemoteFileServer(string folder)
	{
		Folder = Path.GetFullPath(folder);
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "RemoteFileServer" };
		acceptThread.Start();
	}

	void AcceptLoop()
	{
		while (!stopped)
		{
			TcpClient client;
			try
			{
				client = listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				if (stopped)
					return;
				continue;
			}
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				client.ReceiveTimeout = 10000;
				client.SendTimeout = 10000;
				NetworkStream stream = client.GetStream();
				string head = ReadHead(stream);
				if (head == null)
					return;
				string requestLine = head.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)[0];
				string[] parts = requestLine.Split(' ');
				int status;
				byte[] body;
				bool sendBody = true;
				if (parts.Length < 2 || (parts[0] != "GET" && parts[0] != "HEAD"))
				{
					status = 405;
					body = Encoding.UTF8.GetBytes("only GET");
				}
				else
				{
					sendBody = parts[0] == "GET";
					string path = FilePath(parts[1]);
					if (path != null && File.Exists(path))
					{
						status = 200;
						body = File.ReadAllBytes(path);
					}
					else
					{
						status = 404;
						body = Encoding.UTF8.GetBytes("not found");
					}
				}
				string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
				string header =
					"HTTP/1.1 " + status + " " + reason + "\r\n" +
					"Content-Type: " + (status == 200 ? "text/xml; charset=utf-8" : "text/plain") + "\r\n" +
					"Content-Length: " + body.Length + "\r\n" +
					"Connection: close\r\n\r\n";
				byte[] headerBytes = Encoding.ASCII.GetBytes(header);
				stream.Write(headerBytes, 0, headerBytes.Length);
				if (sendBody)
					stream.Write(body, 0, body.Length);
				stream.Flush();
			}
			catch (Exception)
			{
				// a client that hangs up early is no concern of the server
			}
		}
	}

	/// <summary>Reads up to the blank line that ends the request head (null if the client left).</summary>
	static string ReadHead(NetworkStream stream)
	{
		List<byte> bytes = new List<byte>();
		int b;
		while ((b = stream.ReadByte()) != -1)
		{
			bytes.Add((byte)b);
			int n = bytes.Count;
			if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
				break;
			if (n >= 2 && bytes[n - 2] == '\n' && bytes[n - 1] == '\n')
				break;
			if (n > 65536)
				break;
		}
		return bytes.Count == 0 ? null : Encoding.ASCII.GetString(bytes.ToArray());
	}

	/// <summary>The file in Folder named by the URL's last path segment, or null.</summary>
	string FilePath(string url)
	{
		string path = url;
		int scheme = path.IndexOf("://", StringComparison.Ordinal);
		if (scheme >= 0)
		{
			int slash = path.IndexOf('/', scheme + 3);
			path = slash >= 0 ? path.Substring(slash) : "/";
		}
		int cut = path.IndexOfAny(new[] { '?', '#' });
		if (cut >= 0)
			path = path.Substring(0, cut);
		string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
		if (name.Length == 0 || name == "." || name == ".." ||
			name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			return null;
		return Path.Combine(Folder, name);
	}

	public void Dispose()
	{
		if (stopped)
			return;
		stopped = true;
		try { listener.Stop(); } catch (Exception) { }
	}
}
