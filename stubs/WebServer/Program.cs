// Stand-in for the multiplayer flight-simulator map server (fg_server_xml.cgi) and the app's map-tile providers:
// a tiny HTTP/1.1 server (also proxy-form requests) that serves a feed file and a blank PNG for everything else.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class Program
{
	static string feedFile;
	// The blank tile: the texture placeholder the app ships, copied beside this program.
	static byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "tile.png"));

	static int Main(string[] args)
	{
		if (args.Length < 2) { Console.Error.WriteLine("usage: WebServer PORT FEEDFILE"); return 2; }
		feedFile = Path.GetFullPath(args[1]);
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + args[0] + ", feed " + feedFile);
		Console.Out.Flush();
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Serve(client));
		}
	}

	static void Serve(TcpClient client)
	{
		try
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				while (true)
				{
					string requestLine = ReadLine(stream);
					if (string.IsNullOrEmpty(requestLine)) return;
					bool close = requestLine.EndsWith("HTTP/1.0");
					long bodyLength = 0;
					string header;
					while (!string.IsNullOrEmpty(header = ReadLine(stream)))
					{
						int colon = header.IndexOf(':');
						if (colon < 0) continue;
						string name = header.Substring(0, colon).Trim().ToLowerInvariant(), value = header.Substring(colon + 1).Trim().ToLowerInvariant();
						if (name == "content-length") long.TryParse(value, out bodyLength);
						if ((name == "connection" || name == "proxy-connection") && value == "close") close = true;
					}
					// Only a Content-Length body is skipped, unlike HTTP/1.1 servers, which must
					// also read a chunked request body.
					for (long i = 0; i < bodyLength; i++) if (stream.ReadByte() < 0) return;
					Console.WriteLine(requestLine);
					Console.Out.Flush();
					Respond(stream, requestLine, close);
					if (close) return;
				}
			}
		}
		catch (Exception) { }
	}

	static void Respond(Stream stream, string requestLine, bool close)
	{
		string[] parts = requestLine.Split(' ');
		string target = parts.Length > 1 ? parts[1] : "/";
		int scheme = target.IndexOf("://");
		if (scheme >= 0) { int slash = target.IndexOf('/', scheme + 3); target = slash < 0 ? "/" : target.Substring(slash); }
		int query = target.IndexOf('?');
		string path = query < 0 ? target : target.Substring(0, query);
		int status = 200; string type = "image/png"; byte[] body = png;
		if (path.EndsWith("fg_server_xml.cgi"))
		{
			type = "text/xml";
			try { body = File.ReadAllBytes(feedFile); }
			catch (Exception) { status = 404; type = "text/plain"; body = Encoding.ASCII.GetBytes("feed file not found\n"); }
		}
		bool head = parts[0] == "HEAD";
		string headers = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
			+ "\r\nContent-Length: " + body.Length + "\r\nConnection: " + (close ? "close" : "keep-alive") + "\r\n\r\n";
		byte[] headerBytes = Encoding.ASCII.GetBytes(headers);
		stream.Write(headerBytes, 0, headerBytes.Length);
		if (!head) stream.Write(body, 0, body.Length);
		stream.Flush();
	}

	static string ReadLine(Stream stream)
	{
		StringBuilder line = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n') if (b != '\r') line.Append((char)b);
		return b < 0 && line.Length == 0 ? null : line.ToString();
	}
}
