/*
 * Each test starts a player at Home through the session, drives the game with scripted commands
 * such as pressing a control or running a number of frames, then checks the dumped text from
 * "show", the server's user record and the client's data. EnterAudition is a shared setup step for
 * three of the tests. Each test instance owns a HostSession and disposes of it afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Home's menus, reached from the title by a returning player: an audition entry, the dungeon select, and the system menu
// left for Home's top.
[Collection("Engine")]
public class HomeMenuTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets a fresh session. The
    /// "Engine" collection keeps these tests from running in parallel with one another.
    /// </summary>
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    // the first audition's banner, its entry, the costume kept
    void EnterAudition()
    {
        // The 200 frames let the audition list finish loading, so FindObjectOfType on the next
        // line can find a banner.
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 4", "frames 200");
        UnityEngine.Object.FindObjectOfType<AuditionItem>().GetComponent<Button>().onClick.Invoke();   // a tap on the banner
        // The steps are: open detail 0, confirm, confirm the costume, confirm again, then wait 300
        // frames so callers see a finished entry.
        m_Session.Run("frames 60", "press HomeScene_Audition.OnClick_AuditionDetail 0", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton",
            "frames 200", "press HomeScene_Costume.OnClick_ConfirmAuditionCostume", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton", "frames 300");
    }

    [Fact]
    public void AnAuditionEntry_PaysItsCost()
    {
        GameServer.User user = m_Session.PlayerAtHome("Cleo");
        EnterAudition();
        m_Session.Run("show");
        Assert.Contains("オーディションに\\n参加しました", m_Session.Output);
        // Checking both the server's user and the client's UserData shows that the entry reached
        // both sides.
        Assert.Equal(1, user.AuditionId);
        Assert.Equal(1, UserData.GetInstance().AuditionID);
        Assert.Equal(2900, user.Money);
    }

    [Fact]
    public void ANameChangedInTheSystemMenu_IsInTheHeader_OnceAnAuditionEntryRefreshesIt()
    {
        m_Session.PlayerAtHome("Cleo");
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 6", "frames 100", "press HomeScene_SystemMenu.ChangeNickName", "frames 30",
            "type NickNameChangeUIControl.m_InputField Bobby", "frames 10", "press NickNameChangeUIControl.OnClick_ChangeButton", "frames 10",
            "press GeneralConfirmWindowUIControl.m_YesButton", "frames 60", "press GeneralWindowUIControl.OnClick_OK", "frames 60");
        EnterAudition();
        m_Session.Run("show");
        // Cutting the output at the last "scene:" limits the check to the newest dump, so an older
        // dump holding the name cannot pass it.
        Assert.Contains("HomeUIControl/m_UserName: Bobby\n", m_Session.Output.Substring(m_Session.Output.LastIndexOf("scene:")));
    }

    [Fact]
    public void TheDungeonSelect_EntersTheDungeon_ForItsStamina()
    {
        GameServer.User user = m_Session.PlayerAtHome("Dora");
        EnterAudition();   // the dungeon select opens to a player in an audition
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 1", "frames 200", "press HomeScene_DungeonSelect.OnClick_TopButton 0", "frames 60",
            "press DungeonEnterConfirmUIControl.m_EnterDungeonButton", "frames 600", "show");
        // The whole output is passed as the failure message, to help diagnose a wrong scene.
        Assert.True(SceneName.Dungeon == Application.loadedLevelName, m_Session.Output);
        Assert.Contains("STAGE:1", m_Session.Output);
        Assert.Equal(15, user.Stamina);
    }

    [Fact]
    public void BackAtHome_TheSystemMenuLeavesNoTextOfIt()
    {
        GameServer.User user = m_Session.PlayerAtHome("Finn");
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 4", "frames 200", "press AuditionItem[1].gameObject", "frames 200", "show");
        Assert.Contains("m_AuditionDetailUIControl/m_Title: ", m_Session.Output);   // an audition's detail
        m_Session.Run("press SystemMenu", "frames 200", "show");
        Assert.Contains("/m_PresentNum: " + user.Presents.Count + "\n", m_Session.Output);   // the badge of the presents waiting
        m_Session.Run("press Home", "frames 120", "show");
        // Both DoesNotContain checks below read only the dump taken after returning Home.
        string home = m_Session.Output.Substring(m_Session.Output.LastIndexOf("scene:"));
        Assert.DoesNotContain("/m_PresentNum:", home);
        Assert.DoesNotContain("m_AuditionDetailUIControl/", home);
    }

    [Fact]
    public void WithTheDataOnTheServer_TheDungeonSelect_ListsItsFloors()
    {
        // The setup lambda already places the player in audition 1 with a costume, so
        // EnterAudition is not needed. BestFloor[1] = 5 is why the icons below read 5 and then 6.
        m_Session.PlayerAtHome("Emi", u => { u.AuditionId = 1; u.AuditionCostume = u.Equip; u.BestFloor[1] = 5; });
        // the debug menu's Title page: the data source on the server, so art comes in bundles from it
        m_Session.Run("press DebugManager.ChangeDebugView", "press DebugMenu.OnClick_TopMenu 4", "press DebugMenu.OnUseDataType UseDataType",
            "press DebugManager.ChangeDebugView", "press HomeSceneManager.OnClick_TopMenu 1", "frames 200", "show");
        // This confirms that the debug steps switched away from local data.
        Assert.False(DebugManager.UseLocalData());
        Assert.Contains("m_StageSelect/StageIcon(Clone)/Value: 5", m_Session.Output);
        Assert.Contains("m_NextStageIcon/Value: 6", m_Session.Output);
        Assert.DoesNotContain("エラーコード", m_Session.Output);
    }
}
