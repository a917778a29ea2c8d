using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The title's resume prompt and the live, from the Host's start against the server stand-in.
[Collection("Engine")]
public class ResumeAndLiveTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ADungeonLeftOnFloor5_IsOfferedAtTheStart_YesGoesBackToThatFloor_NoGoesHomeAndDropsIt(bool yes)
    {
        // a player who entered floor 5 and left the game there: the server keeps the run, the device its resume version
        PlayerPrefs.SetInt("ResumeVer", GameId.Defines.m_APIVersionCode);
        GameServer.User user = m_Session.PlayerAtHome("Dan", u => { u.AuditionId = 1; u.DungeonId = 1; u.DungeonFloor = 5; u.Resume = true; });
        m_Session.Run("show");
        Assert.Contains("m_Message: " + MessageData.m_MSG_IS_AVAILABLE_RESUME.Replace("\n", "\\n"), m_Session.Output);
        Assert.Equal(SceneName.Title, Application.loadedLevelName);

        m_Session.Run(yes ? "press GeneralConfirmWindowUIControl.m_YesButton" : "press GeneralConfirmWindowUIControl.m_NoButton", "frames 300", "show");
        Assert.True((yes ? SceneName.Dungeon : SceneName.Home) == Application.loadedLevelName, m_Session.Output);
        if (yes) Assert.Contains("STAGE:5", m_Session.Output);
        if (yes) Assert.Equal(5, EnemyDatabase.Get(1001).m_Def);   // the server's walking enemy: attack 20, defence 5
        Assert.Equal(yes, user.Resume);
        Assert.Equal(yes, PlayerPrefs.HasKey("ResumeVer"));
    }

    [Fact]
    public void ALiveWithItsMusicGame_PlaysFromHomeToTheEndOfTheSong_AndComesBackToHomesLiveMenu()
    {
        GameServer.User user = m_Session.PlayerAtHome("Eve", u => u.Exp = 300);   // idol rank 3: the live menu is open
        // the music game switched on in the debug menu's Home page; the live menu's song, gone live
        m_Session.Run("press DebugManager.ChangeDebugView", "press DebugMenu.OnClick_TopMenu 2", "press DebugMenu.OnClick_HomeMenu 20",
            "press HomeSceneManager.OnClick_TopMenu 17", "frames 100",
            "press HomeScene_Live.OnClick_GoLive", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton", "frames 120");
        Assert.Equal(SceneName.Live, Application.loadedLevelName);
        Assert.Equal(user.Equip.Take(3), user.LiveCostume.Take(3));   // the live's costume, sent as it began: the one worn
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
