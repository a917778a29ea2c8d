using System;
using UnityEngine;
using Xunit;

// The live menu's first visit ends the Live tutorial on the server, and no other.
[Collection("Engine")]
public class LiveMenuTutorialTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void TheLiveMenusFirstVisit_EndsTheLiveTutorial_NotTheContentsOne()
    {
        // idol rank 3 opens the live menu; neither tutorial seen yet
        GameServer.User user = m_Session.PlayerAtHome("Mika", u => { u.Exp = 300; u.Tutorial.m_Live = u.Tutorial.m_Contents = false; });
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 17", "frames 100");

        Assert.True(user.Tutorial.m_Live);
        Assert.False(user.Tutorial.m_Contents);
        Assert.Equal(1, PlayerPrefs.GetInt(GameId.TutorialType.Live.ToString()));
    }
}
