using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// The title's resume prompt and the live, from the Host's start against the server stand-in.
[Collection("Engine")]
public class ResumeAndLiveTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose()
    {
        m_Session.Dispose();
        if (Directory.Exists(DataPath.FileInstallPath)) Directory.Delete(DataPath.FileInstallPath, true);   // the downloads
    }

    /// <summary>
    /// A returning player, as HostSession.PlayerAtHome makes one, with this state on the server before the start: started
    /// from the title for 300 frames.
    /// </summary>
    internal static GameServer.User Returning(HostSession session, string nickname, Action<GameServer.User> state)
    {
        using (var http = new HttpClient())
            http.PostAsync(session.Server.Prefix + "user/createUser.php", new FormUrlEncodedContent(new Dictionary<string, string> { ["nickname"] = nickname })).Wait();
        GameServer.User user = session.Server.Users.Last();
        user.Birthday = "1990-01-01";
        foreach (FieldInfo f in typeof(TutorialTypeData).GetFields().Where(f => f.FieldType == typeof(bool))) f.SetValue(user.Tutorial, true);
        state(user);
        PlayerPrefs.SetString("user_id", user.UserId);
        PlayerPrefs.SetString("password", user.Password);
        PlayerPrefs.SetString("token", user.Token);
        PlayerPrefs.SetString("nickname", nickname);
        PlayerPrefs.SetInt(GameId.TutorialType.Home.ToString(), 1);
        session.Run("frames 30", "press TitleSceneManager.OnClick_Start", "frames 300");
        return user;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ADungeonLeftOnFloor5_IsOfferedAtTheStart_YesGoesBackToThatFloor_NoGoesHomeAndDropsIt(bool yes)
    {
        // a player who entered floor 5 and left the game there: the server keeps the run, the device its resume version
        PlayerPrefs.SetInt("ResumeVer", GameId.Defines.m_APIVersionCode);
        GameServer.User user = Returning(m_Session, "Dan", u => { u.AuditionId = 1; u.DungeonId = 1; u.DungeonFloor = 5; u.Resume = true; });
        m_Session.Run("show");
        Assert.Contains("m_Message: " + MessageData.m_MSG_IS_AVAILABLE_RESUME.Replace("\n", "\\n"), m_Session.Output);
        Assert.Equal(SceneName.Title, Application.loadedLevelName);

        m_Session.Run(yes ? "press GeneralConfirmWindowUIControl.m_YesButton" : "press GeneralConfirmWindowUIControl.m_NoButton", "frames 300", "show");
        Assert.True((yes ? SceneName.Dungeon : SceneName.Home) == Application.loadedLevelName, m_Session.Output);
        if (yes) Assert.Contains("STAGE:5", m_Session.Output);
        Assert.Equal(yes, user.Resume);
        Assert.Equal(yes, PlayerPrefs.HasKey("ResumeVer"));
    }

    [Fact]
    public void ALiveWithItsMusicGame_PlaysFromHomeToTheEndOfTheSong_AndComesBackToHomesLiveMenu()
    {
        // the song is bound from SoundDataName.SoundInstallPath, fixed once a process in the folder of the first test that
        // touched it (on a device, the one install folder): the downloads go there
        DataPath.FileInstallPath = SoundDataName.SoundInstallPath;
        Returning(m_Session, "Eve", u => u.Exp = 300);   // idol rank 3: the live menu is open
        m_Session.Run("press DebugMenu.OnClick_TopMenu 2", "press DebugMenu.OnClick_HomeMenu 20", "press HomeSceneManager.CoEndAction Live", "frames 60");
        Assert.Equal(SceneName.Live, Application.loadedLevelName);
        var game = UnityEngine.Object.FindObjectOfType<LiveGameManager>();

        double played = 0;
        for (int i = 0; i < 20000 && Application.loadedLevelName == SceneName.Live; i++)
        {
            Engine.Frame();
            if (game) played = Math.Max(played, Lib.AudioManager.GetTimeBgm());
        }
        Assert.True(played > 2 * 4 * 60000.0 / 130, "the song played " + played + " ms, not to its first notes");   // bar 2 at "#BPM 130"
        Assert.Equal(SceneName.Home, Application.loadedLevelName);
        m_Session.Run("frames 60");
        Assert.Equal("Live", Host.Scenes.Get(UnityEngine.Object.FindObjectOfType<HomeSceneManager>(), "m_State").ToString());
    }
}
