// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through System.Net.Http (GET, form POST, raw POST with
// headers), file:// reads, and LoadFromCacheOrDownload into Caching's folder.
// The request runs on its own and isDone flips when it ends. A coroutine that yields the WWW waits for the reply
// inside that frame, so simulated time does not pass while the reply travels.
// Only loopback hosts are contacted (this stand-in must not reach any other address): others fail as unreachable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false })
			{ Timeout = TimeSpan.FromSeconds(30) };
		static readonly HashSet<Task> s_Pending = new HashSet<Task>();

		readonly string m_Url;
		readonly string m_CacheFile, m_LocalPath;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		Task m_Task;
		volatile bool m_Done;
		float m_Progress;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Encoding m_Charset = Encoding.UTF8;
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			string file = Path.Combine(Caching.Folder, Uri.EscapeDataString(url ?? "") + "." + version);
			return new WWW(url, null, null, file);
		}

		WWW(string url, byte[] postData, Dictionary<string, string> headers, string cacheFile)
		{
			m_Url = url;
			m_CacheFile = cacheFile;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { End(null, "<url> malformed"); return; }
			if (uri.IsFile)
			{
				m_LocalPath = uri.LocalPath;
				if (File.Exists(m_LocalPath)) End(File.ReadAllBytes(m_LocalPath), null);
				else End(null, Directory.Exists(m_LocalPath) ? null : "Couldn't open file " + m_LocalPath);
			}
			else if (cacheFile != null && File.Exists(cacheFile)) End(File.ReadAllBytes(cacheFile), null);
			else if (uri.Scheme != "http" && uri.Scheme != "https") End(null, "Unsupported protocol");
			else if (!uri.IsLoopback) End(null, "Cannot connect to destination host");
			else
			{
				m_Task = Send(uri, postData, headers);
				lock (s_Pending) s_Pending.Add(m_Task);
				m_Task.ContinueWith(t => { lock (s_Pending) s_Pending.Remove(t); });
			}
		}

		async Task Send(Uri uri, byte[] postData, Dictionary<string, string> headers)
		{
			byte[] body = null; string error = null;
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
				{
					int code = (int)response.StatusCode;
					m_Headers["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers)) m_Headers[h.Key] = string.Join(", ", h.Value);
					string charset = response.Content.Headers.ContentType?.CharSet;
					if (!string.IsNullOrEmpty(charset)) try { m_Charset = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { }
					long? length = response.Content.Headers.ContentLength;
					using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
					using (var buffer = new MemoryStream())
					{
						var chunk = new byte[16384];
						for (int n; (n = await stream.ReadAsync(chunk, 0, chunk.Length, m_Cancel.Token).ConfigureAwait(false)) > 0;)
						{
							buffer.Write(chunk, 0, n);
							if (length > 0) m_Progress = Math.Min(0.99f, (float)buffer.Length / length.Value);
						}
						body = buffer.ToArray();
					}
					if (code < 200 || code > 299) error = code + " " + response.ReasonPhrase;
					else if (m_CacheFile != null) { Directory.CreateDirectory(Path.GetDirectoryName(m_CacheFile)); File.WriteAllBytes(m_CacheFile, body); }
				}
			}
			catch (OperationCanceledException) when (m_Cancel.IsCancellationRequested) { error = "aborted"; }
			catch (OperationCanceledException) { error = "Request timeout"; }
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				error = e is System.Net.Sockets.SocketException ? "Cannot connect to destination host" : e.Message;
			}
			End(body, error);
		}

		void End(byte[] body, string error)
		{
			m_Bytes = body ?? new byte[0];
			m_Error = error;
			m_Progress = 1f;
			m_Done = true;
		}

		// waits (bounded) for this request to finish
		void Wait()
		{
			Task task = m_Task;
			if (m_Done || task == null) return;
			try { task.Wait(TimeSpan.FromSeconds(60)); } catch (AggregateException) { }
		}

		// for the frame loop: lets every request in flight finish before the frame goes on
		internal static void WaitPending()
		{
			Task[] tasks;
			lock (s_Pending) tasks = s_Pending.ToArray();
			try { Task.WaitAll(tasks, TimeSpan.FromSeconds(60)); } catch (AggregateException) { }
		}

		public override bool keepWaiting { get { Wait(); return !m_Done; } }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? IOAssets.Decode(m_Bytes, m_Charset) : ""; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public int bytesDownloaded { get { return m_Done ? m_Bytes.Length : 0; } }
		public Dictionary<string, string> responseHeaders
		{
			get { return m_Done ? new Dictionary<string, string>(m_Headers, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(); }
		}

		// a bundle from a file:// folder or archive, from the cache file, or from the downloaded archive
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle || !m_Done || m_Error != null) return m_Bundle;
				string file = m_LocalPath ?? (m_CacheFile != null && File.Exists(m_CacheFile) ? m_CacheFile : null);
				return m_Bundle = file != null ? AssetBundle.LoadFromFile(file) : AssetBundle.LoadFromMemory(m_Bytes);
			}
		}

		public void Dispose() { if (!m_Done) m_Cancel.Cancel(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return s == null ? null : Escape(e.GetBytes(s)); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			var bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '%' && i + 2 < s.Length && byte.TryParse(s.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b))
				{ bytes.Add(b); i += 2; }
				else if (s[i] == '+') bytes.Add((byte)' ');
				else bytes.AddRange(e.GetBytes(s[i].ToString()));
			}
			return e.GetString(bytes.ToArray());
		}

		// form encoding: letters, digits and -_.* stay, a space is '+', every other byte is %xx
		internal static string Escape(byte[] bytes)
		{
			var sb = new StringBuilder(bytes.Length * 3);
			foreach (byte b in bytes)
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	public sealed class WWWForm
	{
		sealed class Field { public string Name, FileName, MimeType; public byte[] Value; }
		readonly List<Field> m_Fields = new List<Field>();
		readonly string m_Boundary;
		bool m_Multipart;

		public WWWForm()
		{
			var random = new System.Random();
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			m_Boundary = new string(Enumerable.Range(0, 40).Select(i => chars[random.Next(chars.Length)]).ToArray());
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e)
		{
			m_Fields.Add(new Field { Name = fieldName, Value = e.GetBytes(value ?? ""), MimeType = "text/plain; charset=\"" + e.WebName + "\"" });
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			m_Fields.Add(new Field { Name = fieldName, Value = contents ?? new byte[0], FileName = fileName ?? fieldName + ".dat",
				MimeType = mimeType ?? "application/octet-stream" });
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", m_Multipart
					? "multipart/form-data; boundary=" + m_Boundary : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				if (!m_Multipart)
					return Encoding.ASCII.GetBytes(string.Join("&", m_Fields.Select(f => WWW.Escape(Encoding.UTF8.GetBytes(f.Name)) + "=" + WWW.Escape(f.Value))));
				var body = new MemoryStream();
				Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
				foreach (Field f in m_Fields)
				{
					write("--" + m_Boundary + "\r\nContent-Type: " + f.MimeType + "\r\nContent-Disposition: form-data; name=\"" + f.Name + "\""
						+ (f.FileName != null ? "; filename=\"" + f.FileName + "\"" : "") + "\r\n\r\n");
					body.Write(f.Value, 0, f.Value.Length);
					write("\r\n");
				}
				write("--" + m_Boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}
}
