// Stands in for the CRI File System plug-in (CRIWARE File Majestic): CriWare.installTargetPath, CriFsUtility.Install
// and BindCpk, CriFsBinder, CriFsInstallRequest and CriFsBindRequest.
// Install really copies a file: over HTTP through System.Net.Http (loopback hosts only), or from a local path, into the
// destination, with isDone, progress and error. A CPK archive is stood in for by a zip archive: BindCpk binds the
// file's entries to a binder, so that Atom (cue sheets) and Mana (movies) find files in it by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public static class CriWare
{
	// where installed files go: a folder under Application.persistentDataPath
	public static string installTargetPath
	{
		get
		{
			string path = Path.Combine(Application.persistentDataPath, "CriInstall");
			Directory.CreateDirectory(path);
			return path;
		}
	}
}

public class CriFsBinder
{
	static uint s_NextId = 1;
	static readonly Dictionary<uint, KeyValuePair<CriFsBinder, string[]>> s_Binds = new Dictionary<uint, KeyValuePair<CriFsBinder, string[]>>();

	internal static uint Bind(CriFsBinder binder, string[] entries)
	{
		uint id = s_NextId++;
		s_Binds[id] = new KeyValuePair<CriFsBinder, string[]>(binder, entries);
		return id;
	}

	public static void Unbind(uint bindId)
	{
		s_Binds.Remove(bindId);
	}

	// true when an archive bound to this binder holds the file (by its path in the archive or its file name, any case)
	internal bool Contains(string fileName)
	{
		string want = (fileName ?? "").Replace('\\', '/');
		return s_Binds.Values.Any(b => b.Key == this && b.Value.Any(e =>
			string.Equals(e, want, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(e), want, StringComparison.OrdinalIgnoreCase)));
	}
}

public abstract class CriFsRequest
{
	public virtual bool isDone { get; protected set; }
	public string error { get; protected set; }

	public Coroutine WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(CoWait());
	}

	IEnumerator CoWait()
	{
		while (!isDone)
		{
			yield return null;
		}
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public uint bindId { get; private set; }

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		try
		{
			using (ZipArchive zip = ZipFile.OpenRead(path))
			{
				bindId = CriFsBinder.Bind(binder, zip.Entries.Where(e => e.Name.Length > 0).Select(e => e.FullName.Replace('\\', '/')).ToArray());
			}
		}
		catch (Exception)
		{
			error = (File.Exists(path) ? "not a CPK archive: " : "file not found: ") + path;
		}
		isDone = true;
	}
}

public class CriFsInstallRequest : CriFsRequest
{
	static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

	readonly Task m_Task;
	readonly int m_Frame = Time.frameCount;
	volatile bool m_Done;
	volatile float m_Progress;

	// the copy runs on its own; not done in the frame that made the request, and the first look from a later frame
	// waits (bounded) for it, so a run does not depend on timing
	public override bool isDone
	{
		get
		{
			if (Time.frameCount <= m_Frame) return false;
			if (!m_Done && m_Task != null) try { m_Task.Wait(TimeSpan.FromSeconds(60)); } catch (AggregateException) { }
			return m_Done;
		}
	}

	public float progress { get { return m_Progress; } }

	internal CriFsInstallRequest(string srcPath, string dstPath)
	{
		m_Task = Task.Run(() => Copy(srcPath, dstPath));
	}

	async Task Copy(string srcPath, string dstPath)
	{
		string temp = dstPath + ".part";
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dstPath)));
			Uri uri;
			if (Uri.TryCreate(srcPath, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
			{
				if (!uri.IsLoopback)
				{
					throw new IOException("cannot connect to " + uri.Host);
				}
				using (HttpResponseMessage response = await s_Client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
				{
					if (!response.IsSuccessStatusCode)
					{
						throw new IOException("HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase + ": " + srcPath);
					}
					using (Stream input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
					{
						await Write(input, response.Content.Headers.ContentLength, temp).ConfigureAwait(false);
					}
				}
			}
			else
			{
				string local = uri != null && uri.IsFile ? uri.LocalPath : srcPath;
				using (Stream input = File.OpenRead(local))
				{
					await Write(input, input.Length, temp).ConfigureAwait(false);
				}
			}
			if (File.Exists(dstPath)) File.Delete(dstPath);
			File.Move(temp, dstPath);
			m_Progress = 1f;
		}
		catch (Exception e)
		{
			while (e.InnerException != null) e = e.InnerException;
			error = e.Message;
			try { File.Delete(temp); } catch (IOException) { }
		}
		m_Done = true;
	}

	async Task Write(Stream input, long? length, string path)
	{
		using (FileStream output = File.Create(path))
		{
			var buffer = new byte[65536];
			for (int n; (n = await input.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0;)
			{
				await output.WriteAsync(buffer, 0, n).ConfigureAwait(false);
				if (length > 0) m_Progress = Math.Min(0.99f, (float)output.Length / length.Value);
			}
		}
	}
}

public static class CriFsUtility
{
	// srcBinder: a binder to read the source from; the game passes null (a URL or a local path)
	public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath)
	{
		return new CriFsInstallRequest(srcPath, dstPath);
	}

	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder, srcPath);
	}
}
