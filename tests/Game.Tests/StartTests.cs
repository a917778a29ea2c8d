/*
 * Each test boots the Host program into its own temp folder and points it at a GameServer.Server
 * on a free localhost port. It drives the title through Host.Commands. One test takes a new player
 * through the terms, nickname and birthday, then taps through the title's scenario until the
 * Dungeon scene loads. The other registers "Alice" first over HTTP and checks the nickname notices
 * and that no second account appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The start job through the Host as the program joins it: Title online against the game server stand-in.
[Collection("Engine")]
public class StartTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "start-" + Path.GetRandomFileName());
    readonly GameServer.Server m_Server = new GameServer.Server();
    /// <summary>
    /// Command output goes to TextWriter.Null, so the asserts read scene objects and the server
    /// directly.
    /// </summary>
    readonly Host.Commands m_Commands = new Host.Commands(TextWriter.Null);

    public StartTests()
    {
        Engine.Reset();
        // Port 0 lets the system pick a free port; m_Server.Prefix gives the address actually
        // used.
        m_Server.Start("http://127.0.0.1:0/monochrome/");
        Host.Program.Boot(m_Folder, false);
        Host.Program.UseServer(m_Server.Prefix);
    }

    public void Dispose()
    {
        m_Server.Stop();
        Engine.Reset();
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    void Run(params string[] lines) { foreach (string line in lines) m_Commands.Run(line); }

    [Fact]
    public void NewPlayer_AcceptsTheTerms_CreatesTheAccount_AndReachesTheSceneTheTitleChoosesAfterItsScenario()
    {
        // The first 30 frames let the title scene start before its start button is pressed.
        Run("frames 30", "press TitleSceneManager.OnClick_Start", "frames 10");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TermsOfUseUIControl>());

        Run("press TermsOfUseUIControl.OnClick_Yes",
            "type NickNameInputUIControl.m_InputField Alice", "frames 30",
            "press NickNameInputUIControl.OnClick_InputConfirm", "frames 100",
            "type BirthdayInputUIControl.m_YearMenu 1990",
            "press BirthdayInputUIControl.OnClick_Confirm", "frames 300");
        Assert.Equal("Alice", Assert.Single(m_Server.Users).NickName);
        // The account exists on the server while the game is still on Title, where its scenario
        // plays.
        Assert.Equal(SceneName.Title, Application.loadedLevelName);

        // Taps the scenario up to 20 times, 60 frames apart, and stops as soon as the scene leaves
        // Title.
        for (int i = 0; i < 20 && Application.loadedLevelName == SceneName.Title; i++)
            Run("press AdvUGUIManager.OnPointerDown", "frames 60");
        Assert.Equal(SceneName.Dungeon, Application.loadedLevelName);
        Assert.Equal("Alice", PlayerPrefs.GetString("nickname"));
    }

    [Fact]
    public void ANicknameTakenByAnotherPlayer_ShowsTheCodesNotice_AndMakesNoAccount()
    {
        // Creates "Alice" directly through createUser.php, so the name is taken before the title
        // runs.
        using (var http = new HttpClient())
            http.PostAsync(m_Server.Prefix + "user/createUser.php", new FormUrlEncodedContent(new Dictionary<string, string> { ["nickname"] = "Alice" })).Wait();

        Run("frames 30", "press TitleSceneManager.OnClick_Start", "frames 10", "press TermsOfUseUIControl.OnClick_Yes",
            "type NickNameInputUIControl.m_InputField Alice", "frames 30");
        var window = UnityEngine.Object.FindObjectOfType<NickNameInputUIControl>();
        // The taken-name notice shows from typing alone, before confirm is pressed.
        Assert.Equal(MessageData.m_MSG_NICKNAME_USED, ((UnityEngine.UI.Text)Host.Scenes.Get(window, "m_Notice")).text);

        Run("press NickNameInputUIControl.OnClick_InputConfirm", "frames 30");
        // After confirm the notice returns to the input prompt, and the server still holds only
        // the account made above.
        Assert.Equal(MessageData.m_MSG_NICKNAME_INPUT, ((UnityEngine.UI.Text)Host.Scenes.Get(window, "m_Notice")).text);
        Assert.Single(m_Server.Users);
    }
}
