// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through System.Net.Http (GET, form POST, raw POST),
// file:// reads, and LoadFromCacheOrDownload into Caching's folder.
// The request runs on its own; as in the engine it is done no sooner than the frame after the one that made it, and
// then the frame waits for the reply, so simulated time does not pass while the reply travels.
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

		readonly string m_Url;
		readonly string m_CacheFile, m_LocalPath;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly int m_Frame = Time.frameCount;
		Task m_Task;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Encoding m_Charset = Encoding.UTF8;
		AssetBundle m_Bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, null, Path.Combine(Caching.Folder, Uri.EscapeDataString(url ?? "") + "." + version));
		}

		WWW(string url, byte[] postData, string cacheFile)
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
			else m_Task = Send(uri, postData);
		}

		async Task Send(Uri uri, byte[] postData)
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
				using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token).ConfigureAwait(false))
				{
					int code = (int)response.StatusCode;
					string charset = response.Content.Headers.ContentType?.CharSet;
					if (!string.IsNullOrEmpty(charset)) try { m_Charset = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { }
					using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
					using (var buffer = new MemoryStream())
					{
						await stream.CopyToAsync(buffer, 81920, m_Cancel.Token).ConfigureAwait(false);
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
			m_Done = true;
		}

		// done from a later frame than the one that made it: then waits (bounded) for the request to finish
		bool Ended
		{
			get
			{
				if (Time.frameCount <= m_Frame) return false;
				Task task = m_Task;
				if (!m_Done && task != null) try { task.Wait(TimeSpan.FromSeconds(60)); } catch (AggregateException) { }
				return m_Done;
			}
		}

		public override bool keepWaiting { get { return !Ended; } }

		public string url { get { return m_Url; } }
		public bool isDone { get { return Ended; } }
		public byte[] bytes { get { return Ended ? m_Bytes : new byte[0]; } }
		public string text { get { return Ended ? IOAssets.Decode(m_Bytes, m_Charset) : ""; } }
		public string error { get { return Ended ? m_Error : null; } }

		// a bundle from a file:// folder or archive, from the cache file, or from the downloaded archive
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle || !Ended || m_Error != null) return m_Bundle;
				string file = m_LocalPath ?? (m_CacheFile != null && File.Exists(m_CacheFile) ? m_CacheFile : null);
				return m_Bundle = file != null ? AssetBundle.LoadFromFile(file) : AssetBundle.LoadFromMemory(m_Bytes);
			}
		}

		public void Dispose() { if (!Ended) m_Cancel.Cancel(); }

		public static string EscapeURL(string s, Encoding e) { return s == null ? null : Escape(e.GetBytes(s)); }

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

	// fields sent form-urlencoded (UTF-8)
	public sealed class WWWForm
	{
		readonly List<string> m_Fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(WWW.Escape(Encoding.UTF8.GetBytes(fieldName)) + "=" + WWW.Escape(Encoding.UTF8.GetBytes(value ?? "")));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

		public byte[] data { get { return Encoding.ASCII.GetBytes(string.Join("&", m_Fields)); } }
	}
}
