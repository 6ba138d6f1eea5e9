// Stand-in for the Unity engine: WWW and WWWForm over real HTTP (HttpWebRequest on a background thread); WACKATTACK_SERVER redirects every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	// A request starts in the constructor and runs on its own thread; isDone turns true when the
	// answer (or the failure) is in. An HTTP error status leaves the body in text and sets error to
	// "<code> <reason>"; a failed connection sets error to the exception's message.
	// When the environment variable WACKATTACK_SERVER holds a base URL (e.g. http://127.0.0.1:8080/),
	// every http(s) request keeps its path and query and goes to that base instead of the host the
	// code names. file:// URLs are read from disk.
	public class WWW : IDisposable
	{
		public const string ServerVariable = "WACKATTACK_SERVER";

		static readonly object sending = new object();
		readonly string requestUrl;
		readonly int startFrame;
		volatile bool done;
		volatile float progressValue;
		byte[] result = new byte[0];
		string errorText;
		string charset;
		volatile HttpWebRequest request;
		volatile bool disposed;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			requestUrl = url;
			startFrame = Time.frameCount;
			var worker = new Thread(() => Run(url, postData, headers)) { IsBackground = true, Name = "WWW " + url };
			worker.Start();
		}

		// Polled from a frame after the one it started in, a request gets up to Host.NetworkWait real seconds
		// to finish, as a yielded one does, so that runs repeat.
		public bool isDone
		{
			get
			{
				var until = DateTime.UtcNow.AddSeconds(Host.NetworkWait);
				while (!done && Time.frameCount > startFrame && DateTime.UtcNow < until) Thread.Sleep(1);
				return done;
			}
		}
		public float progress { get { return done ? 1f : progressValue; } }
		public string error { get { return done ? errorText : null; } }
		public byte[] bytes { get { return done ? result : new byte[0]; } }

		public string text
		{
			get
			{
				if (!done) return string.Empty;
				Encoding enc = Encoding.UTF8;
				if (!string.IsNullOrEmpty(charset)) { try { enc = Encoding.GetEncoding(charset); } catch (ArgumentException) { } }
				return enc.GetString(result);
			}
		}

		// A new texture each time, sized from the image bytes; bytes that are no image give Unity's 8x8 stand-in.
		public Texture2D texture
		{
			get
			{
				if (!done) return null;
				var t = new Texture2D(2, 2);
				if (!t.LoadImage(result)) t.Resize(8, 8);
				Uri u;
				t.name = Uri.TryCreate(requestUrl, UriKind.Absolute, out u) ? Path.GetFileName(u.AbsolutePath) : requestUrl;
				return t;
			}
		}

		public void Dispose()
		{
			disposed = true;
			HttpWebRequest r = request;
			if (r != null && !done) r.Abort();
		}

		// Percent-escapes all but letters, digits and -_.~, with '+' for a space.
		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("X2"));
			}
			return sb.ToString();
		}

		// The URL after the WACKATTACK_SERVER setting: same path and query, the setting's scheme, host and port.
		public static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable(ServerVariable);
			Uri target;
			if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out target)) return url;
			if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps) return url;
			string root = server.TrimEnd('/');
			return root + target.PathAndQuery;
		}

		void Run(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				Uri uri = new Uri(Redirect(url));
				if (uri.IsFile) { result = File.ReadAllBytes(uri.LocalPath); return; }
				var req = (HttpWebRequest)WebRequest.Create(uri);
				request = req;
				if (disposed) throw new WebException("aborted");
				if (uri.IsLoopback) req.Proxy = null;
				req.Method = postData != null ? "POST" : "GET";
				if (headers != null)
					foreach (var h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
						else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
						else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) req.Accept = h.Value;
						else req.Headers[h.Key] = h.Value;
					}
				HttpWebResponse resp;
				// One request is sent at a time: Mono's HttpWebRequest stalls for seconds when many are sent at once.
				lock (sending)
				{
					if (postData != null)
					{
						if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
						req.ContentLength = postData.Length;
						using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
					}
					try { resp = (HttpWebResponse)req.GetResponse(); }
					catch (WebException we)
					{
						resp = we.Response as HttpWebResponse;
						if (resp == null) throw;
					}
				}
				using (resp)
				{
					int code = (int)resp.StatusCode;
					if (code >= 400) errorText = code + " " + resp.StatusDescription;
					charset = resp.CharacterSet;
					long total = resp.ContentLength;
					var ms = new MemoryStream();
					using (Stream s = resp.GetResponseStream())
					{
						var buf = new byte[16384];
						int n;
						while ((n = s.Read(buf, 0, buf.Length)) > 0)
						{
							ms.Write(buf, 0, n);
							if (total > 0) progressValue = Math.Min(0.99f, ms.Length / (float)total);
						}
					}
					result = ms.ToArray();
				}
			}
			catch (Exception e)
			{
				errorText = e.Message;
				result = new byte[0];
			}
			finally
			{
				done = true;
			}
		}
	}

	// Fields are sent as application/x-www-form-urlencoded; once binary data is added, as multipart/form-data.
	public class WWWForm
	{
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary;
		bool multipart;

		public WWWForm()
		{
			var r = new System.Random();
			var sb = new StringBuilder();
			const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			for (int i = 0; i < 40; i++) sb.Append(chars[r.Next(chars.Length)]);
			boundary = sb.ToString();
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e)
		{
			names.Add(fieldName);
			values.Add(e.GetBytes(value));
			fileNames.Add(null);
			types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get
			{
				var h = new Dictionary<string, string>();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				if (!multipart)
				{
					for (int i = 0; i < names.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						Write(ms, WWW.EscapeURL(names[i]) + "=");
						byte[] v = values[i];
						foreach (byte b in v)
						{
							char c = (char)b;
							if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') ms.WriteByte(b);
							else if (c == ' ') ms.WriteByte((byte)'+');
							else Write(ms, "%" + ((int)b).ToString("X2"));
						}
					}
					return ms.ToArray();
				}
				for (int i = 0; i < names.Count; i++)
				{
					Write(ms, "--" + boundary + "\r\n");
					Write(ms, "Content-Type: " + types[i] + "\r\n");
					Write(ms, "Content-disposition: form-data; name=\"" + names[i] + "\"");
					if (fileNames[i] != null) Write(ms, "; filename=\"" + fileNames[i] + "\"");
					Write(ms, "\r\n\r\n");
					ms.Write(values[i], 0, values[i].Length);
					Write(ms, "\r\n");
				}
				Write(ms, "--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}

		static void Write(Stream s, string ascii) { byte[] b = Encoding.UTF8.GetBytes(ascii); s.Write(b, 0, b.Length); }
	}
}
