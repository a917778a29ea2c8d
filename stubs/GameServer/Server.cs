// Stands in for the game's server: the API at DataPath.APIServerAddress and the resource server at
// DataPath.ResourceServerAddress (the Local setting names one loopback address for both). An
// HttpListener on loopback answers each .php the client posts to with a ConnectionResult (or a bare
// StatusData) packed by the game's own MsgPack.ObjectPacker, computed from the request, an in-memory
// state and catalogue.json. It lists and serves the files under media/, serves the folders of
// Resources/ as asset bundles, and answers the web views with short plain pages. Errors are
// answered with HTTP 200 and the status codes the client handles (other HTTP codes mean "no
// connection" to the client).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	/// <summary>What a handler gets: the form fields (or the raw body) and the query.</summary>
	public sealed class Request
	{
		public string Path;
		public Dictionary<string, string> Form = new Dictionary<string, string>();
		public System.Collections.Specialized.NameValueCollection Query;
		public byte[] Body;
		public string Str(string name) { string v; return Form.TryGetValue(name, out v) ? v : null; }
		public int Int(string name, int fallback = 0) { int v; return int.TryParse(Str(name), out v) ? v : fallback; }
	}

	public partial class Server
	{
		/// <summary>The folder holding catalogue.json and media/.</summary>
		public string Root { get; private set; }
		/// <summary>The prefix listened on, with its real port, once started.</summary>
		public string Prefix { get; private set; }

		readonly Dictionary<string, Func<Request, object>> m_Api = new Dictionary<string, Func<Request, object>>();
		readonly object m_Lock = new object();
		HttpListener m_Listener;
		string m_BasePath;

		public Server(string root = null)
		{
			Root = root ?? FindRoot();
			m_Catalogue = JsonDocument.Parse(File.ReadAllText(System.IO.Path.Combine(Root, "catalogue.json"))).RootElement;
			RegisterUser();
			RegisterShop();
			RegisterPlay();
		}

		static string FindRoot()
		{
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (File.Exists(System.IO.Path.Combine(d.FullName, "catalogue.json"))) return d.FullName;
					var s = System.IO.Path.Combine(d.FullName, "stubs", "GameServer");
					if (File.Exists(System.IO.Path.Combine(s, "catalogue.json"))) return s;
				}
			}
			throw new FileNotFoundException("catalogue.json of the game server stand-in not found");
		}

		/// <summary>
		/// Starts listening at a loopback prefix (default: the Local server address,
		/// DataPath.DevAPIServerAddress_Local). Port 0 picks a free port; Prefix then tells which.
		/// </summary>
		public void Start(string prefix = null)
		{
			var uri = new Uri(prefix ?? DataPath.DevAPIServerAddress_Local);
			if (!uri.IsLoopback) throw new ArgumentException("The game server stand-in listens on loopback only: " + uri);
			int port = uri.Port;
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
			}
			m_BasePath = uri.AbsolutePath.TrimEnd('/') + "/";
			Prefix = uri.Scheme + "://" + uri.Host + ":" + port + m_BasePath;
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(Prefix);
			m_Listener.Start();
			Task.Run(Loop);
		}

		public void Stop()
		{
			var l = m_Listener;
			m_Listener = null;
			if (l != null) l.Close();
		}

		async Task Loop()
		{
			var l = m_Listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await l.GetContextAsync(); } catch (Exception) { break; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try
			{
				var body = new MemoryStream();
				ctx.Request.InputStream.CopyTo(body);
				string path = ctx.Request.Url.AbsolutePath;
				while (path.Contains("//")) path = path.Replace("//", "/");   // some callers join with a doubled slash
				path = path.StartsWith(m_BasePath) ? path.Substring(m_BasePath.Length) : path.TrimStart('/');
				var r = new Request { Path = path, Body = body.ToArray(), Query = ctx.Request.QueryString };
				byte[] reply; string type = "application/x-msgpack"; int status = 200;
				lock (m_Lock)
				{
					if (path.EndsWith(".php") && !path.StartsWith("verify/") && path != "dungeon/getEnemyData.php")
					{
						var f = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(r.Body));
						foreach (string k in f.AllKeys) if (k != null) r.Form[k] = f[k];
					}
					Func<Request, object> api;
					string page = Page(r);
					if (page != null) { reply = Encoding.UTF8.GetBytes(page); type = "text/html; charset=utf-8"; }
					else if (m_Api.TryGetValue(path, out api)) reply = Pack(api(r));
					else if (path.StartsWith("verify/") && path.EndsWith(".php")) reply = Pack(Verify(r));
					else if ((reply = Media(path) ?? Bundle(path)) != null) type = "application/octet-stream";
					else { status = 404; reply = Encoding.UTF8.GetBytes("not found: " + path); type = "text/plain"; }
				}
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = reply.Length;
				ctx.Response.OutputStream.Write(reply, 0, reply.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				try { ctx.Response.StatusCode = 500; } catch (Exception) { }
			}
			finally { try { ctx.Response.Close(); } catch (Exception) { } }
		}

		// ---- replies ----

		public static byte[] Pack(object o) { return new MsgPack.ObjectPacker().Pack(o); }

		static StatusData Status(int code, string message, string status = null)
		{
			return new StatusData { m_Code = code, m_Message = message ?? "", m_Status = status ?? (code == 200 ? "Success" : "Error") };
		}

		/// <summary>A ConnectionResult: the status, and the data when there is some.</summary>
		static Dictionary<string, object> Ok(object data, StatusData status = null)
		{
			var r = new Dictionary<string, object> { ["m_Status"] = status ?? Status(200, "") };
			if (data != null) r["m_Data"] = data;
			return r;
		}
		/// <summary>A failed ConnectionResult: no data, so it unpacks into any T.</summary>
		static Dictionary<string, object> Fail(int code, string message) { return Ok(null, Status(code, message)); }

		void Open(string path, Func<Request, object> handler) { m_Api[path] = handler; }
		/// <summary>An endpoint that needs the token of a known user (401 otherwise).</summary>
		void Auth(string path, Func<Request, User, object> handler)
		{
			m_Api[path] = r =>
			{
				var u = ByToken(r.Str("token"));
				if (u == null) return Fail(401, "unknown token");
				Regen(u);
				return handler(r, u);
			};
		}

		// ---- files ----

		/// <summary>The rest of "first/&lt;platform&gt;/rest", whatever the platform, or null.</summary>
		static string After(string path, string first)
		{
			var parts = path.Split('/');
			return parts.Length < 3 || parts[0] != first || parts.Any(p => p == ".." || p.Length == 0) ? null : string.Join("/", parts.Skip(2));
		}

		/// <summary>media/&lt;platform&gt;/&lt;name&gt;: the file media/&lt;name&gt;.</summary>
		byte[] Media(string path)
		{
			var rest = After(path, "media");
			var file = rest == null ? null : System.IO.Path.Combine(Root, "media", rest);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		/// <summary>
		/// assetBundles/&lt;platform&gt;/&lt;bundle&gt;: the folder Resources/&lt;bundle&gt;, or its file of that
		/// name (what the client reads when it loads locally), as a zip archive, the engine stand-in's AssetBundle. Art that
		/// does not ship has neither: its bundle is an empty archive, whose LoadAsset gives the blank art that Resources.Load gives.
		/// </summary>
		byte[] Bundle(string path)
		{
			var rest = After(path, "assetBundles");
			string dir = null;
			for (var d = new DirectoryInfo(Root); d != null && dir == null && rest != null; d = d.Parent)
				if (Directory.Exists(System.IO.Path.Combine(d.FullName, "Resources"))) dir = System.IO.Path.Combine(d.FullName, "Resources", rest);
			if (dir == null) return null;
			string from = Directory.Exists(dir) ? dir : System.IO.Path.GetDirectoryName(dir);
			var files = from == dir ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				: Directory.Exists(from) ? Directory.GetFiles(from, System.IO.Path.GetFileName(dir) + ".*") : new string[0];
			var mem = new MemoryStream();
			using (var zip = new ZipArchive(mem, ZipArchiveMode.Create, true))
				foreach (var f in files.OrderBy(f => f, StringComparer.Ordinal))
				{
					var e = zip.CreateEntry(System.IO.Path.GetRelativePath(from, f).Replace('\\', '/'));
					e.LastWriteTime = new DateTimeOffset(2017, 4, 1, 0, 0, 0, TimeSpan.Zero);
					using (var o = e.Open()) o.Write(File.ReadAllBytes(f));
				}
			return mem.ToArray();
		}

		/// <summary>
		/// version/getFileVersionList.php: request_type 1 lists the files of a group (tag "title": the
		/// files starting "title_"), request_type 2 the one file named by tag. Version 1 each, with MD5.
		/// </summary>
		object FileVersions(Request r)
		{
			string tag = r.Str("tag") ?? "";
			string prefix = null;
			JsonElement group;
			if (r.Int("request_type") == 1 && Cat("installTag").TryGetProperty(tag, out group)) prefix = group.GetString();
			var dir = System.IO.Path.Combine(Root, "media");
			var files = Directory.GetFiles(dir).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal)
				.Where(n => prefix != null ? n.StartsWith(prefix) : n == tag).ToArray();
			if (files.Length == 0 && r.Int("request_type") != 1) return Fail(404, "no such file: " + tag);
			return Ok(files.Select(n => new FileVersionData { m_Filename = n, m_Version = 1,
				m_MD5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(System.IO.Path.Combine(dir, n)))).ToLowerInvariant() }).ToArray());
		}

		/// <summary>The web views: a short plain page each.</summary>
		string Page(Request r)
		{
			switch (r.Path)
			{
				case "info/tips.php":
					return Html("TIPS", "衣装をそろえてダンジョンに挑み、オーディションに合格しよう。");
				case "debug/debugpage.php":
					return Html("DEBUG", "Game server stand-in: " + Users.Count + " users.");
				case "info/gachaDrop.php":
					int type; int.TryParse(r.Query["gachatype"], out type);
					var pool = Pool(type);
					int total = pool.Sum(p => p.Item2);
					return Html("提供割合", string.Join("<br>", pool.Select(p => ItemName(p.Item1) + " " + (100.0 * p.Item2 / total).ToString("0.0") + "%")));
			}
			return null;
		}

		static string Html(string title, string body)
		{
			return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>" + title + "</h1><p>" + body + "</p></body></html>";
		}
	}
}
