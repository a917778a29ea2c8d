using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// A run of the program as the Host joins it: the game server stand-in on a free loopback port, the scene table and
// the title, driven by the Host's typed commands.
public sealed class HostSession : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "host-" + Path.GetRandomFileName());
    readonly Host.Commands m_Commands;
    readonly StringWriter m_Output = new StringWriter();
    public readonly GameServer.Server Server = new GameServer.Server();

    public HostSession(bool offline = false)
    {
        m_Commands = new Host.Commands(m_Output);
        Engine.Reset();
        Server.Start("http://127.0.0.1:0/monochrome/");
        Host.Program.Boot(m_Folder, offline);
        Host.Program.UseServer(Server.Prefix);
        DataPath.FileInstallPath = SoundDataName.SoundInstallPath;   // where the sounds are bound from: fixed once a run
    }

    public void Dispose()
    {
        Server.Stop();
        Engine.Reset();
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        if (Directory.Exists(DataPath.FileInstallPath)) Directory.Delete(DataPath.FileInstallPath, true);
    }

    /// <summary>What the commands printed so far (show, and the reasons a command could not be done).</summary>
    public string Output { get { return m_Output.ToString(); } }

    public void Run(params string[] lines) { foreach (string line in lines) m_Commands.Run(line); }

    /// <summary>What the engine logged (to the error output) while the action ran.</summary>
    public static string Errors(Action run)
    {
        var errors = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(errors);
        try { run(); }
        finally { Console.SetError(stderr); }
        return errors.ToString();
    }

    /// <summary>
    /// A player who finished the tutorial (an account on the server with every tutorial flag set, and the device's
    /// stored account), started from the title until Home's top menu is up, its notices closed (with closeNotices).
    /// <paramref name="before"/> may change the account on the server before the player logs in.
    /// </summary>
    public GameServer.User PlayerAtHome(string nickname, Action<GameServer.User> before = null, bool closeNotices = true)
    {
        using (var http = new System.Net.Http.HttpClient())
            http.PostAsync(Server.Prefix + "user/createUser.php", new System.Net.Http.FormUrlEncodedContent(
                new System.Collections.Generic.Dictionary<string, string> { ["nickname"] = nickname })).Wait();
        GameServer.User user = Server.Users.Last();
        user.Birthday = "1990-01-01";
        foreach (FieldInfo f in typeof(TutorialTypeData).GetFields().Where(f => f.FieldType == typeof(bool))) f.SetValue(user.Tutorial, true);
        PlayerPrefs.SetString("user_id", user.UserId);
        PlayerPrefs.SetString("password", user.Password);
        PlayerPrefs.SetString("token", user.Token);
        PlayerPrefs.SetString("nickname", nickname);
        PlayerPrefs.SetInt(GameId.TutorialType.Home.ToString(), 1);
        before?.Invoke(user);
        Run("frames 30", "press TitleSceneManager.OnClick_Start", "frames 300");
        // the server's two notices, one after the other: each closed with its OK
        if (closeNotices) Run("press GeneralWindowUIControl.m_OKButton", "frames 30", "press GeneralWindowUIControl.m_OKButton", "frames 30");
        return user;
    }
}
