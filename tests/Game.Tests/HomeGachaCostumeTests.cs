/*
 * Each test changes the server account before login, opens a Home menu from the top menu and
 * drives it with Host commands. Results are checked against the server's user record, PlayerPrefs
 * and the printed output.
 */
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
    public void AContinuousDraw_PaysItsMangan_AndListsTheCostumesItGaveInItsSlots()
    {
        // FreePoint is raised to 60 before login, before the current value is read back as the
        // starting balance.
        GameServer.User user = m_Session.PlayerAtHome("Fumi", u => u.FreePoint = 60);
        int mangan = user.FreePoint;
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 3", "frames 200", "press HomeScene_Gacha.OnClick_GachaButton 2", "frames 10",
            "press GachaUsePointConfirmUIControl.m_ManganButton", "press GachaUsePointConfirmUIControl.m_ConfirmButton", "frames 400",
            "press GachaGetInfoContinityUIControl.OnClick_AllSkip", "frames 300", "show");
        // The drop must equal the game's defined continuous-draw price exactly, so any extra
        // charge or refund fails.
        Assert.Equal(mangan - GameId.Defines.m_GACHA_REQUIRED_CONTINITY_MANGAN, user.FreePoint);
        // the eleven things drawn (newest first in the history), each in its slot
        foreach (var (item, slot) in user.History.Take(11).Reverse().Select((h, i) => (h, i + 1)))
            Assert.Contains("m_ALLParent/Item" + slot + "/Name: " + item.m_ItemName, m_Session.Output);
    }

    [Fact]
    public void ANewTopChosenInTheList_IsMarked_ShowsItsStats_AndIsEquipped()
    {
        // Costume 2003 is added to the account at level 1 before login, so the client first sees
        // it as a new item.
        GameServer.User user = m_Session.PlayerAtHome("Gina", u => u.Costumes[2003] = new[] { 1, 1 });
        // The command loads category 2 and applies sort 1. It then taps costume 2003's row, which
        // is the second cloned item base, so the row's position after sorting matters.
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 2", "frames 200", "press HomeScene_Costume.OnClick_LoadCategory 2", "frames 100",
            "press HomeScene_Costume.OnClick_Sort 1", "frames 100", "press HomeScene_Costume.OnClick_SelectMenu 2003 m_ItemBasePrefab(Clone)[1]",
            "frames 100", "show");
        // the new costume's row, tapped once: chosen, its new mark gone and its key stored
        var row = UnityEngine.Object.FindObjectsOfType<CostumeDetailData>().Single(d => d.m_ItemID == 2003).GetComponent<CostumeIconUIControl>();
        // Tapping the row stores a PlayerPrefs key named by the costume id.
        Assert.True(row.TargetIcon.activeSelf && !row.NewIcon.activeSelf && UnityEngine.PlayerPrefs.HasKey("2003"));
        m_Session.Run("press HomeScene_Costume.OnClick_Equip true", "frames 100", "show");
        Assert.Contains("m_StatusUIControl/m_ChangeHP: 100", m_Session.Output);
        // The server's equip slot 1 must now hold 2003, showing the equip request reached it.
        Assert.Equal(2003, user.Equip[1]);
    }
}
