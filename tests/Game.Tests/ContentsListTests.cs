using System;
using Xunit;

// The contents menu: the player's points beside the list of stories from the server.
[Collection("Engine")]
public class ContentsListTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void TheContentsMenu_ShowsThePlayersPoints_AndTheServersStories()
    {
        GameServer.User user = m_Session.PlayerAtHome("Bob");
        m_Session.Run("press HomeSceneManager.ChangeMenu 5", "frames 120", "show");
        Assert.Contains("SceneManager/m_Evoluta: " + user.PaidPoint.ToString("N0"), m_Session.Output);
        Assert.Contains("SceneManager/m_Mangan: " + user.FreePoint.ToString("N0"), m_Session.Output);
        Assert.Contains("SceneManager/m_InGameMoney: " + user.Money.ToString("N0"), m_Session.Output);
        Assert.Contains("m_ADVItemPrefab(Clone)/m_ContentsName: はじまりの物語", m_Session.Output);
        Assert.Contains("m_ADVItemPrefab(Clone)/m_ContentsName: ひみつの物語", m_Session.Output);
    }
}
