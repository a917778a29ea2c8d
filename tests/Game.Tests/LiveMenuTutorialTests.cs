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
        GameServer.User user = m_Session.PlayerAtHome("Mika");
        UserData.GetInstance().IdolRank = 3;   // the live menu opens from rank 3
        user.Tutorial.m_Live = user.Tutorial.m_Contents = false;
        PlayerPrefs.SetInt(GameId.TutorialType.Live.ToString(), 0);
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 17", "frames 100");

        Assert.True(user.Tutorial.m_Live);
        Assert.False(user.Tutorial.m_Contents);
        Assert.Equal(1, PlayerPrefs.GetInt(GameId.TutorialType.Live.ToString()));
    }
}
