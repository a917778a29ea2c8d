using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using MsgPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ConnectionTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "connection-" + Path.GetRandomFileName());
    readonly int m_Port = FreePort();
    readonly List<string> m_Received = new List<string>();   // "path form" of each request the server got
    HttpListener m_Server;

    public ConnectionTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
        DataPath.APIServerAddress = "http://127.0.0.1:" + m_Port + "/";
    }

    public void Dispose()
    {
        m_Server?.Close();
        Engine.Reset();
        DataPath.APIServerAddress = string.Empty;
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    // TitleSceneManager.DisableResume posts dungeon/deleteResumeData.php with retry on, and handles each answer itself.
    [Fact]
    public void DeleteResumeData_OffersARetry_ThenShowsTheECodeForUndecodableBytes_AndTheStatusCodeForNon200()
    {
        new GameObject("ConnectionManager").AddComponent<ConnectionManager>();
        new GameObject("DebugManager").AddComponent<DebugManager>();
        TitleSceneManager title = new GameObject("TitleSceneManager").AddComponent<TitleSceneManager>();
        PlayerPrefs.SetString("token", "tok-7");

        title.DisableResume();   // no server yet: the connection fails
        GeneralConfirmWindowUIControl confirm = WaitFor<GeneralConfirmWindowUIControl>(w => true);
        Assert.Equal(MessageData.m_MSG_CHECK_ERROR_RETRY, confirm.Message.text);

        var answers = new Queue<byte[]>(new[] { Encoding.UTF8.GetBytes("<b>Fatal error</b>"), Pack(503, (byte)0) });
        StartServer(posted => answers.Dequeue());
        Engine.Frame();   // the window's Start wires its buttons, as before a player can tap
        confirm.transform.Find("m_YesButton").GetComponent<Button>().onClick.Invoke();
        // The Yes button starts the window's close animation. Its UIAnimeManager destroys the parent of m_UIObject,
        // which is the window in the real prefab but the animator's own child in a placeholder window.
        Object.Destroy(confirm.gameObject);
        WaitFor<GeneralWindowUIControl>(w => w.Message.text == ErrorCodeList.Message + ErrorCodeList.Code.E130);

        title.DisableResume();
        WaitFor<GeneralWindowUIControl>(w => w.Message.text == ErrorCodeList.Message + "E503");

        Assert.Equal(new[] { "/dungeon/deleteResumeData.php tok-7", "/dungeon/deleteResumeData.php tok-7" }, m_Received);
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // a loopback server on m_Port: records each request's path and token, and answers 200 with what answer gives
    void StartServer(Func<System.Collections.Specialized.NameValueCollection, byte[]> answer)
    {
        m_Server = new HttpListener();
        m_Server.Prefixes.Add("http://127.0.0.1:" + m_Port + "/");
        m_Server.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await m_Server.GetContextAsync(); } catch (Exception) { return; }
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                lock (m_Received) m_Received.Add(context.Request.Url.AbsolutePath + " " + form["token"]);
                byte[] reply = answer(form);
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        });
    }

    static byte[] Pack<T>(int code, T data)
    {
        return new ObjectPacker().Pack(new ConnectionResult<T> { m_Status = new StatusData { m_Code = code }, m_Data = data });
    }

    static T WaitFor<T>(Func<T, bool> match) where T : Object
    {
        for (int i = 0; i < 100; i++)
        {
            T found = Object.FindObjectsOfType<T>().FirstOrDefault(match);
            if (found != null) return found;
            Engine.Frame();
        }
        throw new Xunit.Sdk.XunitException("no " + typeof(T).Name + " appeared");
    }
}
