using System;
using System.Linq;
using Xunit;

// The present box of the system menu, reached from Home's top menu by a returning player.
[Collection("Engine")]
public class PresentTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void TwoPresentsAreReceived_ThenOneThatIsGoneTakesTheErrorWindow()
    {
        GameServer.User user = m_Session.PlayerAtHome("Pia");
        int[] ids = user.Presents.Select(p => p.m_PresentID).ToArray();   // the login bonus and the login mission's reward
        int free = user.FreePoint;
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 6", "frames 100", "press HomeScene_SystemMenu.OnClick_TopMenu 7", "frames 100",
            "press HomeScene_SystemMenu.OnClick_GetPresent " + ids[0], "frames 100", "press HomeScene_SystemMenu.OnClick_GetPresent " + ids[1], "frames 100");
        Assert.Equal(2, ids.Length);
        Assert.Empty(user.Presents);
        Assert.True(user.FreePoint > free, m_Session.Output);

        m_Session.Run("press HomeScene_SystemMenu.OnClick_GetPresent " + ids[0], "frames 100", "show");
        Assert.Contains("E404", m_Session.Output);
    }
}
