using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Where Home starts after a live: LiveSceneManger's end asks for the live menu only when the live was started there.
[Collection("Engine")]
public class LiveReturnTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void ALiveFromTheDungeonsStory_EndsAtHomesTopMenu_AndALiveFromTheLiveMenu_AtTheLiveMenu()
    {
        m_Session.PlayerAtHome("Mika", u => u.Exp = 300);   // idol rank 3: the live menu opens
        // the music game on (the debug menu's Home page): each live makes its enemies
        m_Session.Run("press DebugManager.ChangeDebugView", "press DebugMenu.OnClick_TopMenu 2", "press DebugMenu.OnClick_HomeMenu 20", "press DebugManager.ChangeDebugView");

        // the dungeon's floor-3 story, the first time (DungeonSceneManger), goes on to the live
        UserData.GetInstance().SetToLiveAdv(true);
        UserData.GetInstance().SetLiveDreamEndingAdv(true);
        LoadWait.AutoLoad(SceneName.Dungeon_Adv);
        GiveUpTheLive();
        Assert.Equal("TopMenu", HomeState());

        // the second live makes its enemies as the first did (the engine logs to the error output)
        string errors = HostSession.Errors(() =>
        {
            m_Session.Run("press HomeSceneManager.OnClick_TopMenu 17", "frames 100");
            m_Session.Run("press HomeScene_Live.OnClick_GoLive", "press GeneralConfirmWindowUIControl.m_YesButton");
            GiveUpTheLive();
        });
        Assert.DoesNotContain("Exception", errors);
        Assert.Equal("Live", HomeState());
    }

    void GiveUpTheLive()
    {
        for (int i = 0; i < 100 && Object.FindObjectOfType<LivePauseUIControl>() == null; i++)
            m_Session.Run("frames 10", "press LiveSceneManger.OnClick_PauseButton");
        m_Session.Run("press LiveSceneManger.PauseConfirm false", "frames 300");
        Assert.True(SceneName.Home == Application.loadedLevelName, m_Session.Output);
    }

    string HomeState() { return Host.Scenes.Get(Object.FindObjectOfType<HomeSceneManager>(), "m_State").ToString(); }
}
