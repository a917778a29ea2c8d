using System;
using System.Linq;
using Xunit;

// Home's gacha and costume menus, reached from the title by a returning player.
[Collection("Engine")]
public class HomeGachaCostumeTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void ANormalDraw_PaysItsMangan_AndShowsTheCostumeItGave()
    {
        GameServer.User user = m_Session.PlayerAtHome("Fumi");
        int mangan = user.FreePoint;
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 3", "frames 200", "press HomeScene_Gacha.OnClick_GachaButton 1", "frames 10",
            "press GachaUsePointConfirmUIControl.OnClick_Mangan", "press GachaUsePointConfirmUIControl.OnClick_Confirm", "frames 300", "show");
        Assert.Equal(mangan - GameId.Defines.m_GACHA_REQUIRED_NORMAL_MANGAN, user.FreePoint);
        ItemData drawn = user.History.First();   // newest first
        Assert.True(user.Costumes.ContainsKey(drawn.m_ItemID));
        Assert.Contains("m_GetInfoNormalGachaPrefab(Clone)/m_ItemName: " + drawn.m_ItemName, m_Session.Output);
    }

    [Fact]
    public void ATopChosenInTheList_ShowsItsStats_AndIsEquipped()
    {
        GameServer.User user = m_Session.PlayerAtHome("Gina", u => u.Costumes[2003] = new[] { 1, 1 });
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 2", "frames 200", "press HomeScene_Costume.OnClick_LoadCategory 2", "frames 100",
            "press HomeScene_Costume.OnClick_Sort 1", "frames 100", "press HomeScene_Costume.OnClick_SelectMenu 2003 m_ItemBasePrefab(Clone)[1]",
            "frames 100", "show", "press HomeScene_Costume.OnClick_Equip true", "frames 100", "show");
        Assert.Contains("m_StatusUIControl/m_ChangeHP: 100", m_Session.Output);
        Assert.Equal(2003, user.Equip[1]);
    }
}
