using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Home's live menu, reached from the title by a returning player.
[Collection("Engine")]
public class HomeLiveMenuTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void TheLiveMenu_GoesLive()
    {
        GameServer.User user = m_Session.PlayerAtHome("Emi", u => u.Exp = 300);   // idol rank 3 opens the live menu
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 17", "frames 100", "show", "press HomeScene_Live.OnClick_GoLive", "frames 10",
            "press GeneralConfirmWindowUIControl.m_YesButton", "frames 300");
        Assert.Contains("m_TopMusicName: ブラック・オア・ホワイト", m_Session.Output);
        Assert.Equal(user.Equip.Take(3), user.LiveCostume.Take(3));   // the live's costume, sent as it began: the one worn
        Assert.True(SceneName.Live == Application.loadedLevelName, m_Session.Output);
    }
}
