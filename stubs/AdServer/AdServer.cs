// Stand-in for the app's ad server. On a loopback port it answers the pre-ad and exit-ad scripts
// (pread.pl, postad.pl) with the address of the ad picture it serves, redirect.pl with the store
// link of the advertised app, and the level log a.pl, and prints what each request carried. It
// takes requests by full address, as a proxy does, so the standard proxy variable (http_proxy)
// points the app's ad hosts at it: `dotnet run --project stubs/AdServer -- PORT`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class AdServer : IDisposable
{
	// The advertised app, which names the picture.
	const string AdvertisedApp = "com.example.adapp";

	readonly TcpListener listener;
	readonly TextWriter log;

	// Port 0 takes a free one.
	public AdServer(int port, TextWriter log)
	{
		this.log = TextWriter.Synchronized(log);
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(Accept);
	}

	public int Port { get; private set; }

	public static void Main(string[] args)
	{
		using (var server = new AdServer(args.Length > 0 ? int.Parse(args[0]) : 8080, Console.Out))
		{
			Console.WriteLine("Ad server on http://127.0.0.1:" + server.Port + "/ (set http_proxy to this address)");
			Thread.Sleep(Timeout.Infinite);
		}
	}

	public void Dispose() { listener.Stop(); }

	async Task Accept()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	// One request a connection: the request line, the headers, a body of Content-Length bytes.
	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			string[] head = ReadHead(stream).Split("\r\n");
			string[] requestLine = head[0].Split(' ');
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in head)
			{
				int colon = line.IndexOf(':');
				if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
			}
			string length;
			var body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
			for (int read = 0; read < body.Length;) read += stream.Read(body, read, body.Length - read);
			string target = requestLine[1];
			Uri url = new Uri(target.StartsWith("http://") ? target : "http://" + headers["Host"] + target);
			string form = WebUtility.UrlDecode(Encoding.UTF8.GetString(body));
			log.WriteLine("Ad server: " + requestLine[0] + " " + url + (form.Length > 0 ? " " + form : ""));

			string type = "text/plain";
			byte[] answer = null;
			string path = url.AbsolutePath;
			if (path.EndsWith("/pread.pl") || path.EndsWith("/postad.pl")) answer = Text("http://" + url.Authority + "/android/ad/img/" + AdvertisedApp + ".jpg\n");
			else if (path.EndsWith("/redirect.pl")) answer = Text("market://details?id=" + url.Query.TrimStart('?'));
			else if (path.EndsWith("/a.pl")) answer = Text("OK");
			else if (path == "/android/ad/img/" + AdvertisedApp + ".jpg")
			{
				type = "image/jpeg";
				using (Stream picture = typeof(AdServer).Assembly.GetManifestResourceStream("ad.jpg"))
				using (var copy = new MemoryStream())
				{
					picture.CopyTo(copy);
					answer = copy.ToArray();
				}
			}
			string status = answer == null ? "404 Not Found" : "200 OK";
			answer = answer ?? Text("Not found");
			byte[] responseHead = Text("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(responseHead, 0, responseHead.Length);
			stream.Write(answer, 0, answer.Length);
		}
	}

	static byte[] Text(string s) { return Encoding.UTF8.GetBytes(s); }

	static string ReadHead(Stream stream)
	{
		var head = new StringBuilder();
		for (int b; !head.ToString(Math.Max(0, head.Length - 4), Math.Min(4, head.Length)).Equals("\r\n\r\n") && (b = stream.ReadByte()) >= 0;)
			head.Append((char)b);
		return head.ToString();
	}
}
