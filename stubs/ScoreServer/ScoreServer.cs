// A stand-in for the game's web server, not the real one: a small HTTP server on 127.0.0.1 that
// answers gbm_best_times.php and version.txt, as a proxy request (absolute URL) or a direct one.
// Scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class ScoreServer
{
	readonly TcpListener listener;
	readonly string version;
	readonly Dictionary<string, List<(string name, int seconds)>> bestTimes = new Dictionary<string, List<(string, int)>>();

	/// <summary>Port 0 takes a free one.</summary>
	public ScoreServer(int port, string version)
	{
		this.version = version;
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(Serve);
	}

	public int port => ((IPEndPoint)listener.LocalEndpoint).Port;

	/// <summary>Arguments: the port, then the version number to answer.</summary>
	public static void Main(string[] args)
	{
		ScoreServer server = new ScoreServer(int.Parse(args[0]), args[1]);
		Console.WriteLine("Score server stand-in on 127.0.0.1:" + server.port + ", version " + args[1]);
		Thread.Sleep(Timeout.Infinite);
	}

	async Task Serve()
	{
		while (true)
		{
			TcpClient client = await listener.AcceptTcpClientAsync();
			_ = Task.Run(() => Answer(client));
		}
	}

	void Answer(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream);
			string[] requestLine = (reader.ReadLine() ?? "").Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine()))
			{
			}
			string body = requestLine.Length > 1 ? Reply(new Uri(new Uri("http://localhost"), requestLine[1])) : null;
			string status = body == null ? "404 Not Found" : "200 OK";
			byte[] content = Encoding.UTF8.GetBytes(body ?? "");
			string head = "HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
			stream.Write(Encoding.ASCII.GetBytes(head));
			stream.Write(content);
		}
	}

	/// <summary>version.txt gives the version; gbm_best_times.php with l lists that level's
	/// entries fastest first, as name, whole seconds and level on lines of their own, after
	/// storing the entry that n and t give.</summary>
	string Reply(Uri uri)
	{
		if (uri.AbsolutePath.EndsWith("/version.txt"))
		{
			return version;
		}
		if (!uri.AbsolutePath.EndsWith("/gbm_best_times.php"))
		{
			return null;
		}
		NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
		string level = query["l"] ?? "";
		lock (bestTimes)
		{
			if (!bestTimes.TryGetValue(level, out List<(string name, int seconds)> entries))
			{
				bestTimes[level] = entries = new List<(string, int)>();
			}
			if (query["n"] != null && int.TryParse(query["t"], out int seconds))
			{
				entries.Add((query["n"], seconds));
			}
			return string.Concat(entries.OrderBy(e => e.seconds).Select(e => e.name + "\n" + e.seconds + "\n" + level + "\n"));
		}
	}
}
