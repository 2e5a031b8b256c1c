// Plain Unity engine stand-in: WWW, a real HTTP GET (through HttpClient and the http_proxy
// setting as it is when the WWW is made; local addresses go direct) or a file:// read, done in
// the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly Dictionary<string, HttpClient> sClients = new Dictionary<string, HttpClient>();
		readonly Task mTask;
		byte[] mBytes = new byte[0];
		string mError;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? string.Empty;
			if (!sClients.TryGetValue(proxy, out HttpClient client))
				sClients[proxy] = client = new HttpClient(new HttpClientHandler { Proxy = proxy == string.Empty ? null : new WebProxy(proxy, true), UseProxy = proxy != string.Empty });
			mTask = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
						mBytes = File.ReadAllBytes(new Uri(url).LocalPath);
					else
					{
						using (HttpResponseMessage r = await client.GetAsync(url))
						{
							if (!r.IsSuccessStatusCode)
								mError = (int)r.StatusCode + " " + r.ReasonPhrase;
							mBytes = await r.Content.ReadAsByteArrayAsync();
						}
					}
				}
				catch (Exception e)
				{
					mError = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
				}
			});
		}

		public bool isDone { get { return mTask.IsCompleted; } }
		public float progress { get { return isDone ? 1 : 0; } }
		public string error { get { return isDone ? mError : null; } }
		public byte[] bytes { get { return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public string data { get { return text; } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(mBytes);
				return tex;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		/// <summary>
		/// Empty here, unlike Unity, where Dispose aborts an unfinished download; this background
		/// task runs on.
		/// </summary>
		public void Dispose() { }
	}
}
