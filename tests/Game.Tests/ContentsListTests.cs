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
        Assert.Matches(@"SceneManager/m_Evoluta(\[\d+\])?: " + user.PaidPoint.ToString("N0") + "\n", m_Session.Output);
        Assert.Matches(@"SceneManager/m_Mangan(\[\d+\])?: " + user.FreePoint.ToString("N0") + "\n", m_Session.Output);
        Assert.Matches(@"SceneManager/m_InGameMoney(\[\d+\])?: " + user.Money.ToString("N0") + "\n", m_Session.Output);
        Assert.Contains("/m_ContentsName: はじまりの物語", m_Session.Output);
        Assert.Contains("/m_ContentsName: ひみつの物語", m_Session.Output);
    }
}
