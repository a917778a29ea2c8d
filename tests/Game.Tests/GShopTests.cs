using System;
using System.Linq;
using Xunit;

// The G shop, opened from Home's top menu: a costume bought with in-game money, until the money runs short.
[Collection("Engine")]
public class GShopTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void ACostumeIsBoughtUntilTheGRunsShort_ThenTheCodeSaysSoAndSendsNothing()
    {
        GameServer.User user = m_Session.PlayerAtHome("Gus");
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 16", "frames 200");
        int money = user.Money, levels = user.Costumes.Values.Sum(c => c[0]);
        for (int i = 0; i < 3; i++)
            m_Session.Run("press GShopItemUIControl[1].m_BuyButton", "frames 30", "press GShopConfirmUIControl.m_YESButton", "frames 200");
        Assert.True(user.Money < money, m_Session.Output);
        Assert.Equal(levels + 3, user.Costumes.Values.Sum(c => c[0]));

        int left = user.Money;   // less than the costume's price
        m_Session.Run("press GShopItemUIControl[1].m_BuyButton", "frames 30", "show");
        Assert.Contains("Gが足りません", m_Session.Output);
        Assert.Equal(left, user.Money);
    }
}
