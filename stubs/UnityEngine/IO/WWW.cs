// Stand-in for Unity's engine: UnityEngine.WWW, real downloads in the background. file:// URLs (and plain
// file paths) are read from disk; an http:// or https:// host is looked up in the device's host table
// (StandInSettings.Hosts, key "host:port" or "host") and the request is rebased on the table's URL (a
// file:// folder, or an http:// server fetched with HttpClient). A host the table lacks fails at once as an
// unreachable host does: no request ever goes to a host outside the table. Failures end in error, never in
// an exception.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		const int MaxRedirects = 10;

		static readonly HttpClient s_http = new HttpClient(new HttpClientHandler
		{
			AllowAutoRedirect = false,
			UseProxy = false,
			AutomaticDecompression = DecompressionMethods.All
		});

		readonly string m_url;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes;
		string m_error;
		float m_progress;
		ThreadPriority m_threadPriority = ThreadPriority.Normal;
		AssetBundle m_assetBundle;
		bool m_assetBundleMade;

		public WWW(string url)
		{
			m_url = url;
			Start(false, 0);
		}

		WWW(string url, int version)
		{
			m_url = url;
			Start(true, version);
		}

		// The cached copy of that version when there is one, else a download that is then cached.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, version);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url, version);
		}

		public string url
		{
			get { return m_url; }
		}

		public bool isDone
		{
			get { return m_done; }
		}

		public float progress
		{
			get { return m_done ? 1f : Volatile.Read(ref m_progress); }
		}

		// Null while downloading and on success; Unity's message on failure ("404 Not Found",
		// "Couldn't resolve host 'x'", ...).
		public string error
		{
			get { return m_done ? m_error : null; }
		}

		public byte[] bytes
		{
			get
			{
				CheckDone();
				return m_bytes ?? new byte[0];
			}
		}

		// The bytes as UTF-8 text (a byte-order mark is dropped).
		public string text
		{
			get
			{
				CheckDone();
				return TextAsset.DecodeText(m_bytes);
			}
		}

		// A new blank texture of the downloaded image's size each time (the stand-in keeps no pixels).
		public Texture2D texture
		{
			get
			{
				CheckDone();
				int w, h;
				AssetLoader.ReadImageSize(m_bytes, out w, out h);
				return (Texture2D)AssetLoader.Placeholder(typeof(Texture2D), "", w, h);
			}
		}

		// The bundle in the downloaded bytes (the same one each time); null when the download failed.
		public AssetBundle assetBundle
		{
			get
			{
				CheckDone();
				if (!m_assetBundleMade)
				{
					m_assetBundleMade = true;
					if (m_error == null && m_bytes != null)
						m_assetBundle = AssetBundle.FromBytes(m_bytes, BundleName(m_url));
				}
				return m_assetBundle;
			}
		}

		public ThreadPriority threadPriority
		{
			get { return m_threadPriority; }
			set { m_threadPriority = value; }
		}

		public void Dispose()
		{
			if (!m_done)
				m_cancel.Cancel();
		}

		void CheckDone()
		{
			if (!m_done)
				throw new InvalidOperationException("WWW is not ready downloading yet");
		}

		static string BundleName(string url)
		{
			string path = url ?? "";
			int q = path.IndexOfAny(new char[] { '?', '#' });
			if (q >= 0)
				path = path.Substring(0, q);
			return Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
		}

		// Starting -------------------------------------------------------------------------
		// Where a request goes: a local file or an http(s) address.
		sealed class Target
		{
			public string file;
			// The file stands for a web server's (a missing one is that server's 404).
			public bool served;
			public Uri http;
		}

		void Start(bool cache, int version)
		{
			string failure = null;
			Target target = null;
			// A cached version is read from the device, without the network.
			if (!cache || !Caching.IsVersionCached(m_url, version))
			{
				target = Resolve(m_url, out failure);
				if (target == null)
				{
					Finish(null, failure);
					return;
				}
			}
			CancellationToken token = m_cancel.Token;
			Task.Run(async delegate
			{
				byte[] data = null;
				string err = null;
				try
				{
					if (target == null)
					{
						data = Caching.Read(m_url, version);
						if (data == null)
							err = "Cannot load cached AssetBundle '" + m_url + "'";
					}
					else
					{
						FetchResult r = target.file != null ? ReadFile(target) : await Fetch(target.http, token);
						data = r.data;
						err = r.error;
						if (cache && err == null)
						{
							if (!IsBundle(data))
								err = "The AssetBundle '" + m_url + "' can't be loaded because it was not built with the right version or build target.";
							else
								Caching.Store(m_url, version, data);
						}
					}
				}
				catch (OperationCanceledException)
				{
					err = token.IsCancellationRequested ? "Request aborted" : "Timeout was reached";
				}
				catch (Exception e)
				{
					err = e.Message;
				}
				Finish(data, err);
			});
		}

		void Finish(byte[] data, string err)
		{
			m_bytes = data;
			m_error = err;
			Volatile.Write(ref m_progress, 1f);
			m_done = true;
		}

		static bool IsBundle(byte[] data)
		{
			return data != null && data.Length >= 4 && data[0] == 'P' && data[1] == 'K';
		}

		static Target Resolve(string url, out string failure)
		{
			failure = null;
			if (string.IsNullOrEmpty(url))
			{
				failure = "<url> malformed";
				return null;
			}
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				Target t = new Target();
				Uri u;
				t.file = Uri.TryCreate(url, UriKind.Absolute, out u) && u.IsFile ? u.LocalPath : url.Substring(5).TrimStart('/').Insert(0, "/");
				return t;
			}
			if (url.IndexOf("://", StringComparison.Ordinal) < 0 && Path.IsPathRooted(url))
			{
				Target t = new Target();
				t.file = url;
				return t;
			}
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				failure = "<url> malformed";
				return null;
			}
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			{
				failure = "Protocol \"" + uri.Scheme + "\" not supported or disabled in libcurl";
				return null;
			}
			string baseUrl = MapHost(uri);
			if (baseUrl == null)
			{
				failure = "Couldn't resolve host '" + uri.Host + "'";
				return null;
			}
			return Rebase(baseUrl, uri, out failure);
		}

		// The base URL that the device's host table gives the URL's host, or null.
		static string MapHost(Uri uri)
		{
			string baseUrl;
			lock (StandInSettings.Hosts)
			{
				if (StandInSettings.Hosts.TryGetValue(uri.Host + ":" + uri.Port, out baseUrl))
					return baseUrl;
				if (StandInSettings.Hosts.TryGetValue(uri.Host, out baseUrl))
					return baseUrl;
			}
			return null;
		}

		// The URL's path (and query) put under the table's base URL.
		static Target Rebase(string baseUrl, Uri uri, out string failure)
		{
			failure = null;
			string rest = uri.AbsolutePath.TrimStart('/');
			if (baseUrl.IndexOf("://", StringComparison.Ordinal) < 0 && !baseUrl.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				Target t = new Target();
				t.file = Path.Combine(baseUrl, Uri.UnescapeDataString(rest));
				t.served = true;
				return t;
			}
			if (!baseUrl.EndsWith("/"))
				baseUrl += "/";
			Uri b;
			if (!Uri.TryCreate(baseUrl, UriKind.Absolute, out b))
			{
				failure = "<url> malformed";
				return null;
			}
			if (b.IsFile)
			{
				Target t = new Target();
				t.file = new Uri(b, rest).LocalPath;
				t.served = true;
				return t;
			}
			if (b.Scheme != Uri.UriSchemeHttp && b.Scheme != Uri.UriSchemeHttps)
			{
				failure = "Protocol \"" + b.Scheme + "\" not supported or disabled in libcurl";
				return null;
			}
			Target h = new Target();
			h.http = new Uri(b, rest + uri.Query);
			return h;
		}

		// Fetching -------------------------------------------------------------------------
		struct FetchResult
		{
			public byte[] data;
			public string error;
		}

		static FetchResult ReadFile(Target t)
		{
			FetchResult r = new FetchResult();
			try
			{
				r.data = File.ReadAllBytes(t.file);
			}
			catch (Exception)
			{
				if (t.served && !File.Exists(t.file))
					r.error = "404 Not Found";
				else
					r.error = "Couldn't open file " + t.file;
			}
			return r;
		}

		async Task<FetchResult> Fetch(Uri uri, CancellationToken token)
		{
			FetchResult r = new FetchResult();
			for (int hop = 0; ; ++hop)
			{
				HttpResponseMessage resp;
				try
				{
					resp = await s_http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token);
				}
				catch (HttpRequestException e)
				{
					r.error = ConnectError(uri, e);
					return r;
				}
				using (resp)
				{
					int code = (int)resp.StatusCode;
					if (code >= 300 && code < 400 && resp.Headers.Location != null)
					{
						if (hop >= MaxRedirects)
						{
							r.error = "Maximum (" + MaxRedirects + ") redirects followed";
							return r;
						}
						Uri next = resp.Headers.Location.IsAbsoluteUri ? resp.Headers.Location : new Uri(uri, resp.Headers.Location);
						// A redirect stays on the server already reached, or goes through the host table.
						if (!(next.Scheme == uri.Scheme && next.Authority == uri.Authority))
						{
							string baseUrl = MapHost(next);
							if (baseUrl == null)
							{
								r.error = "Couldn't resolve host '" + next.Host + "'";
								return r;
							}
							string failure;
							Target t = Rebase(baseUrl, next, out failure);
							if (t == null)
							{
								r.error = failure;
								return r;
							}
							if (t.file != null)
								return ReadFile(t);
							next = t.http;
						}
						uri = next;
						continue;
					}
					r.data = await ReadBody(resp, token);
					if (code >= 400)
						r.error = code + " " + (string.IsNullOrEmpty(resp.ReasonPhrase) ? resp.StatusCode.ToString() : resp.ReasonPhrase);
					return r;
				}
			}
		}

		async Task<byte[]> ReadBody(HttpResponseMessage resp, CancellationToken token)
		{
			long? length = resp.Content.Headers.ContentLength;
			using (Stream s = await resp.Content.ReadAsStreamAsync(token))
			using (MemoryStream m = new MemoryStream())
			{
				byte[] buffer = new byte[81920];
				int n;
				while ((n = await s.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
				{
					m.Write(buffer, 0, n);
					if (length.HasValue && length.Value > 0)
						Volatile.Write(ref m_progress, Math.Min(0.99f, (float)m.Length / length.Value));
				}
				return m.ToArray();
			}
		}

		static string ConnectError(Uri uri, HttpRequestException e)
		{
			SocketException se = e.InnerException as SocketException;
			if (se != null && se.SocketErrorCode == SocketError.ConnectionRefused)
				return "Failed to connect to " + uri.Host + " port " + uri.Port + ": Connection refused";
			if (se != null && se.SocketErrorCode == SocketError.HostNotFound)
				return "Couldn't resolve host '" + uri.Host + "'";
			return e.Message;
		}
	}
}
