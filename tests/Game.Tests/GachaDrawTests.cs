/*
 * Drives the gacha menu's draw button and point-type confirm window for a logged-in player.
 * Results are checked against the server's account and catalogue and against the printed output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

// A draw from the gacha menu: its confirm window answers to the scene's gacha, whose draw reads its own answer; with too
// little currency, its Yes goes to the system menu's shop page.
[Collection("Engine")]
public class GachaDrawTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void ANormalDrawWithMangan_SpendsSix_AndShowsTheCostumeTheServerGave()
    {
        GameServer.User user = m_Session.PlayerAtHome("Bob");
        // The owned costume ids are captured before the draw. Except then yields exactly the new
        // one, and Single fails if the draw added no new id or more than one.
        var had = user.Costumes.Keys.ToList();
        int free = user.FreePoint;
        m_Session.Run("press HomeSceneManager.ChangeMenu 3", "frames 120", "press HomeScene_Gacha.OnClick_GachaButton 1", "frames 10",
            "press GachaUsePointConfirmUIControl.m_ManganButton", "press GachaUsePointConfirmUIControl.m_ConfirmButton", "frames 600", "show");
        int got = user.Costumes.Keys.Except(had).Single();
        // The expected name comes from the server's catalogue.json, found by matching the new
        // costume's id.
        string name = JsonDocument.Parse(File.ReadAllText(Path.Combine(m_Session.Server.Root, "catalogue.json"))).RootElement
            .GetProperty("costumes").EnumerateArray().First(c => c.GetProperty("id").GetInt32() == got).GetProperty("name").GetString();
        Assert.Equal(free - 6, user.FreePoint);
        Assert.Contains("m_GetInfoNormalGachaPrefab(Clone)/m_ItemName: " + name, m_Session.Output);
        Assert.DoesNotContain("エラーコード", m_Session.Output);
    }

    [Fact]
    public void TooLittleEvoluta_Yes_OpensTheShopPageWithItsList()
    {
        // PaidPoint is set to zero before login, so the client already sees too little Evoluta
        // when the draw is chosen.
        m_Session.PlayerAtHome("Ivy", u => u.PaidPoint = 0);
        m_Session.Run("press HomeSceneManager.ChangeMenu 3", "frames 120", "press HomeScene_Gacha.OnClick_GachaButton 1", "frames 10",
            "press GachaUsePointConfirmUIControl.m_EvolutaButton", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton", "frames 300", "show");
        // A shop row with an item name, printed under ShopUI, shows that the shop page opened and
        // its list loaded.
        Assert.Contains("SceneManager/ShopUI/m_ShopListObjectView/m_ShopListObject/m_ShopItemPrefab(Clone)/m_ItemName: ", m_Session.Output);
    }
}
