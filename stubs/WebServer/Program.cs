// Stand-in for the multiplayer flight-simulator map server (fg_server_xml.cgi) and the app's map-tile providers:
// a tiny HTTP/1.1 server (also proxy-form requests) that serves a feed file and a blank PNG for everything else.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class Program
{
	static string feedFile;
	static byte[] png = MakePng(256, 256);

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

	static byte[] MakePng(int width, int height)
	{
		byte[] raw = new byte[height * (width * 3 + 1)];
		for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (width * 3 + 1) == 0 ? 0 : 255);
		MemoryStream zipped = new MemoryStream();
		using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
		MemoryStream output = new MemoryStream();
		output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		byte[] ihdr = new byte[13];
		WriteUInt(ihdr, 0, (uint)width); WriteUInt(ihdr, 4, (uint)height);
		ihdr[8] = 8; ihdr[9] = 2; // 8 bits per sample, RGB
		Chunk(output, "IHDR", ihdr);
		Chunk(output, "IDAT", zipped.ToArray());
		Chunk(output, "IEND", new byte[0]);
		return output.ToArray();
	}

	static void Chunk(Stream output, string type, byte[] data)
	{
		byte[] chunk = new byte[data.Length + 12];
		WriteUInt(chunk, 0, (uint)data.Length);
		Encoding.ASCII.GetBytes(type).CopyTo(chunk, 4);
		data.CopyTo(chunk, 8);
		uint crc = 0xFFFFFFFF;
		for (int i = 4; i < data.Length + 8; i++)
		{
			crc ^= chunk[i];
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		WriteUInt(chunk, data.Length + 8, ~crc);
		output.Write(chunk, 0, chunk.Length);
	}

	static void WriteUInt(byte[] buffer, int offset, uint value)
	{
		buffer[offset] = (byte)(value >> 24); buffer[offset + 1] = (byte)(value >> 16); buffer[offset + 2] = (byte)(value >> 8); buffer[offset + 3] = (byte)value;
	}
}
